/*
 * Shows a card's preview moving back and forth between the card and a slot, and removes it once
 * the card's info is marked used. A delegate held in _doAction picks the current step, and
 * FixedUpdate calls it on each physics step. SetModeMove and SetModeWait alternate. SetModeMove
 * snaps the preview to the card, fades the colour to _maxColor and slides toward the slot.
 * SetModeWait fades back to _minColor and counts _repetitionDelay before the next pass. card and
 * slot must be assigned before Start, because Start reads card.transform straight away.
 */
using Com.BriroRex.Titan.PlayerScripts;
using Com.BriroRex.Titan.LevelManager;
using DG.Tweening;
using UnityEngine;

namespace Com.BriroRex.Titan.FTUE
{
    public class CardPreview : MonoBehaviour
    {
        #region Variables

        [SerializeField] float _moveSpeed = 1f;
        [SerializeField] float _repetitionDelay = 1f;
        [SerializeField] float _inDuration = 1f;
        [SerializeField] float _outDuration = 1f;
        [SerializeField] Color _minColor;
        [SerializeField] Color _maxColor;
        [SerializeField] MeshRenderer _meshRenderer;
        [HideInInspector] public Card card;
        [HideInInspector] public Slot slot;

        System.Action _doAction;
        /// <summary>
        /// Time in seconds spent in the wait step. It goes back to 0 each time a new pass starts.
        /// </summary>
        float _counter;

        #endregion
        #region Getters & Setters
        #endregion

        #region Methods Unity

        void Start()
        {
            // The serialized reference is replaced by the MeshRenderer on this same object, so
            // that component must exist. Reading .material gives this renderer its own material
            // instance, so the colour tweens affect only this preview.
            _meshRenderer = GetComponent<MeshRenderer>();
            _meshRenderer.material.color = _minColor;
            // Starts the first pass at once. This also sets _doAction, which FixedUpdate calls
            // without a null check.
            SetModeMove();
        }

        private void FixedUpdate()
        {
            // Destroy only takes effect at the end of the frame, so _doAction still runs once
            // during this step.
            if (card.cardInfo.used)
            {
                Destroy(gameObject);
            }
            _doAction();
        }

        #endregion

        #region Methods

        void SetModeVoid()
        {
            _doAction = DoActionVoid;
        }

        void SetModeMove()
        {
            transform.position = card.transform.position;
            // The fade runs on its own clock over _inDuration. It is not tied to when the preview
            // reaches the slot.
            _meshRenderer.material.DOColor(_maxColor, _inDuration);
            _doAction = DoActionMove;
        }

        void SetModeWait()
        {
            _meshRenderer.material.DOColor(_minColor, _outDuration);
            _doAction = DoActionWait;
        }

        void DoActionMove()
        {
            // The goal takes only x and z from the slot and keeps the card's height, so the
            // preview slides flat.
            Vector3 lGoalPos = new Vector3(slot.CardSlotPosition.x, card.transform.position.y, slot.CardSlotPosition.z);
            // The step is speed times the physics step. For example, 1 × 0.02 moves 0.02 units per
            // call. MoveTowards never overshoots and returns the goal exactly when it is within
            // one step, so the equality check below is reached.
            transform.position = Vector3.MoveTowards(transform.position, lGoalPos, _moveSpeed * Time.fixedDeltaTime);


            if (transform.position == lGoalPos)
            {
                SetModeWait();
            }
        }

        void DoActionWait()
        {
            _counter += Time.fixedDeltaTime;
            // For example, a 1 s delay with a 0.02 s step waits 50 calls before snapping back to
            // the card.
            if (_counter >= _repetitionDelay)
            {
                _counter = 0;
                SetModeMove();
            }
        }

        void DoActionVoid()
        {

        }

        private void OnDestroy()
        {
            StopAllCoroutines();
        }
        #endregion
    }
}
