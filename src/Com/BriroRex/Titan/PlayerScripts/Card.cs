/*
 * Drives one card's display and movement in a player's hand or on the board. Init binds the card
 * to either a networked Player or an FTUEPlayer, and every later money, slot or stat call goes
 * through whichever of the two is set. It records the start scale, rotation and type, fills
 * sprites and text through ReloadStats, and subscribes non-enemy cards to the gambling-phase
 * events that OnDestroy later unsubscribes. Moves run as DOTween tweens (MoveTo, PlaceTo,
 * StartMoveTween) or as per-frame steps (DragTo). Power is always rebuilt from initialPower and
 * the _buffs list by CalculatePower, which also sets the stat colour and punch.
 */
using Com.BriroRex.Titan.LevelManager;
using Com.BriroRex.Titan.Save;
using Com.BriroRex.Titan.FTUE;
using DG.Tweening;
using DG.Tweening.Core;
using DG.Tweening.Plugins.Options;
using System.Collections.Generic;
using TMPro;
using Com.BriroRex.Titan.Utils.Game;
using System;
using System.Collections;
using Unity.Netcode;
using UnityEngine;
using UnityEngine.UI;
using Com.BriroRex.Titan.Utils.Ease;
using Random = UnityEngine.Random;


namespace Com.BriroRex.Titan.PlayerScripts
{
    public class Card : StateMachine
    {
        /// <summary>
        /// Vertical step added per hand slot in SetPosition(int, int, bool), so later cards sit
        /// slightly higher; with the default, slot 3 gets _startY + 0.03.
        /// </summary>
        [SerializeField] private float _yBonus = 0.01f;

        [SerializeField][Header("Init")] private SpriteRenderer _typeSpriteRenderer;
        [SerializeField] private SpriteRenderer _borderSpriteRenderer;
        [SerializeField] private SpriteRenderer _backgroundSpriteRenderer;
        [SerializeField] private TextMeshPro _statText;
        /// <summary>
        /// Mutated in place by the power-up, swap and reset methods; its power and actionCardType
        /// are what the UI shows.
        /// </summary>
        [HideInInspector] public ActionCardInfo cardInfo;

        [SerializeField][Header("Drag Polish")] private float _speed = 1;
        [SerializeField] private float _accel = 1;
        [SerializeField] private float _scaleRatio = 0.5f;
        [SerializeField] private float _camYRatio;
        [SerializeField] private float _radius = 2;
        [SerializeField] private float _elevationAmount = 2;
        [SerializeField] private float _maxRotation = -10f;
        [SerializeField] private float _stepOffset;
        [SerializeField] private float _startY;
        [SerializeField] private float _startZ;
        [SerializeField] private float _boostPunchDuration = 0.2f;
        [SerializeField] private float _boostPunchPower = 0.2f;
        [SerializeField] private int _boostPunchVibrato = 10;
        [SerializeField] private float _boostPunchElasticity = 0.75f;

        [SerializeField][Header("BoostPolish")] private Color _boostedColor;
        
        [SerializeField] [Header("Move Tween")] 
        private float _cardMoveDuration = 0.3f;
        [SerializeField] private Ease _cardMoveEase = Ease.InOutSine;
        [SerializeField] private Ease _cardScaleEase = Ease.InOutSine;
        
        [SerializeField] [Header("ParticleSystems")] private ParticleSystem _coinParticles;
        [SerializeField] private ParticleSystem _placingParticles;
        [SerializeField] private ParticleSystem _chargingParticles; 
        [SerializeField] private ParticleSystem _hitParticles;
        [SerializeField] private ParticleSystem _dashParticles;
        [SerializeField] private ParticleSystem _hitPlayerParticles;
        [SerializeField] public ParticleSystem blockingParticles;
        [SerializeField] public ParticleSystem smokePuffParticles;
        [SerializeField] public ParticleSystem atkVsAtkConfrontationParticles;
        
        ParticleSystemForceField _forceField;

        [SerializeField] [Header("Materials")] private List<Sprite> _typeSprites;
        [SerializeField] private List<Sprite> _borderSprites;

        [SerializeField] [Header("Gambling")] private GameObject _rerollCardButton;
        [SerializeField] private float _rollDuration;
        [SerializeField] private float _changeDelay;
        [SerializeField] private float _rollAngle;
        [SerializeField] private Vector3 _rollAxis;

        [SerializeField] [Header("FTUE")] private GameObject _handContainer;

        [SerializeField] private int _zIndex = 9;
        [SerializeField] private float _angle = -15;

        /// <summary>
        /// Base power captured by ReloadStats; CalculatePower starts from it every time, so buffs
        /// never stack on an already buffed value.
        /// </summary>
        public int initialPower;
        /// <summary>
        /// Active StandInfo entries, applied in list order by CalculatePower, so additions and
        /// multiplications do not commute.
        /// </summary>
        private List<StandInfo> _buffs = new List<StandInfo>();

        /// <summary>
        /// Type at Init time, restored by ResetPower and when a Swap buff is removed.
        /// </summary>
        ActionCardType _initialType;

        /// <summary>
        /// Set only by SetPosition(int, int, bool); ResetCard returns here and DragTo lifts
        /// relative to its height.
        /// </summary>
        private Vector3 _startPos;
        private Vector3 _startScale;
        private Vector3 _targetPos;

        private Quaternion _startRot;
        private Vector3 _textStartScale;
        Color _initialColor;

        Tweener _tween;
        Coroutine _coroutine;
        FTUEPlayer _ftuePlayer;
        Player _player;
        
        GameObject _handContainerInstance;

        /// <summary>
        /// Written in every card's Awake, so with several cards it holds the value of the last card
        /// to wake.
        /// </summary>
        public static float MoveTweenDuration { get; private set; }
        

        /// <summary>
        /// Raised instead of changing this card when a StandInfo has the GlobalBonus type.
        /// </summary>
        public static System.Action<StandInfo> OnAddGlobalBonus; // action des cartes avec passif 
        public static System.Action<StandInfo> OnRemoveGlobalBonus; // action des cartes avec passif 

        /// <summary>
        /// Raised by RerollStats only when the FTUE hand hint was present.
        /// </summary>
        public static System.Action TaskCompleted;

        protected override void Awake()
        {
            base.Awake();
            MoveTweenDuration = _cardMoveDuration;
            // Cached so StartBoostPunch can restore the text scale after killing a running punch.
            _textStartScale = _statText.transform.localScale;
            _initialColor = _statText.color;
        }

        private void ShowButton()
        {
            _rerollCardButton.SetActive(true);
        }
        
        /// <summary>
        /// Only the card whose type matches shows the button, plus a hand-hint instance at the
        /// button's x and z, with y taken from _zIndex, tilted _angle degrees about the forward
        /// axis.
        /// </summary>
        private void ShowButton(ActionCardType pActionCardType, Transform pParent)
        {
            if(cardInfo.actionCardType != pActionCardType) return;
            _handContainerInstance = Instantiate(_handContainer, pParent);
            _handContainerInstance.transform.position = new Vector3(_rerollCardButton.transform.position.x, _zIndex, _rerollCardButton.transform.position.z);
            _handContainerInstance.transform.rotation *= Quaternion.AngleAxis(_angle, Vector3.forward);
            ShowButton();
        }

        private void HideButton()
        {
            _rerollCardButton.SetActive(false);
        }

        public void Init(ActionCardInfo pActionCardInfo, ParticleSystemForceField pForceField, Player pPlayer, bool pEnemy = false)
        {
            _player = pPlayer;
            Init(pActionCardInfo, pForceField, pEnemy);
        }
        public void Init(ActionCardInfo pActionCardInfo, ParticleSystemForceField pForceField, FTUEPlayer pFtuePlayer, bool pEnemy = false)
        {
            _ftuePlayer = pFtuePlayer;
            Init(pActionCardInfo, pForceField, pEnemy);
        }

        void Init(ActionCardInfo pActionCardInfo, ParticleSystemForceField pForceField, bool pEnemy = false)
        {
            // Enemy cards lose their collider and never subscribe to gambling events; only
            // player-side cards get the reroll button.
            if(pEnemy)
                Destroy(GetComponent<Collider>());
            else
            {
                NetLevelManager.OnGamblingPhaseStart += ShowButton;
                NetLevelManager.OnGamblingPhaseEnd += HideButton;
                
                FTUELevelManager.ActivateCardGamblingMode += ShowButton;
                FTUELevelManager.OnGamblingPhaseEnd += HideButton;
                FTUELevelManager.ActivateSpecificCardGamblingMode += ShowButton;
            }

            _forceField = pForceField;
            _initialType = pActionCardInfo.actionCardType;
            // Start scale and rotation are captured before any tween runs, so ResetCard and
            // PlaceTo restore the prefab's pose.
            _startScale = transform.localScale;
            _startRot = transform.rotation;
            ReloadStats(pActionCardInfo);
            // Snaps to the off-hand spawn point without tweening; the slot layout comes later from
            // the int overload.
            SetPosition(pEnemy);
        }

        /// <summary>
        /// Splits the screen width into pHandSize columns and centres the card in column
        /// pPosInHand; with lSize.x = 10 and a hand of 5, the step is 2 and slot 1 lands at
        /// origin.x/2 + 3. Enemy cards are shifted by lSize.z to the far side.
        /// </summary>
        public void SetPosition(int pPosInHand, int pHandSize, bool pEnemy = false)
        {
            // The top-right screen corner in world space is used as the visible extent.
            Vector3 lSize = Camera.main.ScreenToWorldPoint(new Vector3(Screen.width, Screen.height, Camera.main.transform.position.z));
            float lStep = lSize.x / pHandSize;
            Vector3 lOrigin = Camera.main.ViewportToWorldPoint(Vector3.zero);
            _targetPos = _startPos = new Vector3(lOrigin.x / 2 + (lStep * pPosInHand + lStep / 2), _startY + (pPosInHand * _yBonus), lOrigin.z / 2 + (lSize.z) * (pEnemy ? 1 : 0));
            MoveTo(_targetPos);
        }

        /// <summary>
        /// Centres the card horizontally, pushed _startZ behind the near edge, or _startZ beyond
        /// the far edge for enemies.
        /// </summary>
        public void SetPosition(bool pEnemy = false)
        {
            Vector3 lSize = Camera.main.ScreenToWorldPoint(new Vector3(Screen.width, Screen.height, Camera.main.transform.position.z));
            Vector3 lOrigin = Camera.main.ViewportToWorldPoint(Vector3.zero);
            transform.position = new Vector3(lOrigin.x / 2 + (lSize.x / 2), _startY, pEnemy ? lOrigin.z / 2 + lSize.z + _startZ : lOrigin.z / 2 - _startZ);
        }

        public void ReloadStats(ActionCardInfo pActionCardInfo)
        {
            cardInfo = pActionCardInfo;
            initialPower = pActionCardInfo.power;

            // Both sprite lists are indexed by enum value, so their order must match the
            // ActionCardType and ActionCardSign declarations.
            _typeSpriteRenderer.sprite = _typeSprites[(int)pActionCardInfo.actionCardType];
            _borderSpriteRenderer.sprite = _borderSprites[(int)pActionCardInfo.actionCardSign];
            // The background comes from the selected skin for the sign; any other sign keeps the
            // previous background.
            if (pActionCardInfo.actionCardSign == ActionCardSign.Star)
            {
                _backgroundSpriteRenderer.sprite = SaveManager.Instance.SelectedStarSkin; 
            }
            else if (ActionCardSign.Cloud == pActionCardInfo.actionCardSign)
            {
                _backgroundSpriteRenderer.sprite = SaveManager.Instance.SelectedCloudSkin; 
            }
            else if (ActionCardSign.Moon == pActionCardInfo.actionCardSign)
            {
                _backgroundSpriteRenderer.sprite = SaveManager.Instance.SelectedMoonSkin; 
            }
            else if (ActionCardSign.Sun == pActionCardInfo.actionCardSign)
            {
                _backgroundSpriteRenderer.sprite = SaveManager.Instance.SelectedSunSkin; 
            }

            _statText.text = cardInfo.power.ToString();
        }

        public void ReloadType()
        {
            _typeSpriteRenderer.sprite = _typeSprites[(int)cardInfo.actionCardType];
        }

        public void ResetCard()
        {
            // Coroutines and transform tweens are stopped first so nothing older keeps moving the
            // card during the return.
            StopAllCoroutines();
            DOTween.Kill(transform);
            
            _targetPos = _startPos;            
            MoveTo(_targetPos);
            transform.DOScale(_startScale, _cardMoveDuration).SetEase(Ease.OutCubic);
            // Rotation snaps at once while position and scale tween.
            transform.rotation = _startRot;
        }


        /// <summary>
        /// After arriving, ShowDelayedStats reveals any pending power change; the FTUE variant
        /// recomputes power instead.
        /// </summary>
        public void StartMoveTween(Vector3 pPosition)
        {
            _doFixedAction = DoActionVoid;
            transform.DOMove(pPosition, _cardMoveDuration).SetEase(_cardMoveEase)
            .OnComplete(ShowDelayedStats);

        }
        public void StartMoveTweenFTUE(Vector3 pPosition)
        {
            _doFixedAction = DoActionVoid;
            transform.DOMove(pPosition, _cardMoveDuration).SetEase(_cardMoveEase)
            .OnComplete(ShowDelayedStatsFTUE);

        }

        /// <summary>
        /// Bouge la carte vers la position donnée.
        /// </summary>
        /// <param name="pPosition"></param>
        public void MoveTo(Vector3 pPosition)
        {
            if (_coroutine != null)
            {
                StopCoroutine(_coroutine);
            }
            _doFixedAction = DoActionVoid;

            // The y is clamped to at least _startY so the card never sinks below hand height.
            _targetPos = new Vector3(pPosition.x, Mathf.Max(_startY, pPosition.y), pPosition.z);
            // Running tweens are completed rather than dropped, so their OnComplete callbacks fire
            // before the new move starts.
            transform.DOKill(true);
            transform.DOMove(_targetPos, _cardMoveDuration).SetEase(_cardMoveEase);
        }

        /// <summary>
        /// Place la carte vers la position donnée.
        /// </summary>
        /// <param name="pPosition"></param>
        public void PlaceTo(Vector3 pPosition, bool pIsAdversaire = false)
        {
            if (_coroutine != null)
            {
                StopCoroutine(_coroutine);
            }
            
            transform.DOKill(true);
            
            // With the default 0.3 s, an opponent's card takes 0.45 s and an own card 0.15 s.
            float lDuration = pIsAdversaire ? _cardMoveDuration * 1.5f : _cardMoveDuration * 0.5f;
            
            _doFixedAction = DoActionVoid;

            _targetPos = new Vector3(pPosition.x, Mathf.Max(_startY, pPosition.y), pPosition.z);
            
            // Scale and rotation are reset before the punch so it starts from the resting size.
            transform.localScale = _startScale;
            AudioManager.instance.PlaySfx(AudioManager.instance.sfxList.PutCard,0.25f, 1.2f, 0.05f);
            transform.rotation = _startRot;

            transform.DOPunchScale(transform.localScale * 1.05f , lDuration, 10, 1);
            
            
            // InBack with overshoot 5 pulls the card back before it slams in; the impact effects,
            // stat reveal and camera shake run only on arrival.
            transform.DOMove(_targetPos, lDuration).SetEase(Ease.InBack, 5).OnComplete((() =>
            {
                PlayPlaceEffect();
                ShowDelayedStats();
                smokePuffParticles.Play();
                Camera.main.DOShakePosition(0.5f, 0.5f, 10, 90f);
            }));
        }

        IEnumerator PlaceCoroutine()
        {
            // The lerp factor is the distance already covered passed through EaseInBack and scaled
            // by _speed, and the tilt about the axis perpendicular to travel grows with it. The
            // loop ends only when the position equals _targetPos exactly.
            float lSlerpSpeed = _speed;

            float lCurrentDistance = Vector3.Distance(transform.position, _targetPos);
            float lDistance = lCurrentDistance;

            Vector3 lAxis = Vector3.Cross(_targetPos - transform.position, Vector3.up);

            while (transform.position != _targetPos)
            {
                lCurrentDistance = Vector3.Distance(transform.position, _targetPos);
                lCurrentDistance = lDistance - lCurrentDistance;
                lCurrentDistance = EasingTools.EaseInBack(lCurrentDistance);
                transform.position = Vector3.Lerp(transform.position, _targetPos, lCurrentDistance * lSlerpSpeed);
                transform.rotation = _startRot * Quaternion.AngleAxis(Mathf.Clamp01(lCurrentDistance) * _maxRotation, lAxis);
                yield return new WaitForFixedUpdate();
            }
            PlayPlaceEffect();
            Camera.main.DOShakePosition(0.4f, 0.25f, 5, 90f);
            transform.rotation = _startRot;
        }

        public void DragTo(Vector3 pPosition)
        {
            if (_coroutine != null)
            {
                StopCoroutine(_coroutine);
                _coroutine = null;
            }
            // Tweens are killed without completing, so a pending OnComplete does not fire
            // mid-drag.
            transform.DOKill();

            float LAMBDA_ZOOM = 2f;
            float LAMBDA_SCALE = 1.2f;

            // The card is lifted to 2 units above its hand position while dragged.
            pPosition.y = (_startPos + Vector3.up * LAMBDA_ZOOM).y;

            float lCurrentDistance = Vector3.Distance(transform.position, pPosition);
            Vector3 lAxis = Vector3.Cross(pPosition - transform.position, Vector3.up);

            // Step size grows with distance, never below 1; at distance 3 and _speed 1 it moves 3
            // × deltaTime this frame, and the scale approaches 1.2 × start scale at the same rate.
            transform.localScale = Vector3.MoveTowards(transform.localScale, _startScale * LAMBDA_SCALE, _speed * Mathf.Max(1, lCurrentDistance) * Time.deltaTime);
            transform.position = Vector3.MoveTowards(transform.position, pPosition, _speed * Mathf.Max(1, lCurrentDistance) * Time.deltaTime);
            // Tilt is proportional to distance, capped at one full _maxRotation once the card is a
            // unit or more away.
            transform.rotation = _startRot * Quaternion.AngleAxis(Mathf.Clamp01(lCurrentDistance) * _maxRotation, lAxis);
        }

        protected IEnumerator MoveCoroutine()
        {
            // Speed starts at twice _speed and grows by _accel each fixed step, so the card
            // accelerates until it reaches the target exactly.
            float lSpeed = _speed * 2;

            float lCurrentDistance = Vector3.Distance(transform.position, _targetPos);

            Vector3 lAxis = Vector3.Cross(_targetPos - transform.position, Vector3.up);

            while (transform.position != _targetPos)
            {
                lCurrentDistance = Vector3.Distance(transform.position, _targetPos);
                transform.position = Vector3.MoveTowards(transform.position, _targetPos, lSpeed * Time.fixedDeltaTime);
                transform.rotation = _startRot * Quaternion.AngleAxis(Mathf.Clamp01(lCurrentDistance ) * _maxRotation, lAxis);
                lSpeed += _accel;
                yield return new WaitForFixedUpdate();
            }
            transform.rotation = _startRot;
        }

        // Gère appliquer les buffs de powerups et malus aux cartes dès la fin de la timeline
        public void ApplyPowerUp(StandInfo pStandInfo)
        {
            // Duplicates and zero bonuses are rejected first, even for Swap; global bonuses are
            // forwarded and not stored on this card.
            if (_buffs.Contains(pStandInfo) || pStandInfo.bonus == 0)
            { 
                return;
            }
            else if (pStandInfo.bonusType == BonusType.GlobalBonus)
            {
                OnAddGlobalBonus?.Invoke(pStandInfo);
                return;
            }
            else if (pStandInfo.bonusType == BonusType.Swap)
            {
                // Attack becomes Defense; any other type becomes Attack.
                if (cardInfo.actionCardType == ActionCardType.Attack)
                {
                    cardInfo.actionCardType = ActionCardType.Defense;
                }
                else
                {
                    cardInfo.actionCardType = ActionCardType.Attack;
                }
                // A Swap buff still goes through ApplyBonus, so its bonus value also feeds
                // CalculatePower.
                ApplyBonus(pStandInfo);
                ReloadType();
                return;
            }
            else if (pStandInfo.targetSign == cardInfo.actionCardSign || pStandInfo.targetType == cardInfo.actionCardType)
            {
                ApplyBonus(pStandInfo);
            }
        }


        // Gère appliquer les buffs de powerups et malus aux cartes dès la fin de la timeline
        public void ApplyDelayedPowerUp(StandInfo pStandInfo)
        {
            // A StandInfo with neither target sign nor target type matches every card. This
            // variant only records buffs or flips the type; it does not recompute power or refresh
            // sprites.
            if (pStandInfo.targetSign == cardInfo.actionCardSign || pStandInfo.targetType == cardInfo.actionCardType ||
            (pStandInfo.targetSign == ActionCardSign.None && pStandInfo.targetType == ActionCardType.None)) 
            {

                if (_buffs.Contains(pStandInfo))
                {
                    return;
                }
                else if (pStandInfo.bonusType == BonusType.Swap)
                {
                    if (cardInfo.actionCardType == ActionCardType.Attack)
                    {
                        cardInfo.actionCardType = ActionCardType.Defense;
                    }
                    else
                    {
                        cardInfo.actionCardType = ActionCardType.Attack;
                    }
                    _buffs.Add(pStandInfo);
                    return;
                }
                else if (pStandInfo.bonus == 0)
                {
                    return;
                }
                else if (pStandInfo.bonusType == BonusType.GlobalBonus)
                {
                    OnAddGlobalBonus?.Invoke(pStandInfo);
                    return;
                }
                else if (pStandInfo.bonusType == BonusType.Standard)
                {
                    _buffs.Add(pStandInfo);
                }

            }
        }


        public void ApplyBonus(StandInfo pStandInfo)
        {
            // No duplicate check; callers guard with _buffs.Contains.
            _buffs.Add(pStandInfo);
            SetPower();
        }

        public void ApplyMalus(StandInfo pStandInfo)
        {
            // Removes the first equal entry only, then rebuilds power from the remaining buffs.
            _buffs.Remove(pStandInfo);
            SetPower();
        }

        private void ShowDelayedStats()
        {
            // Comparing the displayed text with the stored power is what detects a pending change
            // to reveal with the punch and boosted colour.
            if (_statText.text != cardInfo.power.ToString())
            {
                StartBoostPunch();
                _statText.color = _boostedColor;
                _statText.text = cardInfo.power.ToString();
            }
            ReloadType();
            
            (_player != null ? _player.slots : _ftuePlayer.slots)[(int)cardInfo.gridPosition.x].CheckForGoldPowerUp();
            
        }

        private void ShowDelayedStatsFTUE()
        {
            SetPower();
            ReloadType();
        }

        /// <summary>
        /// Restores type and base power but leaves _buffs and the text colour as they are, so a
        /// later SetPower re-applies the stored buffs.
        /// </summary>
        public void ResetPower()
        {
            cardInfo.actionCardType = _initialType;
            ReloadType();
            cardInfo.power = initialPower;
            _statText.text = cardInfo.power.ToString();
        }

        public void ResetPower(StandInfo pStandInfo)
        {
            // A Swap restores the type and then falls through to ApplyMalus; zero-bonus and global
            // entries return early and stay in _buffs.
            if (_buffs.Contains(pStandInfo))
            {
                if (pStandInfo.bonusType == BonusType.Swap)
                {
                    cardInfo.actionCardType = _initialType;
                    ReloadType();
                }
                else if (pStandInfo.bonus == 0)
                {
                    return;
                }
                else if (pStandInfo.bonusType == BonusType.GlobalBonus)
                {
                    OnRemoveGlobalBonus?.Invoke(pStandInfo);
                    return;
                }

                    ApplyMalus(pStandInfo);
            }


        }

        private void SetPower()
        {
            
            cardInfo.power = CalculatePower();

            _statText.text = cardInfo.power.ToString();
        }

        private int CalculatePower()
        {
            int lFormerPower = cardInfo.power;
            // With initialPower 3 and buffs [+2, ×2] the result is (3+2)×2 = 10; in the reverse
            // order it is 3×2+2 = 8. Any operator other than Addition multiplies.
            int lNewPower = initialPower;
            foreach (StandInfo lInfo in _buffs)
            {
                if (lInfo.bonusOperator == BonusOperator.Addition)
                    lNewPower += lInfo.bonus;
                else
                    lNewPower *= lInfo.bonus;
            }

            // The colour reverts whenever the total equals the base, even with buffs present, such
            // as +1 then -1.
            if(lNewPower == initialPower)
            {
                _statText.color = _initialColor;
            }
            else
            {
                // The punch plays only when the value actually changed.
                if(lFormerPower != lNewPower)
                {
                    StartBoostPunch();
                }
                _statText.color = _boostedColor;
            }
            return lNewPower;
        }

        public void SpawnCoins(int pCoins)
        {
            // Detached from the card so the coins stay in the world and can be pulled by the
            // shared force field; the burst size is pCoins at time 0.
            _coinParticles.transform.parent = null;
            _coinParticles.externalForces.AddInfluence(_forceField);
            _coinParticles.emission.SetBurst(0, new ParticleSystem.Burst(0, pCoins));
            _coinParticles.Play();
        }

        public void PlayDashParticle(bool pIsFacingDown)
        {
            if(pIsFacingDown)
                _dashParticles.transform.rotation = Quaternion.Euler(0, 0, 180);
            _dashParticles.Play();
        }
        public void PlayPlaceEffect()
        {
            _placingParticles.Play();
        }
        public void PlayChargingEffect(Color pColor, float pSpeed)
        {
            // Includes the root system itself; each system keeps its own alpha while taking the
            // new colour and speed.
            foreach (var particle in _chargingParticles.GetComponentsInChildren<ParticleSystem>())
            {
                ParticleSystem.MainModule lMain = particle.main;
                lMain.simulationSpeed = pSpeed;
                lMain.startColor = new ParticleSystem.MinMaxGradient(new Color(pColor.r, pColor.g, pColor.b, lMain.startColor.color.a));
            }
            _chargingParticles.Play();
        }


        public void PlayHitEffect()
        {
            _hitParticles.Play();
        }
        
        public void PlayHitPlayerEffect()
        {
            _hitPlayerParticles.Play();
        }

        public void SpawnCoinsAndAddMoney(int pCoins)
        {
            SpawnCoins(pCoins);
            // Coins are shown and credited to whichever owner Init bound.
            if (_player != null) _player.AddMoney(pCoins);
            else _ftuePlayer.AddMoney(pCoins);
        }

        public void RerollStats()
        {
            int lMoney = _player != null ? _player.Money : _ftuePlayer.Money;
            // Attack cards pay the attack price; every other type pays the defence price. Too
            // little money returns silently.
            int lRerollPrice = cardInfo.actionCardType == ActionCardType.Attack ? GamblingManager.attackRerollPrice : GamblingManager.defenseRerollPrice;

            if (lMoney < lRerollPrice) return;
            
            // When the FTUE hint is shown, the hint is removed and the task reported, and the
            // button stays hidden; otherwise it comes back after _rollDuration.
            if(_handContainerInstance != null)
            {
                Destroy(_handContainerInstance);
                TaskCompleted?.Invoke();
            }
            else
            {
                DOVirtual.DelayedCall(_rollDuration, ReactivateButton, true);
                
            }
            _rerollCardButton.SetActive(false);

            transform.DORotate(_rollAxis * _rollAngle, _rollDuration, RotateMode.FastBeyond360).SetEase(Ease.OutBack);

            // The stats change partway through the spin, after _changeDelay, and the reroll sound
            // fades once that call completes.
            DOVirtual.DelayedCall(_changeDelay, CallChangeStats, true).OnComplete(() => AudioManager.instance.FadeOutSfx(AudioManager.instance.sfxList.RerollStand, 0.2f));
            AudioManager.instance.PlaySfx(AudioManager.instance.sfxList.RerollStand, 0.7f);
        }


        private void CallChangeStats()
        {
            if (_player != null) _player.ChangeCardStats(this);
            else _ftuePlayer.ChangeCardStats(this);
        }
        

        private void ReactivateButton()
        {
            _rerollCardButton.SetActive(true);
        }
        
        private void StartBoostPunch()
        {
            // A running punch is killed without completing and the scale is restored, so
            // overlapping punches do not accumulate scale.
            if (_tween != null)
            {
                _tween.Kill(false);
                _statText.transform.localScale = _textStartScale;
            }
            _tween = _statText.transform.DOPunchScale(Vector3.one , _boostPunchDuration, _boostPunchVibrato, _boostPunchElasticity);
        }

        private void OnDestroy()
        {
            // Removing handlers that were never added is harmless, so enemy cards pass through
            // this as well.
            NetLevelManager.OnGamblingPhaseStart -= ShowButton;
            NetLevelManager.OnGamblingPhaseEnd -= HideButton;
        
            FTUELevelManager.ActivateCardGamblingMode -= ShowButton;
            FTUELevelManager.OnGamblingPhaseEnd -= HideButton;
            FTUELevelManager.ActivateSpecificCardGamblingMode -= ShowButton;
        }
    }
}
