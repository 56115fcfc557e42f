/*
 * Supplies the stand bonuses laid on a row of pCount slots. Init turns each serialized FTUEStand's
 * CardItem into a StandInfo, in list order. Until SetNormalMode is called, GenerateStands follows
 * the script: each call takes the next _standsNumber[_standsNumberCounter] deck entries and puts
 * each one at its own slotIndex. After that, it picks a random number and set of stands instead.
 * Every slot without a stand gets a neutral StandInfo with no type and a bonus of 0.
 */
using System.Collections.Generic;
using UnityEngine;
using Com.BriroRex.Titan.PlayerScripts;
using Com.BriroRex.Titan.UI.Screens;

namespace Com.BriroRex.Titan.FTUE
{
    [System.Serializable]
    public class FTUEStand
    {
        public CardItem cardItem;
        /// <summary>
        /// Index in the generated list where this stand goes; it must be below pCount.
        /// </summary>
        public int slotIndex;
    }
    public class FTUEStandDeck : MonoBehaviour
    {
        [SerializeField] private List<FTUEStand> _ftueStandSets = new List<FTUEStand>();

        /// <summary>
        /// Stands drawn per scripted round; ChangeStandsNumber moves to the next entry.
        /// </summary>
        [SerializeField] private List<int> _standsNumber = new List<int>();

        [SerializeField] private int _minStandsOnField;
        [SerializeField] private int _maxStandsOnField;
        private List<StandInfo> _standDeck;

        private int _standsNumberCounter;

        /// <summary>
        /// Persists across calls, so each scripted round continues where the last one stopped.
        /// Example: with _standsNumber {1, 2}, the first call places entry 0, and after
        /// ChangeStandsNumber the next call places entries 1 and 2.
        /// </summary>
        private int _standDrawCounter;

        private bool _normalMode;

        void Start()
        {
            Init();
        }

        public void Init()
        {
            _standDeck = new List<StandInfo>();

            foreach (FTUEStand aFTUEStand in _ftueStandSets)
            {
                CardItem aCardItem = aFTUEStand.cardItem;
                _standDeck.Add(new StandInfo()
                {
                    bonusType = aCardItem.BonusType,
                    targetType = aCardItem.ActionCardType,
                    targetSign = aCardItem.ActionCardSign,
                    bonusOperator = aCardItem.BonusOperator,
                    bonus = aCardItem.BonusValue,
                    description = aCardItem.Description
                }
                );
            }
        }

        public void ChangeStandsNumber()
        {
            _standsNumberCounter++;
        }

        /// <summary>
        /// Tell the LevelManager which stand to display
        /// </summary>
        /// <param name="pCount">An int representing the number of stands displayed on your field</param>

        public List<StandInfo> GenerateStands(int pCount)
        {
            List<StandInfo> aStands = new();

            if (_normalMode)
            {
                aStands = NormalGenerateStands(pCount);
            }
            else
            {
                aStands = FTUEGenerateStands(pCount);
            }
            return aStands;
        }

        private List<StandInfo> FTUEGenerateStands(int pCount)
        {
            List<StandInfo> aStands = new();

            StandInfo aStand;

            for (int i = 0; i < pCount; i++)
            {
                aStand = new StandInfo();
                aStand.bonusType = BonusType.None;
                aStand.targetType = ActionCardType.None;
                aStand.targetSign = ActionCardSign.None;
                aStand.bonusOperator = BonusOperator.Addition;
                aStand.bonus = 0;
                aStands.Add(aStand);
            }

            // Both counters must stay inside their lists, or indexing throws.
            for (int j = 0; j < _standsNumber[_standsNumberCounter]; j++)
            {
                aStand = _standDeck[_standDrawCounter];
                aStands[_ftueStandSets[_standDrawCounter].slotIndex] = aStand;
                _standDrawCounter++;
                
            }
            return aStands;
        }

        public List<StandInfo> NormalGenerateStands(int pCount)
        {
            List<StandInfo> aStands = new();
            List<StandInfo> aStandDeckShuffled = new(_standDeck);

            StandInfo aStand;

            // Random.Range with ints excludes its upper bound, hence the + 1 that makes
            // _maxStandsOnField reachable.
            int randomStandNumber = Random.Range(_minStandsOnField, _maxStandsOnField + 1);

            for (int i = 0; i < pCount; i++)
            {
                aStand = new StandInfo();
                aStand.bonusType = BonusType.None;
                aStand.targetType = ActionCardType.None;
                aStand.targetSign = ActionCardSign.None;
                aStand.bonusOperator = BonusOperator.Addition;
                aStand.bonus = 0;
                aStands.Add(aStand);
            }

            int index;
            for (int j = 0; j < randomStandNumber; j++)
            {
                // A taken slot is skipped by stepping forward and wrapping to 0; this needs
                // randomStandNumber to be at most pCount.
                index = Random.Range(0, pCount);

                while (aStands[index].bonus != 0) // Check if the slot is standless
                {
                    index++;
                    if (index > pCount - 1)
                    {
                        index = 0;
                    }
                }
                // Drawing from a copy and removing each pick keeps stands unique within one call
                // and leaves _standDeck intact; the copy must hold at least randomStandNumber
                // entries.
                aStand = aStandDeckShuffled[Random.Range(0, aStandDeckShuffled.Count)];
                aStandDeckShuffled.Remove(aStand);
                aStands[index] = aStand;
            }
            return aStands;
        }

        public void SetNormalMode()
        {
            _normalMode = true;
        }
    }
}
