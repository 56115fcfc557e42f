/*
 * Runs a two-player networked match as a repeating cycle of gambling, reflexion and action phases
 * until a round limit is reached. Each change of phase is a handshake. A player's ready signal
 * reaches the server through PlayerReadyServerRpc. Once both flags in _isPlayerReady are set, the
 * server has every client run the delegate held in _nextPhase, and that step then queues the one
 * after it. Timed phases count down in the base state machine's current action and send their own
 * ready signal at zero, while the action phase sends it when its Fight coroutine finishes. The
 * manager also builds the slot grid, places the camera for each side and raises static events.
 */
using Unity.Netcode;
using UnityEngine;
using DG.Tweening;
using Com.BriroRex.Titan.Utils.Ease;
using Com.BriroRex.Titan.PlayerScripts;
using System.Collections;
using System.Collections.Generic;
using System;
using Com.BriroRex.Titan.UI;
using Com.BriroRex.Titan.UI.Screens.EndScreen;

namespace Com.BriroRex.Titan.LevelManager
{
    public class NetLevelManager : NetStateMachine
    {
        /// <summary>
        /// Seconds StartGame waits, through a DOTween delayed call, before sending this peer's
        /// first ready signal.
        /// </summary>
        [SerializeField] private float _startDelay = 0.5f;
        /// <summary>
        /// Compared with _roundCounter, which SetModeGambling increments. With 6, the action phase
        /// of the sixth round queues EndGame instead of EndActionPhase.
        /// </summary>
        [SerializeField] private int _maxRoundNumber = 6;

        [Header("Phase Parameters")]
        [SerializeField][Tooltip("The duration of the reflexion phase in seconds")] private float _reflexionPhaseDuration = 30f;
        [SerializeField][Tooltip("The duration of the interaction between each cards in seconds")] private float _cardAnimationsDuration = 2f;
        [SerializeField][Tooltip("The duration of the gambling phase in seconds")] private float _gamblingPhaseDuration = 20f;

        [Header("Grid Parameters")]
        [SerializeField] private Vector2 _screenMinMaxSize = new Vector2(720, 1440);
        /// <summary>
        /// Extra orthographic size added in PlaceCamera: y applies at the narrowest width and x at
        /// the widest.
        /// </summary>
        [SerializeField] private Vector2 _screenMinMaxDezoom = new Vector2(4f, 8f);
        /// <summary>
        /// Added to the camera's x after the client-side rotation, so it shifts the view the same
        /// way on both peers.
        /// </summary>
        [SerializeField] private float _terrainOffsetX = -1;
        [SerializeField][Tooltip("The number of lines in each player side")] private int _numberOfLines = 3;
        /// <summary>
        /// Each side has this many columns, so the grid holds twice this many columns.
        /// </summary>
        [SerializeField][Tooltip("The number of cells per line in each player side")] private int _numberOfCells = 1;
        [SerializeField] private float _marginBetweenSlots = 0.5f;
        /// <summary>
        /// Index 0 tints player 1's columns and index 1 tints player 2's; the tint multiplies the
        /// prefab material's color.
        /// </summary>
        [SerializeField][Tooltip("The color tint of each player side")] private Color[] _playersSideColor = new Color[2];

        /// <summary>
        /// One flag per player ID. OnPlayerReady clears both once all are set, so every transition
        /// needs a fresh signal from each player.
        /// </summary>
        bool[] _isPlayerReady = new bool[2];

        [SerializeField][Tooltip("The gameobject that will be the parent of the ground")] private Transform _groundParent;
        [SerializeField][Tooltip("The prefab of the ground")] private GameObject _basicGroundPrefab;
        [SerializeField][Tooltip("The prefab of the ground shaded")] private GameObject _shadedGroundPrefab;
        [SerializeField] private GameObject _rerollStand;
        [SerializeField] Transform _canvas;

        /// <summary>
        /// Computed in Awake as the ground prefab's renderer size plus _marginBetweenSlots, and
        /// used as the slot spacing along x and z.
        /// </summary>
        public static float slotWidth;
        public static float slotDepth;         //profondeur du slot sera la meme que slotWidth mais en tant que constante pour la calibratiion de la camera
        public static float terrainWidth;
        public static Transform canvas;

        /// <summary>
        /// Indexed [line, column]: columns below _numberOfCells belong to player 1 and the rest to
        /// player 2. It is null until GenerateLevel runs, and both ResetSolts and PutCardsOnSlots
        /// depend on it.
        /// </summary>
        Slot[,] _slots;

        /// <summary>
        /// Seconds left in the current timed phase; the HUD gauge shows it as a fraction of that
        /// phase's duration.
        /// </summary>
        private float _timer;

        private int _roundCounter;
        private bool _isFightCoroutineEnded;
        /// <summary>
        /// Step run on each client by RequestNextPhaseClientRpc. Every step replaces it with its
        /// successor, so the phase order lives entirely in these assignments.
        /// </summary>
        private Action _nextPhase;


        public static event Action InitHand;

        public static event Action<bool> RotateSlots;

        public static event Action<List<Slot>, List<Slot>> SetupSlots;

        public static event Action OnReflexionPhaseStart,
                                 OnReflexionPhaseEnd,
                                 OnActionPhaseEnd,
                                 OnActionPhaseStart,
                                 OnGamblingPhaseStart,
                                 OnGamblingPhaseEnd,
                                 OnGameEnd,
                                 OnPhaseEnd;


  /// <summary>
  /// Reset to 1 in Awake, in OnNetworkSpawn and at the start of each action phase.
  /// </summary>
  public static float CustomTimescale { get; private set; }

    /// <summary>
    /// Fixed timestep scaled by CustomTimescale; at the default scale of 1 it equals
    /// Time.fixedDeltaTime.
    /// </summary>
    public static float CustomDeltaTime { get { return Time.fixedDeltaTime * CustomTimescale; } }

        [ServerRpc(RequireOwnership = false)]
        private void RemoveWaitingTextServerRpc()
        {
            MatchLoadingAnimation.Instance.StartOut();
        }

        //When the GameObject is activated this function is executed automatically
        protected override void Awake()
        {
            // Exposes the serialized canvas through the static field until OnDestroy clears it.
            canvas = _canvas;
            Debug.Log("NetLevelManager Awake");
            // Player spawns are routed into the same ready handler as explicit ready signals.
            Player.OnSpawn += OnPlayerReady;
            ReadyButton.OnReadyButtonPressed += ForceEndTimedPhase;
            EndScreen.OnQuitMatch += OnGameQuit;

            base.Awake(); // Call the super function to make the state machine work

            CustomTimescale = 1f;

            // Compute the width and depth of the slot from the size of the ground prefab

            slotWidth = _basicGroundPrefab.GetComponent<MeshRenderer>().bounds.size.x + _marginBetweenSlots;
            slotDepth = _basicGroundPrefab.GetComponent<MeshRenderer>().bounds.size.z + _marginBetweenSlots;

        }

        void Start()
        {
            // Nothing runs per frame until the ready handshake executes StartGame.
            SetModeVoid();
        }

    private void OnGameQuit()
    {
        // Destroying the object runs OnDestroy, which unsubscribes the handlers and clears the
        // static events.
        Destroy(this.gameObject);
    }
        public override void OnNetworkSpawn()
        {
            Debug.Log("NetLevelManager OnNetworkSpawn");
            // First link of the chain: when both players are ready, every client runs StartGame.
            _nextPhase = new Action(StartGame);
            // Clears match state so that a newly spawned network object starts from round zero
            // with no grid.
            _slots = null;
            _roundCounter = 0;
            CustomTimescale = 1f;
            _timer = 0;

            base.OnNetworkSpawn();
            if (IsServer)
            {
                Player.OnPlayerReady += OnPlayerReady; // Subscribing to the event funnel of the player for OnReadyState to funnel it into the OnPlayerReady function
            }
            else
            {
                // Reached only on clients, since the server takes the branch above.
                RemoveWaitingTextServerRpc();
                MatchLoadingAnimation.Instance.StartOut();
            }

            // Subscribed on every peer, so each one places validated cards into its own _slots.
            Player.OnValidateCardsOnField += PutCardsOnSlots;

        }

        public void StartGame()
        {
            // The grid is built first so _slots exists before any later step touches it.
            GenerateLevel();

            // The true argument makes the delay ignore Time.timeScale.
            DOVirtual.DelayedCall(_startDelay, DoNext, true);
            FonduNoir.Instance.StartOut();

            AudioManager.instance.FadeOutMusic(AudioManager.instance.musicList.Menu, 0.5f);
            AudioManager.instance.FadeInMusic(AudioManager.instance.musicList.ResolutionPhase, 0.5f, 1f, true);
        }

    // is called after the start delay so that the event from player gets subscribed to player before being called
    // Notify that the client/host is ready to go into the reflexion phase
    private void DoNext()
    {
        // Queuing EndActionPhase makes the first ready round lead into gambling, which is the same
        // path later rounds take after a fight.
        _nextPhase = new Action(EndActionPhase);
        PlayerReadyServerRpc(Player.PlayerNetID);
    }

    private void PutCardsOnSlots(List<Card> pCards)
    {
        Vector2 gridPosition = new Vector2();
        for(int i = 0; i < pCards.Count; i++)
        {
            Card card = pCards[i];
            gridPosition = card.cardInfo.gridPosition; 
            // The card's stored grid position selects the slot, so it has to fall inside the grid
            // GenerateLevel built.
            _slots[(int)gridPosition.x, (int)gridPosition.y].cardOnSlot = card;
            card.PlaceTo(_slots[(int)gridPosition.x, (int)gridPosition.y].CardSlotPosition, true);
        }
    }

    private void ResetSolts()
    {
        // Visits every slot on both sides, destroying each card object and clearing the reference
        // so the phase starts with empty slots.
        foreach (Slot item in _slots)
        {
            if (item.cardOnSlot != null)
            {
                Destroy(item.cardOnSlot.gameObject);
                item.cardOnSlot = null;
            }
        }
    }

    private void OnPlayerReady(int pPlayerID)
    {
        // IDs outside the flag array are logged and dropped rather than indexing out of range.
        if (pPlayerID < 0 || pPlayerID >= _isPlayerReady.Length)
        {
            Debug.LogWarning("Ignoring ready state for unknown player " + pPlayerID);
            return;
        }

        Debug.Log("Player "+pPlayerID+" is ready");

        _isPlayerReady[pPlayerID] = true;
         // Returns while any flag is unset; for example, with player 0 ready and player 1 not,
         // nothing happens.
         for(int i = 0; i<_isPlayerReady.Length; i++)
        {
            if (!_isPlayerReady[i])
                return;
        }
        // Flags are cleared before the request, so signals for the next phase begin a new round.
        for (int i = 0; i < _isPlayerReady.Length; i++)
        {
            _isPlayerReady[i] = false;
        }
        // Goes through the server so the step is broadcast to every client by
        // RequestNextPhaseClientRpc.
        RequestNextPhaseServerRpc();

    }
        // Send a Server Rpc to tell the server that the client is ready to go into the reflexion phase
        // Server tell the clients to go into the reflexion phase when all clients are ready
        [ServerRpc(RequireOwnership = false)]
        private void PlayerReadyServerRpc(int pPlayerID)
        {
            OnPlayerReady(pPlayerID);
        }

        [ServerRpc(RequireOwnership = false)]
        private void RequestNextPhaseServerRpc()
        {
            RequestNextPhaseClientRpc();
        }

        [ClientRpc]
        private void RequestNextPhaseClientRpc()
        {
            // Runs the queued step locally; that step assigns the next value of _nextPhase itself.
            _nextPhase();
        }

        private void SetModeGambling()
        {
            // Rounds are counted here, so the first gambling phase sets the counter to 1.
            _roundCounter++;
            // Sound effects stay muted from gambling until SetModeActionPhase unmutes them.
            AudioManager.instance.SetMutedEffect(true);
            ResetSolts();
            _timer = _gamblingPhaseDuration;
            _doAction = DoGamblingPhase;

            OnGamblingPhaseStart?.Invoke();

            Instantiate(_rerollStand);
            _nextPhase = new Action(EndGamblingPhase);

            
        }

        private void DoGamblingPhase()
        {
            // For example, with a 20 s duration and 5 s elapsed, the timer is 15 and the gauge is
            // 0.75.
            _timer -= Time.deltaTime;
            RoundHUD.Instance.SetJauge(_timer / _gamblingPhaseDuration);

            if (_timer <= 0)
            {
                _timer = 0;
                // Swapping to the void action before signalling keeps later frames from sending
                // the ready RPC again.
                _doAction = DoActionVoid;
                PlayerReadyServerRpc(Player.PlayerNetID);

                OnPhaseEnd?.Invoke();
                
            }
        }
        private void EndGamblingPhase()
        {
            _nextPhase = new Action(SetModeReflexion);
            OnGamblingPhaseEnd?.Invoke();
        }

        private void SetModeReflexion()
        {
            ResetSolts();
            _timer = _reflexionPhaseDuration;
            // Same countdown as gambling; for example, after 12 s of a 30 s phase the gauge reads
            // 0.6.
            _doAction = DoReflexionPhase;

            OnReflexionPhaseStart?.Invoke();

            _nextPhase = new Action(EndReflexionPhase);
        }

        private void DoReflexionPhase()
        {
            _timer -= Time.deltaTime;
            RoundHUD.Instance.SetJauge(_timer / _reflexionPhaseDuration);

            if (_timer <= 0)
            {
                _timer = 0;
                // As in gambling, the action is swapped out so the signal is sent once.
                _doAction = DoActionVoid;
                PlayerReadyServerRpc(Player.PlayerNetID);
                
                OnPhaseEnd?.Invoke();
            }
        }

        private void EndReflexionPhase()
        {
            OnReflexionPhaseEnd?.Invoke();
            _nextPhase = new Action(SetModeActionPhase);
        }

        private void SetModeActionPhase()
        {
            AudioManager.instance.SetMutedEffect(false);
            _timer = _cardAnimationsDuration;
            CustomTimescale = 1f;

            OnActionPhaseStart?.Invoke();

            // Fight sends the ready signal itself when it finishes, so this phase has no countdown
            // of its own.
            StartCoroutine(Fight());

            // With _maxRoundNumber at 6, rounds 1 to 5 continue to EndActionPhase and round 6 goes
            // to EndGame.
            if (_roundCounter >= _maxRoundNumber)
            {
                Debug.Log("next phase is End Game");
                _nextPhase = new Action(EndGame);
            }
            else
            {
                Debug.Log("next phase is End Action Phase");
                _nextPhase = new Action(EndActionPhase);
            }
            
        }

        private IEnumerator Fight()
        {
            // Realtime waits keep the pacing independent of Time.timeScale; the first wait lets
            // cards finish moving onto their slots.
            yield return new WaitForSecondsRealtime(Card.MoveTweenDuration);
            yield return new WaitForSecondsRealtime(2f);
            // Fights resolve one after another, each followed by a one-second pause. With the
            // defaults the order is [0,0] against [0,1], then [1,0] against [1,1], then [2,0]
            // against [2,1].
            for (int i = 0; i < _slots.GetLength(0); i++)
            {
                // Each cell of player one's side meets the cell at the same place on player two's side.
                for (int j = 0; j < _numberOfCells; j++)
                {
                    yield return StartCoroutine(CardInteraction.ResolveFight(_slots[i, j], _slots[i, j + _numberOfCells], _cardAnimationsDuration));
                    yield return new WaitForSecondsRealtime(1f); 
                }
            }

            // On the last round, scores are stored from this peer's point of view. player1Score is
            // its own money (Players[0] on the server, Players[1] on a client), and player2Score
            // is the other player's.
            if (_roundCounter >= _maxRoundNumber)
            {
                // Set player scores
                EndScreen.player1Score = IsServer ? Player.Players[0].Money : Player.Players[1].Money;
                EndScreen.player2Score = IsServer ? Player.Players[1].Money : Player.Players[0].Money;
            }

            _doAction = DoActionVoid;
            // Signalling after the fight lets the queued EndActionPhase or EndGame run once both
            // players have finished.
            PlayerReadyServerRpc(Player.PlayerNetID);
            Debug.Log("End Fight");
        }

        private void EndActionPhase()
        {
            OnActionPhaseEnd?.Invoke();
            _nextPhase = new Action(SetModeGambling);
        }

        private void EndGame()
        {
            OnGameEnd?.Invoke();
        }

        //Ready button
        public void ForceEndTimedPhase()
        {
            // A running countdown sees zero on its next tick and ends the phase as if time ran
            // out. Outside a timed phase, the next SetMode call overwrites the value.
            _timer = 0;
        }

        public void GenerateLevel()
        {
            // With the defaults of 3 lines and 1 cell, this gives a 3 by 2 grid of six slots.
            _slots = new Slot[_numberOfLines, _numberOfCells * 2];
            List<Slot> localSlots =new();
            List<Slot> opponentSlots = new();

            for (int i = 0; i < _numberOfLines; i++)
            {
                for (int j = 0; j < _numberOfCells * 2; j++)
                {
                    GameObject slotGO = Instantiate(_basicGroundPrefab, _groundParent);
                    Slot slot = slotGO.GetComponent<Slot>();
                    // Sets the world position, with lines spaced along x and columns along z.
                    slotGO.transform.position = new Vector3(i * slotWidth, 0, j * slotDepth);
                    slot.SetGridPosition(new Vector2(i, j)); //Position en tableau, on va de droite a gauche et de bas en haut
                    _slots[i, j] = slot;

                    var color = slotGO.GetComponent<MeshRenderer>().material.color;

                    if (j < _numberOfCells)         //Si c'est dans le terrain du joeur 1
					{
                        color = color * _playersSideColor[0];   //Couleur multiplicative
						slot.SetPlayerSide(1);

                        // The server's own slots are player 1's and a client's are player 2's; the
                        // opponent's slots lose their BoxCollider.
                        if (IsServer) { localSlots.Add(slot); }
                        else { opponentSlots.Add(slot); Destroy(slotGO.GetComponent<BoxCollider>()); }
					}
					else						//Si c'est dans le terrain du joueur 2
					{
                        color = color * _playersSideColor[1];
                        slot.SetPlayerSide(2);

                        if (!IsServer) { localSlots.Add(slot); }
                        else { opponentSlots.Add(slot); Destroy(slotGO.GetComponent<BoxCollider>()); }
					}


                    // Writing through material gives each slot its own material instance, so the
                    // tints do not affect the prefab.
                    slotGO.GetComponent<MeshRenderer>().material.color = color;
                } 
            }

            // Listeners receive this peer's own slots first, then the opponent's.
            SetupSlots?.Invoke(localSlots, opponentSlots);
            PlaceCamera();

        }

        public void PlaceCamera()
        {
            // With the defaults, z is slotDepth/2, midway between the column at z 0 and the one at
            // slotDepth, so the client's rotation swaps the two sides in place.
            Vector3 position = new Vector3((_numberOfLines - 1) * slotWidth / 2, 10, (_numberOfCells * slotDepth) / 2); //centrée par rapport aux 3 colonnes du terrains
            if (!IsServer)   //Pour le j2, on veut que le camp row 0 soit row 2 pour que les soldats avancent de gauche a droite
			{
                _groundParent.RotateAround(position, Vector3.up, 180);   //Pour le j2 on fait une rotation de 180° autour du milieu du terrain
            }

            position.x = position.x + _terrainOffsetX;

            Camera.main.transform.position = ShakeInstance.Instance.basePosition = position;
            // For example, at a width of 1080 InverseLerp gives 0.5, the lerp gives 6, and the
            // size is 2 * slotDepth + 6. At 720 or less the added term is 8, and at 1440 or more
            // it is 4.
            Camera.main.orthographicSize = _numberOfCells * 2 * slotDepth + Mathf.Lerp(_screenMinMaxDezoom.x, _screenMinMaxDezoom.y, 1- Mathf.InverseLerp(_screenMinMaxSize.x, _screenMinMaxSize.y, Screen.width));

            
            // Receives true on the server and false on clients, matching whether the ground was
            // rotated.
            RotateSlots?.Invoke(IsServer);

            InitHand?.Invoke();

        }

        private void SpawnCards(ActionCardInfo[] pPlayedCardsInfo)
        {
        }

        public override void OnDestroy()
        {
            base.OnDestroy();
            Debug.Log("NetLevelManager OnDestroy");

            // Unsubscribed whatever IsServer reads now: a session shut down first reads false.
            Player.OnPlayerReady -= OnPlayerReady;

            Player.OnValidateCardsOnField -= PutCardsOnSlots;
            Player.OnSpawn -= OnPlayerReady;
            ReadyButton.OnReadyButtonPressed -= ForceEndTimedPhase;
            EndScreen.OnQuitMatch -= OnGameQuit;

            // Static events are nulled so that handlers added during this match do not carry over
            // to a later manager.
            InitHand = null;
            RotateSlots = null;
            SetupSlots = null;
            OnReflexionPhaseStart = null;
            OnReflexionPhaseEnd = null;
            OnActionPhaseEnd = null;
            OnActionPhaseStart = null;
            OnGamblingPhaseStart = null;
            OnGamblingPhaseEnd = null;
            OnPhaseEnd = null;
            // Stops a running Fight so it cannot send a ready signal after destruction.
            StopAllCoroutines();

            canvas = null;
        }


    }
}
