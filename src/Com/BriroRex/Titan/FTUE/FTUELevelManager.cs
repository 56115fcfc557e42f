/*
 * Runs the scripted tutorial match. It builds a two-sided slot grid for each stage, places both
 * tutorial players' validated cards on that grid, and resolves the fights one slot pair at a time.
 * It also exposes small public steps (fades, gambling modes, stand colliders, skip and ready
 * buttons, scene loads) that other tutorial code triggers in order. Awake publishes the canvas and
 * player list through static fields and subscribes to FTUEPlayer.OnValidateCardsOnField; OnDestroy
 * removes that handler and clears four of the static events. GenerateLevel must run before any
 * card placement or fight, since both index the grid it fills, and each call consumes the next
 * terrain layout.
 */
using Com.BriroRex.Titan.PlayerScripts;
using Com.BriroRex.Titan.Save;
using Com.BriroRex.Titan.UI;
using DG.Tweening;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Com.BriroRex.Titan.FTUE
{
    public class FTUELevelManager : MonoBehaviour
    {
        [SerializeField] private string _nextSceneName = "Sandbox";
        [SerializeField] private string _mainMenuSceneName = "Sandbox";
        /// <summary>
        /// Added to Card.MoveTweenDuration before the first fight, so the fights start only after
        /// the cards have finished moving onto their slots.
        /// </summary>
        [SerializeField] private float _fightDelay = .2f;
        /// <summary>
        /// Wait after the last fight before StartNextDialogPart is raised.
        /// </summary>
        [SerializeField] private float _postFightDelay = .2f;

        [Header("Grid Parameters")]
        [SerializeField] private Vector2 _screenMinMaxSize = new Vector2(720, 1440);
        [SerializeField] private Vector2 _screenMinMaxDezoom = new Vector2(4, 8);
        /// <summary>
        /// Each entry is one stage's layout: x is the number of lines and y the number of cells per
        /// player side. GenerateLevel reads the entries in order, one per call.
        /// </summary>
        [SerializeField] private List<Vector2> _terrainDispositions;
        [SerializeField] private Transform _groundParent;
        [SerializeField] private GameObject _basicGroundPrefab;
        [SerializeField] private GameObject _shadedGroundPrefab;
        [SerializeField] private float _terrainOffsetX = -1;
        [SerializeField] private float _marginBetweenSlots = 0.5f;
        /// <summary>
        /// Multiplied into the ground colour: index 0 tints player one's columns and index 1 tints
        /// player two's.
        /// </summary>
        [SerializeField] private Color[] _playersSideColor = new Color[2];

        [Header("Gambling")]
        [SerializeField] private GameObject _rerollStand;
        [SerializeField] private Transform _canvas;

        [Header("Action parameters")]
        [SerializeField] private float _animationDuration = 1;

        [Header ("To Spawn After Tuto")]
        [SerializeField] private GameObject _readyButton;


        [SerializeField] private List<FTUEPlayer> _ftuePlayers;
        [SerializeField] public GameObject skipButton;

        /// <summary>
        /// Grid spacing in world units along x (lines) and z (columns), computed in Awake as the
        /// basic ground mesh size plus _marginBetweenSlots. For example, a 2-unit mesh with the
        /// default 0.5 margin gives 2.5.
        /// </summary>
        public static float slotWidth;
        public static float slotDepth;

        public static Transform canvas;
        public static List<FTUEPlayer> ftuePlayers;
        public static event Action OnGamblingPhaseStart;
        public static event Action OnGamblingPhaseEnd;
        public static event Action OnReflexionPhaseStart;
        public static event Action OnReflexionPhaseEnd;
        public static event Action ActivateCardGamblingMode;
        public static event Action DisableStandGamblingMode;
        public static event Action ActivateStandGamblingMode;
        public static event Action<ActionCardType, Transform> ActivateSpecificCardGamblingMode;
        public static Action StartNextDialogPart;

        private FTUERerollStand _rerollStandHandle;
        /// <summary>
        /// Indexed [line, column]. Columns below _numberOfCells belong to player one, and the
        /// remaining columns belong to player two.
        /// </summary>
        private LevelManager.Slot[,] _slots;
        /// <summary>
        /// Number of players whose validated cards have been placed this round; it goes back to 0
        /// once every player has reported.
        /// </summary>
        private int _ftuePlayerCounter;
        private int _terrainCounter;
        /// <summary>
        /// Holds the size of the last generated grid, which DestroyLevel uses to know what to
        /// remove.
        /// </summary>
        private int _numberOfLines;
        private int _numberOfCells;

        protected virtual void Awake()
        {
            canvas = _canvas;
            ftuePlayers = _ftuePlayers;

            // Static event, so OnDestroy must remove this handler or it would keep pointing at a
            // destroyed manager.
            FTUEPlayer.OnValidateCardsOnField += PutCardsOnSlots;

            slotWidth = _basicGroundPrefab.GetComponent<MeshRenderer>().bounds.size.x + _marginBetweenSlots;
            slotDepth = _basicGroundPrefab.GetComponent<MeshRenderer>().bounds.size.z + _marginBetweenSlots;
        }

        public void DeactivateSkipButton()
        {
            skipButton.SetActive(false);
        }

        public void ActivateSkipButton()
        {
            skipButton.SetActive(true);
        }

        public void SpawnReadyButton()
        {
            Instantiate(_readyButton, _canvas);
        }

        public void StartFonduIn()
        {
            FonduNoir.Instance.StartIn();
        }

        public void StartFonduOut()
        {
            FonduNoir.Instance.StartOut();
        }

        /// <summary>
        /// Handles one player's validation: each card moves to the slot named by its
        /// cardInfo.gridPosition (x is the line, y the column), so that position must lie inside
        /// the current grid.
        /// </summary>
        private void PutCardsOnSlots(List<Card> pCards)
        {
            Vector2 gridPosition = new Vector2();

            for (int i = 0; i < pCards.Count; i++)
            {
                Card card = pCards[i];

                gridPosition = card.cardInfo.gridPosition;
                _slots[(int)gridPosition.x, (int)gridPosition.y].cardOnSlot = card;
                card.StartMoveTweenFTUE(_slots[(int)gridPosition.x, (int)gridPosition.y].CardSlotPosition);
            }

            _ftuePlayerCounter++;

            // With two players, the first call only places that player's cards, and the second
            // call starts Fight.
            if (_ftuePlayerCounter >= _ftuePlayers.Count)
            {
                _ftuePlayerCounter = 0;
                SetModeActionPhase();
            }
       }

        /// <summary>
        /// Destroys the card objects left on slots by the previous fight, so a new gambling round
        /// starts with empty slots.
        /// </summary>
        private void ResetSolts()
        {
            foreach (LevelManager.Slot slot in _slots)
            {
                if (slot.cardOnSlot != null)
                {
                    Destroy(slot.cardOnSlot.gameObject);
                    slot.cardOnSlot = null;
                }
            }
        }

        public void GenerateLevel()
        {
            // Runs while the counts still describe the previous grid; on the first call both
            // counts are 0, so nothing is destroyed.
            DestroyLevel();

            _numberOfLines = (int)_terrainDispositions[_terrainCounter].x;
            _numberOfCells = (int)_terrainDispositions[_terrainCounter].y;
            _terrainCounter++;

            // Example: a layout of (3, 2) gives a 3 by 4 grid with slots at x = i*slotWidth and z
            // = j*slotDepth, where columns 0 and 1 belong to player one and columns 2 and 3 to
            // player two.
            _slots = new LevelManager.Slot[_numberOfLines, _numberOfCells * 2];

            var side1 = new List<LevelManager.Slot>();
            var side2 = new List<LevelManager.Slot>();

            for (int i = 0; i < _numberOfLines; i++)
            {
                for (int j = 0; j < _numberOfCells * 2; j++)
                {
                    GameObject slotInstance = Instantiate(_basicGroundPrefab, _groundParent);
                    LevelManager.Slot slot = slotInstance.GetComponent<LevelManager.Slot>();

                    slotInstance.transform.position = new Vector3(i * slotWidth, 0f, j * slotDepth);
                    slot.SetGridPosition(new Vector2(i, j));

                    _slots[i, j] = slot;

                    // Reading .material gives this renderer its own material instance, so the tint
                    // changes only this slot.
                    Color color = slotInstance.GetComponent<MeshRenderer>().material.color;

                    if (j < _numberOfCells)
                    {
                        color *= _playersSideColor[0];

                        // Sides are numbered 1 and 2 here, while _ftuePlayers indexes the same
                        // players as 0 and 1.
                        slot.SetPlayerSide(1);

                        side1.Add(slot);
                    }
                    else
                    {
                        color *= _playersSideColor[1];

                        slot.SetPlayerSide(2);

                        side2.Add(slot);
                    }

                    slotInstance.GetComponent<MeshRenderer>().material.color = color;
                }
            }

            _ftuePlayers[0].slots = side1;
            _ftuePlayers[1].slots = side2;

            PlaceCamera();
        }

        public void DestroyLevel()
        {
            for (int i = _numberOfLines - 1; i >= 0; i--)
            {
                for (int j = _numberOfCells * 2 - 1; j >= 0; j--)
                {
                    Destroy(_slots[i,j].gameObject);
                }
            }
        }

        public void PlaceCamera()
        {
            // Example with 3 lines, 2 cells and a spacing of 2.5: x = 2 * 2.5 / 2 = 2.5, y = 10
            // and z = 2 * 2.5 / 2 = 2.5.
            Vector3 cameraPosition = new Vector3((_numberOfLines - 1) * slotWidth / 2, 10, (_numberOfCells * slotDepth) / 2);

            Camera.main.transform.position = Utils.Ease.ShakeInstance.Instance.basePosition = cameraPosition;
            // Grows with both sides' depth: 2 cells and a slotDepth of 2.5 give 4 * 2.5 + 8 = 18.
            Camera.main.orthographicSize = (_numberOfCells * 2) * slotDepth + 8;
        }

        public void SetReflexionPhase()
        {
            OnGamblingPhaseEnd?.Invoke();
            OnReflexionPhaseStart?.Invoke();
        }

        private void SetModeActionPhase() => StartCoroutine(Fight());
       
        /// <summary>
        /// Clears the previous cards, announces the gambling phase and spawns a fresh reroll stand
        /// whose handle later Call methods use.
        /// </summary>
        public void SetModeGambling()
        {
            ResetSolts();
            OnGamblingPhaseStart?.Invoke();
            _rerollStandHandle = Instantiate(_rerollStand).GetComponent<FTUERerollStand>();
            _rerollStandHandle.canvas = _canvas;
        }

        /// <summary>
        /// Same as SetModeGambling, but raises ActivateCardGamblingMode instead of
        /// OnGamblingPhaseStart.
        /// </summary>
        public void SetFullModeGambling()
        {
            ResetSolts();
            CallActivateCardReroll();
            _rerollStandHandle = Instantiate(_rerollStand).GetComponent<FTUERerollStand>();
            _rerollStandHandle.canvas = _canvas;
        }

        public void CallActivateCardReroll()
        {
            ActivateCardGamblingMode?.Invoke();
        }

        /// <summary>
        /// Needs a stand spawned by SetModeGambling or SetFullModeGambling first.
        /// </summary>
        public void CallActivateStandReroll()
        {
            _rerollStandHandle.FTUEActivateCollider();
        }

        public void CallDisableStandReroll()
        {
            _rerollStandHandle.FTUEDisableCollider();
        }

        public void CallActivateDefenseGambling()
        {
            ActivateSpecificCardGamblingMode?.Invoke(ActionCardType.Defense, _canvas);
        }

        private IEnumerator Fight()
        {
            // Realtime waits ignore Time.timeScale.
            yield return new WaitForSecondsRealtime(Card.MoveTweenDuration + _fightDelay);

            for (int i = 0; i < _slots.GetLength(0); i++)
            {
                // Each cell of player one's side meets the cell at the same place on player two's side.
                for (int j = 0; j < _numberOfCells; j++)
                    yield return StartCoroutine(LevelManager.CardInteraction.ResolveFightFTUE(_slots[i, j], _slots[i, j + _numberOfCells], _animationDuration));
            }

            // Each ResolveFightFTUE coroutine is awaited in turn, so this point is reached only
            // after every pair has been resolved.
            yield return new WaitForSecondsRealtime(_postFightDelay);

            StartNextDialogPart?.Invoke();
        }

        public void GoToNextScene()
        {
           SceneManager.LoadScene(_nextSceneName);
        }

        public void EndFTUE()
        {
            FonduNoir.Instance.StartIn();

            // The scene load is deferred half a second, giving the fade started above time to
            // play.
            DOVirtual.DelayedCall(.5f, () => { SceneManager.LoadScene(_mainMenuSceneName); } );       
        }

        public void SaveTutoPassed()
        {
            SaveManager.Instance.saveData.passedTuto = true;
        }
        
        /// <summary>
        /// The static events outlive this object, so their handlers are dropped here and the next
        /// scene's manager does not inherit them.
        /// </summary>
        public virtual void OnDestroy()
        {
            FTUEPlayer.OnValidateCardsOnField -= PutCardsOnSlots;
            OnReflexionPhaseStart = null;
            OnReflexionPhaseEnd = null;
            OnGamblingPhaseStart = null;
            OnGamblingPhaseEnd = null;
        }
    }
}
