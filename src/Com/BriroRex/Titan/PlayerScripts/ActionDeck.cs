/*
 * Keeps a player's shuffled deck of card infos. Init builds it from the serialized card sets and
 * shuffles it. The Draw overloads first put unused hand cards back at the end, then take cards
 * from the front, or one at random, and stamp each with a card type and hand index. ActionCardInfo
 * is the network-serializable record for each card.
 */
using System.Collections.Generic;
using Unity.Netcode;
using UnityEngine;
using UnityEngine.Events;

namespace Com.BriroRex.Titan.PlayerScripts
{
    public struct ActionCardInfo : INetworkSerializable
    {
        internal ActionCardType actionCardType;
        internal ActionCardSign actionCardSign;
        internal int power;
        internal Vector2 gridPosition;
        internal int playerId;
        internal int index;
        internal bool used;

        /// <summary>
        /// Fields are written and read in this fixed order, so both ends rely on it, and any new
        /// field must be serialized here too.
        /// </summary>
        public void NetworkSerialize<T>(BufferSerializer<T> serializer) where T : IReaderWriter
        {
            serializer.SerializeValue(ref actionCardType);
            serializer.SerializeValue(ref actionCardSign);
            serializer.SerializeValue(ref power);
            serializer.SerializeValue(ref gridPosition);
            serializer.SerializeValue(ref playerId);
            serializer.SerializeValue(ref index);
            serializer.SerializeValue(ref used);
        }
    }

    public class ActionDeck : MonoBehaviour
    {
        [SerializeField] private List<CardSet> _cards = new List<CardSet>();

        private List<ActionCardInfo> _deck;

        public void Init(int pPlayerID)
        {
            _deck = new List<ActionCardInfo>();

            foreach (CardSet cardSet in _cards)
            {
                // Each set adds qty copies with its sign and attack; the card type stays at its
                // default until a Draw assigns one.
                for (int i = 0; i < cardSet.qty; ++i)
                {
                    _deck.Add(new ActionCardInfo() {
                        actionCardSign = cardSet.type,
                        power = cardSet.attack,
                        playerId = pPlayerID,
                        used = false
                    });
                }
            }

            // Fisher-Yates shuffle: j swaps with an index from j to Count - 1, since the int
            // Random.Range excludes its upper bound.
            for (int j = 0; j < _deck.Count; j++)
            {
                ActionCardInfo lTmp = _deck[j];
                int lRandomIndex = Random.Range(j, _deck.Count);
                _deck[j] = _deck[lRandomIndex];
                _deck[lRandomIndex] = lTmp;
            }
        }

        public void AddCard(ActionCardInfo pCard)
        {
            // Zero-power entries are not put back; kept cards go to the end with used cleared.
            if (pCard.power == 0)
                return;

            pCard.used = false;
            _deck.Add(pCard);
        }

        public List<ActionCardInfo> Draw(List<ActionCardType> pCardTypes, ActionCardInfo[] pCardsInfoInHand)
        {
            for(int i = 0; i < pCardsInfoInHand.Length; ++i)
            {
                //Keep cards that wasn't used in previous turn
                AddCard(pCardsInfoInHand[i]); 
            }

            List<ActionCardInfo> lDraw = new List<ActionCardInfo>(pCardTypes.Count);
            // Takes the first pCardTypes.Count entries, walking backwards so each RemoveAt(i)
            // shifts only entries already taken; the deck must hold at least that many. With three
            // types, entry 2 gets index 0, entry 1 gets index 1, and entry 0 gets index 2.
            for(int i = pCardTypes.Count - 1; i >= 0; --i)
            {
                //Draw card
                ActionCardInfo lCard = _deck[i];
                lCard.actionCardType = pCardTypes[i];
                lCard.index = pCardTypes.Count - 1 - i; 
                lDraw.Add(lCard);
                _deck.RemoveAt(i);  
            }
            return lDraw;
        }

        public List<ActionCardInfo> Draw(List<ActionCardType> pCardTypes, ActionCardInfo[] pCardsInfoInHand, int pIndex)
        {
            for(int i = 0; i < pCardsInfoInHand.Length; ++i)
            {
                //Keep cards that wasn't used in previous turn
                AddCard(pCardsInfoInHand[i]); 
            }

            List<ActionCardInfo> lDraw = new List<ActionCardInfo>(pCardTypes.Count);
            for(int i = pCardTypes.Count - 1; i >= 0; --i)
            {
                //Draw card
                ActionCardInfo lCard = _deck[i];
                lCard.actionCardType = pCardTypes[i];
                // Unlike the other list overload, every drawn card gets the same hand index.
                lCard.index = pIndex; 
                lDraw.Add(lCard);
                _deck.RemoveAt(i);  
            }
            return lDraw;
        }

        public ActionCardInfo Draw(Card pCard)
        {
            // List.Remove drops the first entry whose fields all equal the picked struct; the
            // given card's type and hand index are then copied onto the drawn one.
            ActionCardInfo lDraw = _deck[Random.Range(0, _deck.Count)];
            _deck.Remove(lDraw);
            lDraw.actionCardType = pCard.cardInfo.actionCardType;
            lDraw.index = pCard.cardInfo.index;
            return lDraw;
        }
    }
}
