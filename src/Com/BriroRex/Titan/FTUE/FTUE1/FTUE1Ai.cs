/*
 * Scripted opponent for the first tutorial: once the gambling phase ends and the camera has moved
 * out, it lays out stands and draws cards. Later it places its hand using whichever strategy was
 * last stored in placeCard. Tutorial code picks that strategy through the Set methods, and
 * FTUE1Player invokes placeCard once the human has used every card. Each strategy reads the
 * human's slots (_ftuePlayer) at the same index as its own slots, so both players need the same
 * slot count, and each strategy ends by calling UpdateCardsOnField.
 */
using Com.BriroRex.PlayerScripts;
using Com.BriroRex.Titan.LevelManager;
using Com.BriroRex.Titan.PlayerScripts;
using DG.Tweening;
using System;
using UnityEngine;

namespace Com.BriroRex.Titan.FTUE.FTUE1
{
    public class FTUE1Ai : FTUEPlayer
    {
        /// <summary>
        /// Current placement strategy; it stays null until one of the Set methods runs, and
        /// invoking it before then throws.
        /// </summary>
        public Action placeCard;

        /// <summary>
        /// The human player, taken from ftuePlayers[0] in Start; its slots are what every strategy
        /// reacts to.
        /// </summary>
        private FTUEPlayer _ftuePlayer;

        private int _attackIndex;
        private int _defenseIndex;

        /// <summary>
        /// One-shot flags: when set, PlaceManually sends that card type to the computed worst slot
        /// instead of the fixed index, then clears them.
        /// </summary>
        private bool _placeToWorstPlaceDef;
        private bool _placeToWorstPlaceAtk;

        protected override void Start()
        {
            base.Start();

            FTUELevelManager.OnGamblingPhaseEnd += CallSetModeReflexion;

            _ftuePlayer = FTUELevelManager.ftuePlayers[0];
        }

        private void CallSetModeReflexion()
        {
            // Waits for the camera's move-out duration, so stands and cards appear only after the
            // camera has finished moving.
            DOVirtual.DelayedCall(GameCamera.Instance._moveOutDuration, SetModeReflexion);
        }

        public override void SetModeReflexion()
        {
            GenerateStands();
            DrawCards();
        }

        public void SetPlaceNothing()
        {
            placeCard = PlaceNothing;
        }

        public void SetPlacePerfectCounter()
        {
            placeCard = PlacePerfectCounter;
        }

        /// <summary>
        /// Sets both worst flags and reuses PlaceManually, so the fixed indices are ignored for
        /// this one round.
        /// </summary>
        public void SetPlaceWorstCounter()
        {
            SetPlaceWorstIndexAtk();
            SetPlaceWorstIndexDef();
            placeCard = PlaceManually;
        }

        public void SetPlacePerfectMirror()
        {
            placeCard = PlacePerfectMirror;
        }

        public void SetPlaceManually()
        {
            placeCard = PlaceManually;
        }

        private void PlaceNothing()
        {
            UpdateCardsOnField(cardsInHandInfo);
        }

        private void PlacePerfectCounter()
        {
            // Walks slots from last to first. For each one, an opposing attack card is answered
            // with the first unused defense card; otherwise (empty slot or defense) the first
            // unused attack card goes there. A slot gets nothing when no matching unused card
            // remains.
            for (int index = _ftuePlayer.slots.Count - 1; index >= 0; index--)
            {
                Slot lSlot = _ftuePlayer.slots[index];
                if (lSlot.cardOnSlot != null && lSlot.cardOnSlot.cardInfo.actionCardType == ActionCardType.Attack)
                {
                    foreach (Card lCard in m_cardsInHand)
                    {
                        if (!lCard.cardInfo.used && lCard.cardInfo.actionCardType == ActionCardType.Defense)
                        {
                            m_selectedCard = lCard;
                            m_selectedSlot = slots[index];
                            PlaceCardOnSlot();
                            break;
                        }
                    }
                }
                else
                {
                    foreach (Card lCard in m_cardsInHand)
                    {
                        if (!lCard.cardInfo.used && lCard.cardInfo.actionCardType == ActionCardType.Attack)
                        {
                            m_selectedCard = lCard;
                            m_selectedSlot = slots[index];
                            PlaceCardOnSlot();
                            break;
                        }
                    }
                }
            }

            UpdateCardsOnField(cardsInHandInfo);
        }

        private void PlacePerfectMirror()
        {
            for (int index = _ftuePlayer.slots.Count - 1; index >= 0; index--)
            {
                Slot lSlot = _ftuePlayer.slots[index];
                // Only occupied opposing slots are copied: a defense is met with a defense and an
                // attack with an attack, while empty slots stay empty.
                if (lSlot.cardOnSlot != null)
                {
                    if (lSlot.cardOnSlot.cardInfo.actionCardType == ActionCardType.Defense)
                    {
                        foreach (Card lCard in m_cardsInHand)
                        {
                            if (!lCard.cardInfo.used && lCard.cardInfo.actionCardType == ActionCardType.Defense)
                            {
                                m_selectedCard = lCard;
                                m_selectedSlot = slots[index];
                                PlaceCardOnSlot();
                                break;
                            }
                        }
                    }

                    else if (lSlot.cardOnSlot.cardInfo.actionCardType == ActionCardType.Attack)
                    {
                        foreach (Card lCard in m_cardsInHand)
                        {
                            if (!lCard.cardInfo.used && lCard.cardInfo.actionCardType == ActionCardType.Attack)
                            {
                                m_selectedCard = lCard;
                                m_selectedSlot = slots[index];
                                PlaceCardOnSlot();
                                break;
                            }
                        }
                    }
                }
            }

            UpdateCardsOnField(cardsInHandInfo);
        }

        private void PlaceManually()
        {
            int index = 0;

            // Places every card in hand without checking used, so several cards of one type all go
            // to the same slot index.
            for (int count = 0; count < m_cardsInHand.Count; count++)
            {
                m_selectedCard = m_cardsInHand[count];

                if (m_cardsInHand[count].cardInfo.actionCardType == ActionCardType.Attack)
                {
                    index = _placeToWorstPlaceAtk ? GetWorstPlaceAtk() : _attackIndex;
                }
                else
                {
                    index = _placeToWorstPlaceDef ? GetWorstPlaceDef() : _defenseIndex;
                }

                m_selectedSlot = slots[index];
                PlaceCardOnSlot();
            }

            UpdateCardsOnField(cardsInHandInfo);

            // Clearing both flags makes the worst-slot choice last for a single placement round.
            _placeToWorstPlaceAtk = _placeToWorstPlaceDef = false;
        }

        /// <summary>
        /// Returns the highest index where the human has a defense card and this AI's slot is still
        /// empty, or 0 if there is none. Example: human slots [attack, defense, empty] with all own
        /// slots free gives 1.
        /// </summary>
        private int GetWorstPlaceAtk()
        {
            int rValue = 0;

            for (int index = _ftuePlayer.slots.Count - 1; index >= 0; index--)
            {
                Slot lSlot = _ftuePlayer.slots[index];

                if (lSlot.cardOnSlot != null && lSlot.cardOnSlot.cardInfo.actionCardType == ActionCardType.Defense && slots[index].cardOnSlot == null)
                {
                    rValue = index;
                    break;
                }
            }

            return rValue;
        }

        private int GetWorstPlaceDef()
        {
            // Falls back to 0 when no slot qualifies, as GetWorstPlaceAtk does.
            int rValue = 0;

            for (int index = _ftuePlayer.slots.Count - 1; index >= 0; index--)
            {
                Slot lSlot = _ftuePlayer.slots[index];
                // Accepts a slot the human left empty or filled with a defense, scanning from the
                // highest index, provided this AI's own slot there is free.
                if (lSlot.cardOnSlot == null || lSlot.cardOnSlot.cardInfo.actionCardType == ActionCardType.Defense)
                {
                    if (slots[index].cardOnSlot == null)
                    {
                        rValue = index;
                        break;
                    }
                }
            }

            return rValue;

        }

        public void SetPlaceWorstIndexDef()
        {
            _placeToWorstPlaceDef = true;
        }

        public void SetPlaceWorstIndexAtk()
        {
            _placeToWorstPlaceAtk = true;
        }

        public void SetAttackIndex(int pIndex)
        {
            _attackIndex = pIndex;
        }

        public void SetDefenseIndex(int pIndex)
        {
            _defenseIndex = pIndex;
        }

        protected override void PlaceCardOnSlot()
        {
            // Passes the target slot's stand info to the card before the base placement runs.
            m_selectedCard.ApplyDelayedPowerUp(m_selectedSlot.standInfo);

            base.PlaceCardOnSlot();
        }

        void OnDestroy()
        {
            // Unsubscribing from the static event stops it from calling into a destroyed object.
            FTUELevelManager.OnGamblingPhaseEnd -= CallSetModeReflexion;
        }
    }
}
