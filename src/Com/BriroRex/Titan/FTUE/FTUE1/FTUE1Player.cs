/*
 * Human player for the first tutorial: it rerolls stands on request and enters reflexion when the
 * gambling phase ends. Once every card in hand is used, it waits _resolutionDelay seconds,
 * refreshes its field and lets FTUE1Ai place its cards.
 */
using Com.BriroRex.PlayerScripts;
using Com.BriroRex.Titan.PlayerScripts;
using DG.Tweening;
using UnityEngine;

namespace Com.BriroRex.Titan.FTUE.FTUE1
{
    public class FTUE1Player : FTUEPlayer
    {
        [SerializeField] private float _resolutionDelay = .25f;

        FTUE1Ai _ftueAi;

        protected override void Start()
        {
            _ftueAi = FTUELevelManager.ftuePlayers[1].GetComponent<FTUE1Ai>();
            StandRerollHandle.OnReroll += RerollStands;
            FTUELevelManager.OnGamblingPhaseEnd += CallSetModeReflexion;
            base.Start();
        }

        protected override void PlaceCardOnSlot()
        {
            base.PlaceCardOnSlot();

            // Any unused card ends the method early; an empty hand counts as all used.
            foreach (ActionCardInfo card in cardsInHandInfo)
            {
                if (!card.used) return;
            }

            ResetAwaitedCardOnSlot();

            SetModeVoid();

            DOVirtual.DelayedCall(_resolutionDelay, StartResolution) ;
        }

        private void StartResolution()
        {
            UpdateCardsOnField(cardsInHandInfo);
            _ftueAi.placeCard.Invoke();
        }

        void OnDestroy()
        {
            StandRerollHandle.OnReroll -= RerollStands;
            FTUELevelManager.OnGamblingPhaseEnd -= CallSetModeReflexion;
        }
    }
}
