/*
 * Runs one dialog popup. It slides and fades in a character and a speech bubble, types the text
 * one letter at a time, and raises the static NextDialog event when the player taps or the
 * lifetime runs out. Two delegates run on each physics step. _doAction handles the lifetime timer,
 * and _doTextAction handles the typing. Awake sets both delegates, records where the layout places
 * the character and bubble, offsets them and starts the tweens. It then schedules the typing to
 * begin after the in-animations. _finished, _isSkippable and _called decide whether a pointer
 * press or release moves on.
 */
using UnityEngine;
using UnityEngine.Events;
using DG.Tweening;
using TMPro;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Com.BriroRex.Titan.PlayerScripts;
using System;

namespace Com.BriroRex.Titan.FTUE
{
    public class Dialog : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
    {
        #region Variables

        /// <summary>
        /// The event is static, so it is shared by every Dialog instance. Any dialog that calls it
        /// advances whatever has subscribed, such as DialogManager.
        /// </summary>
        public static System.Action NextDialog;
        #region components
        [Header("Behavior")]
        [SerializeField] float _maxLifeTime = 10f;
        /// <summary>
        /// An immortal dialog has no lifetime timer, so only a pointer event can move it on.
        /// </summary>
        [SerializeField] bool _isImmortal;
        /// <summary>
        /// When this is true, a press moves on even while the text is still being typed.
        /// </summary>
        [SerializeField] bool _isSkippable = true;
        [SerializeField] bool _doAnim = true;
        [SerializeField] bool _doAnimCharacter = true;
        [SerializeField] bool _doAnimBubble = true;
        [SerializeField] bool _doAnimText = true;
        [Header("Components")]
        [SerializeField] RectTransform _character;
        [SerializeField] Image _characterImage;
        [SerializeField] RectTransform _bubble;
        [SerializeField] Image _bubbleImage;
        [SerializeField] TextMeshProUGUI _textMesh;
        [Header("Character polish")]
        [SerializeField] float _characterInDuration;
        [SerializeField] Vector3 _startCharacterPos;
        [SerializeField] Ease _characterEase;
        [Header("Bubble polish")]
        [SerializeField] float _bubbleInDuration;
        [SerializeField] Vector3 _startBubblePos;
        [SerializeField] Ease _bubbleEase;
        [Header("Text polish")]
        [SerializeField] float _textDelayPerLetter;
        [SerializeField] float _textMaxDuration;
        [SerializeField] UnityEvent _awakeEvent;
        [SerializeField] UnityEvent _animCallbackEvent;
        [SerializeField] UnityEvent _disableEvent;
        #endregion

        private Vector3 _characterInitialPos;
        private Vector3 _bubbleInitialPos;

        System.Action _doAction;
        System.Action _doTextAction;

        /// <summary>
        /// Set once the text is fully shown. After that, any press or release advances.
        /// </summary>
        bool _finished;
        /// <summary>
        /// Set by CallNext. It stops the lifetime timer from firing a second time.
        /// </summary>
        bool _called;
        float _lifeCounter;
        float _textCounter;

        int _textCharacterCounter;
        /// <summary>
        /// Seconds per letter actually used. It can be shortened to respect _textMaxDuration.
        /// </summary>
        float _textDelay;

        #endregion
        #region Getters & Setters
        #endregion

        #region Methods Unity

        protected virtual void Awake()
        {
            // FixedUpdate invokes both delegates without a null check, so they must be set here
            // before the first physics step.
            SetTextActionVoid();

            if (_isImmortal)
            {
                SetModeVoid();
            }
            else
            {
                SetModeWait();
            }
            if (_awakeEvent != null)
            {
                _awakeEvent.Invoke();
            }

            // These positions must be read before the offsets below are applied, because the
            // tweens use them as their end points.
            _characterInitialPos = _character.position;
            _bubbleInitialPos = _bubble.position;

            // Without typing the text shows whole at once, so a click can go on at once.
            _finished = !(_doAnim && _doAnimText);
            if (_doAnim)
            {
                // lAnimCounter adds up the durations, so the bubble starts after the character and
                // the typing after both. Example: 0.3 and 0.2 start the text at 0.5 s.
                float lAnimCounter = 0f;
                if (_doAnimCharacter)
                {
                    // The character starts shifted by _startCharacterPos and slides back. For
                    // example, (0, -100, 0) starts it 100 units lower.
                    _character.position = _character.position + _startCharacterPos;
                    // Only alpha is set to 0, so the image keeps its tint while it fades in.
                    _characterImage.color = new Color(_characterImage.color.r, _characterImage.color.g, _characterImage.color.b, 0f);
                    _character.DOMove(_characterInitialPos, _characterInDuration).SetEase(_characterEase);
                    _characterImage.DOFade(1f, _characterInDuration).SetEase(_characterEase);
                    lAnimCounter += _characterInDuration;
                }
                if ( _doAnimBubble)
                {
                    _bubble.position = _bubble.position + _startBubblePos;
                    _bubbleImage.color = new Color(_bubbleImage.color.r, _bubbleImage.color.g, _bubbleImage.color.b, 0f);
                    _bubble.DOMove(_bubbleInitialPos, _bubbleInDuration).SetDelay(lAnimCounter).SetEase(_bubbleEase);
                    _bubbleImage.DOFade(1f, _bubbleInDuration).SetDelay(lAnimCounter).SetEase(_bubbleEase);
                    lAnimCounter += _bubbleInDuration;
                }

                if (_doAnimText)
                {

                    _textMesh.maxVisibleCharacters = 0;
                    // With no character or bubble animation, lAnimCounter is 0 and typing starts
                    // on the next tween update.
                    DOVirtual.DelayedCall( lAnimCounter, SetTextActionWrite);
                }

                else _textMesh.maxVisibleCharacters = _textMesh.text.Length;
            }
        }

        private void FixedUpdate()
        {
            _doAction();
            _doTextAction();
        }
        #endregion

        #region Methods

        void SetModeVoid()
        {
            _doAction = DoActionVoid;
        }
        void SetTextActionVoid()
        {
            _doTextAction = DoActionVoid;
        }

        void SetModeWait()
        {
            _doAction = DoActionWait;
        }


        void SetTextActionWrite()
        {
            _textCharacterCounter = 0;
            _textDelay = _textDelayPerLetter;
            // This caps the total typing time. For example, 0.05 s per letter × 100 letters = 5 s.
            // With a 2 s maximum, the delay becomes 2 / 100 = 0.02 s. Empty text gives 0 here, so
            // the division below is skipped unless the maximum is negative.
            if (_textDelayPerLetter * _textMesh.text.Length > _textMaxDuration)
            {
                _textDelay = _textMaxDuration/ _textMesh.text.Length;
            }
            _doTextAction = DoActionTextWrite;
        }

        void DoActionVoid()
        {

        }

        void DoActionWait()
        {
            _lifeCounter += Time.fixedDeltaTime;
            // This fires only once, unless a pointer event has already called CallNext.
            if (_lifeCounter >= _maxLifeTime && !_called)
            {
                CallNext();
            }
        }
        void DoActionTextWrite()
        {
            _textCounter += Time.fixedDeltaTime;
            // One letter is revealed each time the counter passes the delay, and the counter then
            // restarts from 0. For example, a 0.03 s delay with 0.02 s steps shows one letter
            // every second step, so every 0.04 s.
            if (_textCounter >= _textDelay)
            {
                _textCounter = 0f;
                _textCharacterCounter++;
                _textMesh.maxVisibleCharacters = _textCharacterCounter;
                // Reaching the full length marks the dialog finished, fires the callback event and
                // stops the typing delegate.
                if (_textCharacterCounter >= _textMesh.text.Length)
                {
                    _finished = true;
                    _animCallbackEvent?.Invoke();
                    SetTextActionVoid();
                }
            }
        }

        public void OnPointerDown(PointerEventData pEventData)
        {
            // A press advances if the text is done, if the dialog is skippable, or if it has
            // already advanced once.
            if (_finished || _isSkippable || _called)
            {
                CallNext();
            }
        }

        public void OnPointerUp(PointerEventData pEventData)
        {
            // The release follows the same rule as the press, so both halves of a tap can raise
            // NextDialog.
            if (_finished || _isSkippable || _called)
            {
                CallNext();
            }
        }

        private void CallNext()
        {
            _called = true;
            // The null-conditional call does nothing when no listener has subscribed.
            NextDialog?.Invoke();
        }

        private void OnDisable()
        {
            // This runs on every deactivation, including when DialogManager hides the dialog with
            // SetActive(false).
            _disableEvent?.Invoke();
            StopAllCoroutines();
        }
        #endregion
    }
}
