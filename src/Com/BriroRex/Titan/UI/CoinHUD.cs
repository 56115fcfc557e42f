/*
 * Displays a player's coin count and animates changes to it. The target is kept in _moneyToSet,
 * which UpdateMoney adds to and UpdateMoneyReroll sets, while money is the value on screen.
 * StartCounterEffect runs on a reroll and on each particle hitting the HUD, and starts a coroutine
 * that steps the shown value one unit at a time toward the target. Each hit also punches the scale
 * and plays a coin sound. Update runs a swappable action that fades that sound out once hits stop,
 * and Setup mirrors the anchors for the enemy side.
 */
using Com.BriroRex.Titan.PlayerScripts;
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using TMPro;
using Unity.Netcode;
using UnityEngine;

namespace Com.BriroRex.Titan.UI
{
    public class CoinHUD : MonoBehaviour
    {
        #region Polish variables

        [Header("Counter polish")]
        [SerializeField] private float _maxCounterDuration = 0.5f;
        [SerializeField] private float _delayPerUnit = 0.01f;

        private float _basePitch = 1f;
        private float _pitch = 1f;
        private float _pitchVariation = 0.05f;
        private float _maxPitch = 1.5f;

        #endregion

        #region Init

        [Header("Init")]
        [SerializeField] public ParticleSystemForceField particleSystemForceField;

        [SerializeField] private TextMeshProUGUI _textMeshPro;

        [SerializeField] private Vector2 _enemyAnchorMin;
        [SerializeField] private Vector2 _enemyAnchorMax;
        [SerializeField] private Vector2 _position;

        [HideInInspector] public Player player;

        [HideInInspector] public int money;

        private int _moneyToSet;
        private int prevMoneyToSet;

        // References
        private RectTransform _rectTranform;

        #endregion

        #region Colision

        [Header("Collision Effect")]
        [SerializeField] private float _duration;
        [SerializeField] private Vector3 _scalePunch;
        [SerializeField] private Ease _scalePunchEase;

        #endregion

        #region Private Variables

        private Tweener _tween;

        private Vector3 _startScale;

        private Coroutine _coroutine;

        private float _delayUntilReset = .5f;

        #endregion

        #region Methods

        private System.Action _doAction;

        private float _timer;

        private void Awake()
        {
            _rectTranform = GetComponent<RectTransform>();

            _startScale = transform.localScale;

            _doAction = DoVoid;
        }

        private void DoVoid()
        {
        }

        public void SetMoney(int pAmount)
        {
            // Sets the shown, target and last-started values together, so the next counter effect
            // has nothing to animate until a change arrives.
            _moneyToSet = money = prevMoneyToSet = pAmount;
            _textMeshPro.text = money.ToString();
        }

        public void UpdateMoney(int pAmount)
        {
            // Only accumulates; the counter animates when a particle hit or a reroll calls
            // StartCounterEffect.
            _moneyToSet += pAmount;
        }

        public void UpdateMoneyReroll(int pAmount)
        {
            _moneyToSet = pAmount;
            StartCounterEffect();
        }

        private void StartCounterEffect()
        {
            // prevMoneyToSet holds the target of the last started count, so repeated hits with no
            // new money do not restart it.
            if (prevMoneyToSet == _moneyToSet)
            {
                return;
            }

            if (_coroutine != null)
            {
                // The old count stops where it is, and the new one continues from that shown value
                // toward the new target.
                StopCoroutine(_coroutine);
            }

            _coroutine = StartCoroutine(UpdateMoneyCoroutine());

            prevMoneyToSet = _moneyToSet;
        }

        IEnumerator UpdateMoneyCoroutine()
        {
            int lDelta = _moneyToSet - money;

            int lTarget = _moneyToSet;

            int lSign = (int)Mathf.Sign(lDelta);

            float lDelay = _delayPerUnit;

            // Example with the default values 0.01 and 0.5: a change of 20 takes 0.2 s at 0.01 s
            // per unit, while a change of 100 would take 1 s, so the delay becomes 0.5 / 100 =
            // 0.005 s and the count lasts about 0.5 s.
            if (Mathf.Abs(lDelta) * _delayPerUnit >= _maxCounterDuration)
            {
                lDelay = _maxCounterDuration / Mathf.Abs(lDelta);
            }

            // A zero change never enters the loop; otherwise money moves by one toward the target
            // each step.
            while (money != lTarget)
            {
                money += lSign;
                _textMeshPro.text = money.ToString();

                yield return new WaitForSeconds(lDelay);
            }

            _coroutine = null;
        }

        public void Setup(bool pIsEnemy)
        {
            if (pIsEnemy)
            {
                float lAnchorsYDifference = _rectTranform.anchorMax.y - _rectTranform.anchorMin.y;

                float lAnchorMinY = _rectTranform.anchorMin.y;

                // Flips the anchor band vertically about the middle: anchors 0.1 to 0.2 become 0.8
                // to 0.9.
                _rectTranform.anchorMax = new Vector2(_rectTranform.anchorMax.x, 1f - lAnchorMinY);
                _rectTranform.anchorMin = new Vector2(_rectTranform.anchorMin.x, 1f - _rectTranform.anchorMin.y - lAnchorsYDifference);
            }

            
        }

        #endregion

        private void OnParticleCollision(GameObject other)
        {
            if (_tween != null)
            {
                _tween.Kill();

                // Restoring the start scale before a new punch keeps overlapping punches from
                // drifting away from the original size.
                transform.localScale = _startScale;
            }

            StartCounterEffect();

            _tween = transform.DOPunchScale(_scalePunch, _duration, vibrato: 10, elasticity: 1).SetEase(_scalePunchEase);

            AudioManager.instance.PlaySfx(AudioManager.instance.sfxList.CoinDrop, 1, 1, 0.05f);

            SetModeDelay();
        }

        private void SetModeDelay()
        {
            _timer = 0f;

            // Each hit restarts the timer, so the fade happens only 0.5 s after the last hit.
            _doAction = DoDelay;
        }

        private void DoDelay()
        {
            _timer += Time.deltaTime;

            if (_timer >= _delayUntilReset)
            {
                AudioManager.instance.FadeOutSfx(AudioManager.instance.sfxList.CoinDrop, .5f);
                _doAction = DoVoid;
            }
        }

        private void Update()
        {
            _doAction();
        }

        private void OnDestroy()
        {
            if (_coroutine != null)
            {
                StopCoroutine(_coroutine);
            }
        }
    }
}
