/*
 * Describes stand bonuses and deals them onto the field. StandInfo is sent over the network field
 * by field. StandDeck copies the saved stand definitions into StandInfo values when it starts.
 * GenerateStands then returns pCount slots. A random number of them are filled with distinct
 * stands from the deck, and the rest hold empty placeholders.
 */
using System.Collections.Generic;
using Com.BriroRex.Titan.UI.Screens;
using Com.BriroRex.Titan.Save;
using Unity.Netcode;
using UnityEngine;

namespace Com.BriroRex.Titan.PlayerScripts
{
    public struct StandInfo : INetworkSerializable
    {
        internal BonusType bonusType;
        internal ActionCardType targetType;
        internal ActionCardSign targetSign;
        internal BonusOperator bonusOperator;
        internal int bonus;
        internal string description;

        /// <summary>
        /// Reading and writing follow this same sequence, so the field order must match on both
        /// ends.
        /// </summary>
        public void NetworkSerialize<T>(BufferSerializer<T> serializer) where T : IReaderWriter
        {
            serializer.SerializeValue(ref bonusType);
            serializer.SerializeValue(ref targetType);
            serializer.SerializeValue(ref targetSign);
            serializer.SerializeValue(ref bonusOperator);
            serializer.SerializeValue(ref bonus);
            serializer.SerializeValue(ref description);    
        }
    }

    public class StandDeck : MonoBehaviour
    {
        #region Variables
        [SerializeField] int _minStandsOnField;
        [SerializeField] int _maxStandsOnField;
        List<StandInfo> _standDeck;
        #endregion

        #region Getters & Setters
        #endregion

        #region Methods Unity
        private void Start()
        {
            Init();
        }
        #endregion

        #region Methods
        /// <summary>
        /// Runs from Start. GenerateStands relies on _standDeck, which is null until this has run.
        /// </summary>
        public virtual void Init()
        {
            _standDeck = new List<StandInfo>();
            foreach (var cardItem in SaveManager.Instance.standsDeck) {_standDeck.Add(new StandInfo{bonusType = cardItem.BonusType, targetType = cardItem.ActionCardType, targetSign = cardItem.ActionCardSign, bonusOperator = cardItem.BonusOperator,bonus =  cardItem.BonusValue, description = cardItem.Description});}
        }

        public List<StandInfo> GenerateStands(int pCount)
        {
            List<StandInfo> standInfos = new();
            // Stands are drawn from a copy, so each stand appears at most once per call and
            // _standDeck stays whole.
            List<StandInfo> deck = new List<StandInfo>(_standDeck);
            StandInfo standInfo;

            // The integer overload of Random.Range excludes its maximum, hence the + 1. For
            // example, a minimum of 1 and a maximum of 3 yields 1, 2 or 3.
            int count = UnityEngine.Random.Range(_minStandsOnField, _maxStandsOnField + 1);
            int currentSlot;

            for (int i = 0; i < pCount; i++)
            {
                standInfo = new StandInfo();
                standInfo.bonusType = BonusType.None;
                standInfo.targetType = ActionCardType.None;
                standInfo.targetSign = ActionCardSign.None;
                standInfo.bonusOperator = BonusOperator.Addition;
                standInfo.bonus = 0;
                // A bonus of 0 marks a slot as empty for the probe below.
                standInfo.description = " ";
                standInfos.Add(standInfo);
            }

            for (int i = 0; i < count; i++)
            {
                currentSlot = UnityEngine.Random.Range(0, pCount);
                
                // This probes forward and wraps to 0. For example, with 4 slots, if slot 3 is
                // taken the next check is slot 0. A free slot only exists while count does not
                // exceed pCount.
                while (standInfos[currentSlot].bonus != 0)
                {
                    currentSlot += 1;
                    if (currentSlot > pCount-1)
                    {
                        currentSlot = 0;
                    }
                }
                // The copy needs at least count stands. An empty list would be indexed at 0.
                standInfo = deck[UnityEngine.Random.Range(0, deck.Count)];
                deck.Remove(standInfo);
                standInfos[currentSlot] = standInfo;
            }
            return standInfos;
        }
        #endregion

    }
}
