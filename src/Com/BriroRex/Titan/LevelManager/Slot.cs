/*
 * Shows one board slot's stand bonus. SetStandView stores the StandInfo and, unless the stand has
 * no target type, sign or bonus type, runs a short roll that cycles shuffled symbol sprites.
 * ShowStand then settles on the final icon and pops it and the bonus text with punch-scale tweens.
 * Once a card sits on the slot, StartStandEffect or CheckForGoldPowerUp compare the stand's target
 * with the card to pay out gold, or on an empty slot raise a global void bonus. The slot flips
 * itself for non-server peers, destroys itself when the match is quit, and drops its static event
 * subscriptions in OnDestroy.
 */
using Com.BriroRex.Titan.FTUE;
using Com.BriroRex.Titan.PlayerScripts;
using Com.BriroRex.Titan.UI;
using Com.BriroRex.Titan.UI.Screens.EndScreen;
using DG.Tweening;
using System;
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;

namespace Com.BriroRex.Titan.LevelManager
{
    public class Slot : MonoBehaviour
    {
        /// <summary>
        /// Raised with the stand's bonus each time StartStandEffect pays out a Gold stand for a
        /// matching card.
        /// </summary>
        public static Action<int> GoldStandCoinBonus;

        /// <summary>
        /// Card placed on the slot, or null when empty; StartStandEffect branches on it, while
        /// CheckForGoldPowerUp reads its card info directly.
        /// </summary>
        [HideInInspector] public Card cardOnSlot;
        [HideInInspector] public StandInfo standInfo;

        [SerializeField] private SpriteRenderer _targetSpriteRenderer;
        [SerializeField] private TMP_Text _effectText;
        [SerializeField] private GameObject _standDescriptionPrefab;

        [Header("Description")]
        [SerializeField] private float _holdDurationToShowDescription = 1.5f;

        [Header("Roll polish")]
        [SerializeField] private float _disappearDuration = 0.2f;
        [SerializeField] private float _rollDuration = 0.5f;
        [SerializeField] private float _switchPerRoll = 10;
        [SerializeField] private float _validateDuration = 0.3f;
        [SerializeField] private float _delayBetweenValidation = .1f;
        [SerializeField] private float _targetScalePopUpMultiplicator = 1.5f;
        [SerializeField] private float _textScalePopUpMultiplicator = 1.5f;
        [SerializeField] private float _bonusScalePopUpMultiplicator = 1.5f;

        [Header("Materials")]
        [SerializeField] private List<Sprite> _standTypeSprites;
        [SerializeField] private List<Sprite> _typeMultiplicationSprites;
        [SerializeField] private List<Sprite> _typeAdditionSprites;
        [SerializeField] private List<Sprite> _signMultiplicationSprites;
        [SerializeField] private List<Sprite> _signAdditionSprites;
        [SerializeField] private Material _invisibleMaterial;

        [HideInInspector] public Vector2 GridPosition { get; private set; }
        [HideInInspector] public int PlayerSide { get; private set; }


        /// <summary>
        /// Filled once in Awake from all five lists, so every roll cycles through every symbol in
        /// the same random order.
        /// </summary>
        private List<Sprite> _sprites; // Shuffled sprites for roll polish
        /// <summary>
        /// Holds the last started roll, even after it has ended; SetStandView uses it to stop the
        /// roll and kill both tweens before showing another stand.
        /// </summary>
        private Coroutine _rollCoroutine;

        private Tweener _targetTween;
        private Tweener _textTween;
        private StandDescription _descriptionInstance;
        /// <summary>
        /// Captured in Awake so that an interrupted punch tween can be undone by restoring these
        /// scales.
        /// </summary>
        private Vector3 _targetStartScale;
        private Vector3 _textStartScale;

        void Awake()
        {
            NetLevelManager.RotateSlots += OnLevelGenerationFinished;
            EndScreen.OnQuitMatch += OnGameQuit;

            _targetStartScale = _targetSpriteRenderer.transform.localScale;
            _textStartScale = _effectText.transform.localScale;

            InitSprites();
        }

        private void InitSprites()
        {
            _sprites = new List<Sprite>();

            foreach (Sprite sprite in _signMultiplicationSprites)
            {
                _sprites.Add(sprite);
            }

            foreach (Sprite sprite in _typeMultiplicationSprites)
            {
                _sprites.Add(sprite);
            }

            foreach (Sprite sprite in _signAdditionSprites)
            {
                _sprites.Add(sprite);
            }

            foreach (Sprite sprite in _standTypeSprites)
            {
                _sprites.Add(sprite);
            }

            foreach (Sprite sprite in _typeAdditionSprites)
            {
                _sprites.Add(sprite);
            }

            // In-place Fisher-Yates shuffle: the int overload of Random.Range excludes its upper
            // bound, so position i swaps with an index from i to Count - 1, possibly itself.
            for (int i = 0; i < _sprites.Count; i++)
            {
                Sprite temp = _sprites[i];
                int randomIndex = UnityEngine.Random.Range(i, _sprites.Count);
                _sprites[i] = _sprites[randomIndex];
                _sprites[randomIndex] = temp;
            }
        }

        public void ShowDescription()
        {
            // No popup is opened without a description, while one is already open, or while the
            // slot shows no sprite.
            if (standInfo.description == null) return;
            if (_descriptionInstance != null) return;
            if (_targetSpriteRenderer.sprite == null) return;

            // The popup is parented to the networked level's canvas; ShowDescriptionFTUE differs
            // only in using the tutorial level's canvas.
            _descriptionInstance = Instantiate(_standDescriptionPrefab, NetLevelManager.canvas).GetComponent<StandDescription>();
            _descriptionInstance.SetText(standInfo.description);
        }

        public void ShowDescriptionFTUE()
        {
            if (standInfo.description == null) return;
            if (_descriptionInstance != null) return;
            if (_targetSpriteRenderer.sprite == null) return;

            _descriptionInstance = Instantiate(_standDescriptionPrefab, FTUELevelManager.canvas).GetComponent<StandDescription>();
            _descriptionInstance.SetText(standInfo.description);
        }

        private void OnGameQuit()
        {
            Destroy(gameObject);
        }

        public Vector3 CardSlotPosition => transform.position + Vector3.up;

        #region Set

        public void SetGridPosition(Vector2 pGridPosition)
        {
            GridPosition = pGridPosition;
        }

        public void SetPlayerSide(int pPlayerId)
        {
            PlayerSide = pPlayerId;
        }

        public void SetStandView(StandInfo pStandInfo)
        {
            standInfo = pStandInfo;
            
            // Stopping the previous roll and its tweens and restoring the start scales keeps the
            // new stand from inheriting a half-played roll or a scale stuck mid-punch.
            if (_rollCoroutine != null)
            {
                StopCoroutine(_rollCoroutine);
                _rollCoroutine = null;
                _targetTween?.Kill();
                _textTween?.Kill();

                _targetSpriteRenderer.transform.localScale = _targetStartScale;
                _effectText.transform.localScale = _textStartScale;
            }

            _effectText.text = " ";

            // A stand with no target type, sign or bonus type skips the roll, and ShowStand falls
            // through to a null sprite for it.
            if (standInfo.targetType == ActionCardType.None && standInfo.targetSign == ActionCardSign.None && standInfo.bonusType == BonusType.None)
            {
                ShowStand();
                return;
            }

            _rollCoroutine = StartCoroutine(RollCoroutine());
        }

        private IEnumerator RollCoroutine()
        {
            float lCounter = 0;
            float lSymbolCounter = 0;
            // Time each symbol stays on screen; with the defaults, 0.5 / 10 gives 0.05 s, so about
            // ten switches per roll.
            float lSymbolDuration = _rollDuration / _switchPerRoll;
            int lRollIndex = 0;

            // The roll opens on the first multiplication-type sprite, then steps through the
            // shuffled pool starting at its second entry.
            _targetSpriteRenderer.sprite = _typeMultiplicationSprites[lRollIndex];
            
            while (lCounter < _rollDuration)
            {
                lCounter += Time.deltaTime;
                lSymbolCounter += Time.deltaTime;

                if (lSymbolCounter >= lSymbolDuration)
                {
                    // Subtracting rather than resetting carries leftover time into the next
                    // symbol, though at most one switch happens per frame.
                    lSymbolCounter -= lSymbolDuration;
                    
                    lRollIndex++;
                    if (lRollIndex > _sprites.Count - 1)
                    {
                        lRollIndex = 0;
                    }

                    _targetSpriteRenderer.sprite = _sprites[lRollIndex];
                }
                yield return new WaitForEndOfFrame();
            }

            ShowStand();
            AudioManager.instance.FadeOutSfx(AudioManager.instance.sfxList.RerollStand, .5f);
        }

        public void ShowStand()
        {
            // Punches the icon by Vector3.one times the multiplier over _validateDuration, with
            // zero vibrato and elasticity 1. The text punch and SetText both wait
            // _delayBetweenValidation, so the number appears as its pop starts.
            _targetTween = _targetSpriteRenderer.transform.DOPunchScale(Vector3.one * _targetScalePopUpMultiplicator, _validateDuration, 0, 1);

            _textTween = _effectText.transform.DOPunchScale(Vector3.one * _textScalePopUpMultiplicator, _validateDuration, 0, 1).SetDelay(_delayBetweenValidation);
            DOVirtual.DelayedCall(_delayBetweenValidation, () => SetText());


            // Sprite priority: a bonus type other than None or Standard wins, then a target type,
            // then a target sign; for the last two, the operator picks the addition or
            // multiplication set.
            if (standInfo.bonusType != BonusType.None && standInfo.bonusType != BonusType.Standard)
            {
                // Minus one offsets the enum value: a bonus type with value 2 reads entry 1.
                _targetSpriteRenderer.sprite = _standTypeSprites[(int)standInfo.bonusType - 1];
            }
            else if (standInfo.targetType != ActionCardType.None)
            {
                if (standInfo.bonusOperator == BonusOperator.Addition)
                {
                    _targetSpriteRenderer.sprite = _typeAdditionSprites[(int)standInfo.targetType];
                }
                else
                {
                    _targetSpriteRenderer.sprite = _typeMultiplicationSprites[(int)standInfo.targetType];
                }
            }
            else if (standInfo.targetSign != ActionCardSign.None)
            {
                if (standInfo.bonusOperator == BonusOperator.Addition)
                {
                    _targetSpriteRenderer.sprite = _signAdditionSprites[(int)standInfo.targetSign];
                }
                else
                {
                    _targetSpriteRenderer.sprite = _signMultiplicationSprites[(int)standInfo.targetSign];
                }
            }
            else
            {
                _targetSpriteRenderer.sprite = null;
            }
        }

        private void SetText()
        {
            // A zero bonus clears the text. Void and Gold stands show the bare number, and other
            // stands get "+" for Addition and "x" for any other operator, e.g. bonus 2 with a
            // non-Addition operator shows "x2".
            if (standInfo.bonus != 0)
            {
                if (standInfo.bonusType == BonusType.Void || standInfo.bonusType == BonusType.Gold)
                {
                    _effectText.text = standInfo.bonus.ToString();
                }
                else
                {
                    if (standInfo.bonusOperator == BonusOperator.Addition)
                    {
                        _effectText.text = "+" + standInfo.bonus.ToString();
                    }
                    else
                    {
                        _effectText.text = "x" + standInfo.bonus.ToString();
                    }
                }
            }
            else
            {
                _effectText.text = "";
            }
        }

        public void HideStand()
        {
            // Unity's overloaded equality also makes this true once the renderer is destroyed, so
            // hiding during teardown just returns.
            if (_targetSpriteRenderer == null) return;
        
            _targetSpriteRenderer.sprite = null;
            _effectText.text = " ";
        }

        /// <summary>
        /// With no card, only a Void stand acts, passing itself to Card.OnAddGlobalBonus. With a
        /// card, the stand applies when its sign or type equals the card's, or when it targets
        /// neither; a Gold stand then spawns coins on the card and raises GoldStandCoinBonus.
        /// </summary>
        public void StartStandEffect()
        {
            if (cardOnSlot == null)
            {
                if (standInfo.bonusType == BonusType.Void)
                {
                    Card.OnAddGlobalBonus?.Invoke(standInfo);
                }
            }
            else
            {
                if (standInfo.targetSign == cardOnSlot.cardInfo.actionCardSign || standInfo.targetType == cardOnSlot.cardInfo.actionCardType || (standInfo.targetSign == ActionCardSign.None && standInfo.targetType == ActionCardType.None))
                {
                    if (standInfo.bonusType == BonusType.Gold)
                    {
                        cardOnSlot?.SpawnCoins(standInfo.bonus);
                        GoldStandCoinBonus?.Invoke(standInfo.bonus);
                    }
                }
            }
        }

        /// <summary>
        /// Uses the same match rule and Gold check as StartStandEffect, but calls
        /// SpawnCoinsAndAddMoney and raises no event; it expects a card on the slot, since
        /// cardOnSlot.cardInfo is read before any null check.
        /// </summary>
        public void CheckForGoldPowerUp()
        {
            if (standInfo.targetSign == cardOnSlot.cardInfo.actionCardSign || standInfo.targetType == cardOnSlot.cardInfo.actionCardType || (standInfo.targetSign == ActionCardSign.None && standInfo.targetType == ActionCardType.None))
            {
                if (standInfo.bonusType == BonusType.Gold)
                {
                    cardOnSlot?.SpawnCoinsAndAddMoney(standInfo.bonus);
                }
            }
        }
        #endregion
        /// <summary>
        /// Handler for NetLevelManager.RotateSlots: on a peer that is not the server, the slot
        /// turns 180 degrees about Y, while the server keeps its rotation.
        /// </summary>
        private void OnLevelGenerationFinished(bool pIsServer)
        {
            if (!pIsServer)
            {
                transform.localRotation = Quaternion.Euler(0, 180, 0);
            }
        }

        private void OnDestroy()
        {
            NetLevelManager.RotateSlots -= OnLevelGenerationFinished;
            EndScreen.OnQuitMatch -= OnGameQuit;
        }
    }
}
