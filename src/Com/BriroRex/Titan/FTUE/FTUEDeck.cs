/*
 * Holds a fixed, scripted deck for the tutorial. Init must run before Draw. Init builds the card
 * infos in inspector order for a given player. Draw returns the hand's cards to the back of the
 * deck and deals from the front, stamping each dealt card with one of the requested types.
 */
using System.Collections.Generic;
using UnityEngine;
using Com.BriroRex.Titan.PlayerScripts;
using System.Linq;
using Unity.Netcode;

namespace Com.BriroRex.Titan.FTUE
{
    public class FTUEDeck : MonoBehaviour
    {

        #region Variables
        [SerializeField] private List<FTUECardSet> _cards = new();
        private List<ActionCardInfo> _deck;

        #endregion

        #region Getters & Setters

        #endregion

        #region Methods Unity

        #endregion

        #region Methods
        public void Init(int pPlayerID)
        {
            _deck = new();
            foreach (FTUECardSet card in _cards)
            {
                _deck.Add(new ActionCardInfo { actionCardSign = card.sign, power = card.attack, playerId = pPlayerID, used = false });
            }
        }


        void AddCard(ActionCardInfo pCard)
        {
            // Cards with zero power are dropped instead of being returned to the deck.
            if (pCard.power == 0)
            {
                return;
            }
            pCard.used = false;
            _deck.Add(pCard);
        }

        public List<ActionCardInfo> Draw(List<ActionCardType> pCardTypes, ActionCardInfo[] pCardsInHand)
        {
            // Going backwards appends the hand in reverse order. A hand of [A, B] goes back as B,
            // then A.
            for (int i = pCardsInHand.Length - 1; i >= 0; i--)
            {
                AddCard(pCardsInHand[i]);
            }

            List<ActionCardInfo> lDraw = new(pCardTypes.Count);

            // Types are read from the end. With types [X, Y] and a deck starting c1, c2, the
            // result is [c1 as Y, c2 as X].
            for (var i = pCardTypes.Count - 1; i >= 0; i--)
            {

                // The deck must hold at least as many cards as types requested, or indexing 0
                // throws.
                ActionCardInfo lCard = _deck[0];
                lCard.actionCardType = pCardTypes[i];

                lDraw.Add(lCard);
                _deck.RemoveAt(0);

            }
            return lDraw;
        }
        #endregion

    }
}
