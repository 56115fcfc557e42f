/*
 * Drives one player's side of a two-player networked card game: dealing a hand, rolling stand
 * bonuses onto slots, letting the owner drag cards onto slots, and mirroring that state to the
 * other machine. Level-manager phase events call Prepare* methods that set up each phase, and
 * SetMode* methods that pick which Do* handler the inherited _doAction delegate holds. The owner
 * copy does the work locally and sends results through a ServerRpc that rebroadcasts a ClientRpc.
 * Only the remote copy applies each ClientRpc, then reports readiness. The hand list and the two
 * info arrays share indexes: card i in _cardsInHand matches entry i in cardsInHandInfo and
 * cardsOnFieldInfo.
 */
using System.Collections.Generic;
using System.Linq;
using Unity.Netcode;
using UnityEngine;
using DG.Tweening;
using Com.BriroRex.Titan.LevelManager;
using Com.BriroRex.PlayerScripts;
using Com.BriroRex.Titan.UI;

namespace Com.BriroRex.Titan.PlayerScripts
{
	public class Player : NetStateMachine
	{

		//Net
		public static int PlayerNetID { get; private set; }
		/// <summary>
		/// Indexed by playerCloneID, so slot 0 always holds the host's player and slot 1 the
		/// client's player on both machines.
		/// </summary>
		public static Player[] Players { get; private set; } = new Player[2];
		public int playerCloneID;

		// Player Settings
		[Header("Player Settings")]
		[SerializeField] private int _handSize = 2;
		[SerializeField] private int _startMoneyAmount = 10;
		public int Money { get; private set; }

		// Decks

		[SerializeField] private ActionDeck _actionDeck;
		[SerializeField] private StandDeck _standDeck;

		// Card Object

		[SerializeField] private Card _cardPrefab;



		// Variable

		[HideInInspector] public ParticleSystemForceField coinForceField;

		// Player Info
		public ActionCardInfo[] cardsOnFieldInfo = new ActionCardInfo[3];
		public StandInfo[] standsInfo = new StandInfo[3];
		//Variables-Gestion
		private CoinHUD _coinHUD;
		private List<Card> _cardsInHand = new List<Card>();
		public List<Slot> slots = new List<Slot>();

		/// <summary>
		/// Sized to _handSize at spawn. Kept parallel to _cardsInHand and sent whole to the other
		/// machine when the reflexion phase is prepared.
		/// </summary>
		public ActionCardInfo[] cardsInHandInfo;


		[SerializeField] private LayerMask _cardViewLayer;
		[SerializeField] private LayerMask _fieldLayer;

		private Card _selectedCard;
		private Slot _selectedSlot;

		/// <summary>
		/// The slot hovered on the previous drag frame. Comparing it with _selectedSlot applies a
		/// slot's power-up once on entry and removes it once on exit.
		/// </summary>
		private Slot _prevSlot;

		//Gestion-Prefab

		public static System.Action<int> OnSpawn;
		public static System.Action<int> OnPlayerReady;
		public static System.Action<List<Card>> OnValidateCardsOnField;

		public static System.Action OnPlayerAttackReroll;
		public static System.Action OnPlayerDefenseReroll;
		public static System.Action OnPlayerStandsReroll;

		public static System.Action OnPlayerPickedCard;
		public static System.Action OnPlayerPlacedAllCards;


		

		//Section (En passant)

		[SerializeField] private float _delayBeforeAction = 0.5f;

		public override void OnNetworkSpawn()
		{
			base.OnNetworkSpawn();
			SetModeVoid();

			Debug.Log("Player has spawned");
			_cardsInHand.Clear();
			slots.Clear();
			_selectedCard = null;
			_selectedSlot = null;

			cardsOnFieldInfo = new ActionCardInfo[3];
			standsInfo = new StandInfo[3];

			cardsInHandInfo = new ActionCardInfo[_handSize];

			Money = _startMoneyAmount;

			// Host: owner gets 0 and the remote copy 1. Client: owner gets 1 and the remote copy
			// 0. Either way the host's player is 0 everywhere, while the static PlayerNetID just
			// records which machine this is.
			if (IsServer) 
			{
				PlayerNetID = 0;
				playerCloneID = IsOwner ? 0 : 1;
			}
			else
			{
				PlayerNetID = 1;
				playerCloneID = IsOwner ? 1 : 0;
			}

			Players[playerCloneID] = this;

			// Every copy, owned or remote, needs slots, the per-round reset and the end-of-game
			// teardown, so these subscriptions sit outside the owner check.
			NetLevelManager.SetupSlots += SetupSlots;
			NetLevelManager.OnActionPhaseEnd += PrepareGamblingPhase;
			NetLevelManager.OnGameEnd += StartDestroy;

			if (IsOwner)
			{
				_actionDeck.Init(playerCloneID);

				NetLevelManager.InitHand += InitHand;
				NetLevelManager.OnGamblingPhaseStart += SetModeGambling;
				NetLevelManager.OnGamblingPhaseEnd += PrepareReflexionPhase;
				NetLevelManager.OnReflexionPhaseStart += SetModeReflexion;
				NetLevelManager.OnReflexionPhaseEnd += StartStandsEffect;
				NetLevelManager.OnActionPhaseStart += SetModeAction;

				StandRerollHandle.OnReroll += RerollStands;
				Card.OnAddGlobalBonus += AddGlobalBonusToCards;
				Card.OnRemoveGlobalBonus += RemoveGlobalBonusToCards;

				ReadyButton.OnReadyButtonPressed += SetModeWait;

				Slot.GoldStandCoinBonus += AddMoney;


				// The host's own player raises OnSpawn locally. The client's player instead tells
				// the server it is ready over RPC.
				if (IsServer)
				{
					OnSpawn?.Invoke(PlayerNetID);
				}
				else if (IsOwner)
				{
					OnPlayerReadyServerRpc(PlayerNetID);
				}
			}


			// Each copy spawns its own coin HUD and profile, flagged by whether it is the remote
			// player's, and takes the HUD's force field for the coin particles of its cards.
			_coinHUD = HUD.Instance.SpawnCoinHUD(!IsOwner);
			HUD.Instance.SpawnProfile(!IsOwner);
			coinForceField = _coinHUD.particleSystemForceField;
			_coinHUD.SetMoney(Money);
		}

		/// <summary>
		/// Adds the amount and passes only the delta to the HUD. RemoveMoney below changes the
		/// value without touching the HUD.
		/// </summary>
		public void AddMoney(int pMoney)
		{
			Money += pMoney;
			_coinHUD.UpdateMoney(pMoney);
		}

		public void RemoveMoney(int pMoney)
		{
			Money -= pMoney;
			Debug.Log("Player " + (playerCloneID+1) + " has lost " + pMoney + " money");
		}

		/// <summary>
		/// Runs on every copy on every machine at game end. Each request reaches the server, which
		/// tells all clients to destroy that player object.
		/// </summary>
		private void StartDestroy()
		{
			RequestDestroyPlayerServerRpc();
		}

		[ServerRpc(RequireOwnership = false)]
		private void RequestDestroyPlayerServerRpc()
		{
			RequestDestroyPlayerManagerClientRpc();
		}

		[ClientRpc]
		private void RequestDestroyPlayerManagerClientRpc()
		{
			Destroy(gameObject);
		}

		/// <summary>
		/// Types alternate starting with Defense: a hand of 2 asks for Defense, Attack, and a hand
		/// of 3 for Defense, Attack, Defense. The loop takes the drawn infos in order, so Draw must
		/// return at least cardsInHandInfo.Length entries.
		/// </summary>
		private void InitHand()
		{
			List<ActionCardType> actionCardTypes = new();

			for (int i = 0; i < _handSize; i++)
			{
				actionCardTypes.Add(i % 2 == 0 ? ActionCardType.Defense : ActionCardType.Attack);
			}

			List<ActionCardInfo> infoList = _actionDeck.Draw(actionCardTypes, cardsInHandInfo);

			for (int i = 0; i < cardsInHandInfo.Length; i++)
			{
				var info = infoList[0];
				cardsInHandInfo[i] = info;
				infoList.RemoveAt(0);
				SpawnCardInHand(info, i);
			}
		}

		public void SetupSlots(List<Slot> pPlayer1Slots, List<Slot> pPlayer2Slots)
		{
			// The first list always goes to the owner and the second to the remote copy, so the
			// first list is the local player's side on each machine.
			slots = IsOwner ? pPlayer1Slots : pPlayer2Slots;
		}

		private void SpawnCardInHand(ActionCardInfo pCardInfo, int pCardIndex, bool pEnemy = false)
		{
			Card card = Instantiate(_cardPrefab, transform);
			card.Init(pCardInfo, coinForceField, this, pEnemy);
			_cardsInHand.Add(card);
		}

		/// <summary>
		/// Swaps the card at pCardIndex for a new one, keeping its position in the hand list so the
		/// index link to the info arrays holds.
		/// </summary>
		private void ChangeCardInHand(ActionCardInfo pCardInfo, int pCardIndex, bool pEnemy = false)
		{
			Card card = Instantiate(_cardPrefab, transform);
			card.Init(pCardInfo, coinForceField, this, pEnemy);
			Destroy(_cardsInHand[pCardIndex].gameObject);
			_cardsInHand[pCardIndex] = card;
		}

		/// <summary>
		/// Same type pattern as InitHand. It first clears the old hand, then repositions the new
		/// cards once all are spawned.
		/// </summary>
		private void DrawCards()
		{
			List<ActionCardType> actionCardTypes = new();
			for (int i = 0; i < _handSize; i++)
			{
				actionCardTypes.Add(i % 2 == 0 ? ActionCardType.Defense : ActionCardType.Attack);
			}

			ClearCards();
			List<ActionCardInfo> infoList = _actionDeck.Draw(actionCardTypes, cardsInHandInfo);
			for (int i = 0; i < cardsInHandInfo.Length; i++)
			{
				var info = infoList[0];
				cardsInHandInfo[i] = info;
				infoList.RemoveAt(0);
				SpawnCardInHand(info, i);
			}
			AudioManager.instance.PlaySfx(AudioManager.instance.sfxList.TakeCard);
			ResetCardsPos();
		}

		/// <summary>
		/// Rerolls one card. It charges the attack or defense price by card type, restores the
		/// card's initial power, returns its info to the deck and draws a replacement. The new info
		/// is written to the card's hand slot so the data sent later matches the view.
		/// </summary>
		public void ChangeCardStats(Card pCard)
		{
			if (pCard.cardInfo.actionCardType == ActionCardType.Attack)
			{
				Money -= GamblingManager.attackRerollPrice;
				OnPlayerAttackReroll?.Invoke();
				_coinHUD.UpdateMoneyReroll(Money);
			}
			else
			{
				Money -= GamblingManager.defenseRerollPrice;
				OnPlayerDefenseReroll?.Invoke();
				_coinHUD.UpdateMoneyReroll(Money);
			}

			pCard.cardInfo.power = pCard.initialPower;

			_actionDeck.AddCard(pCard.cardInfo);

			ActionCardInfo info = _actionDeck.Draw(pCard);
			cardsInHandInfo[_cardsInHand.IndexOf(pCard)] = info;

			pCard.ReloadStats(info);
		}

		/// <summary>
		/// Walks backwards so RemoveAt never shifts entries still to be visited. Entries already
		/// destroyed are dropped without the reset.
		/// </summary>
		private void ClearCards()
		{
			for (int i = _cardsInHand.Count - 1; i >= 0; i--)
			{
				if (_cardsInHand[i] != null)
				{
					_cardsInHand[i].ResetPower();
					Destroy(_cardsInHand[i].gameObject);
				}
				_cardsInHand.RemoveAt(i);
			}
		}

		private void RerollStands()
		{
			// Below the price nothing is charged and the stands stay as they are.
			if (Money < GamblingManager.standsRerollPrice)
			{
				return;
			}

			Money -= GamblingManager.standsRerollPrice;
			OnPlayerStandsReroll?.Invoke();
			_coinHUD.UpdateMoneyReroll(Money);

			GenerateStands();
		}

		/// <summary>
		/// Draws one stand per slot and shows it, then replaces standsInfo with an array the length
		/// of the slot list, not the initial 3.
		/// </summary>
		private void GenerateStands()
		{
			StandInfo[] standInfos = new StandInfo[slots.Count];
			List<StandInfo> standList = _standDeck.GenerateStands(slots.Count);

			for (int i = 0; i < slots.Count; i++)
			{
				slots[i].SetStandView(standInfos[i] = standList[i]);
			}
			standsInfo = standInfos;
		}

		private void HideStands()
		{
			for (int i = 0; i < slots.Count; i++)
			{
				slots[i].HideStand();
			}
		}

		/// <summary>
		/// Marks each field entry as None, which UpdateCardsOnFieldClientRpc treats as "no card
		/// here", without clearing the other fields.
		/// </summary>
		private void ResetCardsOnFieldInfo()
		{
			for (int i = 0; i < cardsOnFieldInfo.Length; i++)
			{
				cardsOnFieldInfo[i].actionCardType = ActionCardType.None;
			}
		}

		/// <summary>
		/// Passes each card its index and the hand count so it can lay itself out. !IsOwner marks
		/// the opponent's hand.
		/// </summary>
		private void ResetCardsPos()
		{
			for (int i = 0; i < _cardsInHand.Count; i++)
			{
				_cardsInHand[i].SetPosition(i, _cardsInHand.Count, !IsOwner);
			}
		}

		/// <summary>
		/// Applies the stand bonus to every card in hand, not only the one on the stand's slot.
		/// RemoveGlobalBonusToCards below undoes it through ApplyMalus.
		/// </summary>
		private void AddGlobalBonusToCards(StandInfo pStandInfo)
		{
			for (int i = 0; i < _cardsInHand.Count; i++)
			{
				_cardsInHand[i].ApplyBonus(pStandInfo);
			}
		}

		private void RemoveGlobalBonusToCards(StandInfo pStandInfo)
		{
			for (int i = 0; i < _cardsInHand.Count; i++)
			{
				_cardsInHand[i].ApplyMalus(pStandInfo);
			}
		}

		private void StartStandsEffect()
		{
			for (int i = 0; i < slots.Count; i++)
			{
				slots[i].StartStandEffect();
			}

			// Waits _delayBeforeAction seconds (0.5 by default) after starting the slot effects
			// before locking input and gathering the field.
			DOVirtual.DelayedCall(_delayBeforeAction, PrepareActionPhase);
		}

		/// <summary>
		/// Ends the reflexion phase. Input stops first, then a card still held is placed if it
		/// hovers a free own slot, or otherwise sent back to the hand.
		/// </summary>
		private void PrepareActionPhase()
		{
			SetModeWait();

			Debug.Log("Setting up Action Phase");

			if (_selectedSlot != null)
			{
				PlaceCardOnSlot();
			}
			else if (_selectedCard != null)
			{
				_selectedCard.ResetCard();
			}

			_selectedCard = null;
			_selectedSlot = null;

			// Gathered once a card still dragged over a free slot is placed, so it is sent too.
			for (int i = 0; i < slots.Count; i++)
			{
				Card card = slots[i].cardOnSlot;
				if (card != null)
				{
					// The slot's card is looked up in the hand to find the shared index, so field
					// entry i describes hand card i.
					cardsInHandInfo[_cardsInHand.IndexOf(card)] = card.cardInfo;
					cardsOnFieldInfo[_cardsInHand.IndexOf(card)] = card.cardInfo;
				}
			}

			// Only the owner sends its field. The remote copy receives it through
			// UpdateCardsOnFieldClientRpc.
			if (IsOwner)
			{
				UpdateCardsOnFieldServerRpc(cardsOnFieldInfo);
			}
		}

		private void SetModeAction()
		{
			Debug.Log("Start Action Phase");
			_doAction = DoActionPhase;
		}

		private void DoActionPhase()
		{

		}

		private void SetModeWait()
		{
			Debug.Log("Waiting For Synchronization");
			_doAction = DoWait;
		}

		private void DoWait()
		{
		}

		//DOING GAMBLING

		private void PrepareGamblingPhase()
		{
			Debug.Log("Setting Up Gambling Phase Player " + playerCloneID);
			// Runs on both copies so old stands and cards vanish on both sides. Only the owner
			// draws new ones and then reports ready.
			HideStands();
			ClearCards();

			if (!IsOwner)
			{
				return;
			}

			ResetCardsOnFieldInfo();
			DrawCards();
			GenerateStands();

			OnPlayerReadyServerRpc(PlayerNetID);
			SetModeWait();
		}

		private void SetModeGambling()
		{
			Debug.Log("Start Gambling Phase");
			_doAction = DoGamblingPhase;
		}

		/// <summary>
		/// Does nothing until a touch exists. Its position drives the ray, and a hit on the field
		/// layer shows that slot's description.
		/// </summary>
		private void DoGamblingPhase()
		{
			Vector3 screenPos = Vector3.zero;

			if (Input.touchCount == 0) return;

			screenPos = Input.touches[0].position;

			if (Input.GetMouseButtonDown(0))
			{
				Ray ray = Camera.main.ScreenPointToRay(screenPos);
				Physics.Raycast(ray, out RaycastHit hitInfo, Mathf.Infinity, _fieldLayer);

				hitInfo.collider?.GetComponent<Slot>().ShowDescription();
			}
		}

		private void PrepareReflexionPhase()
		{
			if (!IsOwner)
			{
				return;
			}

			// Waits for the camera move-out to finish before sending money, stands and hand to the
			// other machine.
			DOVirtual.DelayedCall(GameCamera.Instance._moveOutDuration, CallPrepareActionPhase);
		}

		private void CallPrepareActionPhase()
		{
			UpdateMoneyServerRpc(Money);
			UpdatePowerUpsServerRpc(standsInfo);
			UpdateHandServerRpc(cardsInHandInfo);
			SetModeWait();
		}

		private void SetModeReflexion()
		{
			Debug.Log("Start Reflexion Phase");
			_doAction = DoReflexionPhase;
		}

		/// <summary>
		/// Handles drag-and-drop. A press with nothing held tries the card layer first: a miss
		/// shows the touched slot's description, and a hit picks the card and lifts it 5 units over
		/// 0.4 seconds.
		/// </summary>
		private void DoReflexionPhase()
		{
			Vector3 screenPos = Vector3.zero;

			if (Input.touchCount == 0) return;

			screenPos = Input.touches[0].position;

			if (Input.GetMouseButtonDown(0))
			{

				Ray ray = Camera.main.ScreenPointToRay(screenPos);
				Physics.Raycast(ray, out RaycastHit hitInfo, Mathf.Infinity, _cardViewLayer);

				Ray ray2 = Camera.main.ScreenPointToRay(screenPos);
				Physics.Raycast(ray2, out RaycastHit hitInfo2, Mathf.Infinity, _fieldLayer);

				if (_selectedCard == null)
				{
					if (hitInfo.collider == null)
					{
						hitInfo2.collider?.GetComponent<Slot>().ShowDescription();
						return;
					}
					else
					{
						OnPlayerPickedCard?.Invoke();
						_selectedCard = hitInfo.collider.GetComponent<Card>();
						_selectedCard.transform.DOMoveY(_selectedCard.transform.position.y + 5, 0.4f);
					}
				}
			}


			// Each frame while a card is held, the target is picked. An empty own slot snaps the
			// card to the slot. A slot holding this same card frees it, so it can be dragged back
			// off. Anything else makes the card follow the touch.
			if (_selectedCard != null)
			{
				Vector3 targetPos = Vector3.zero;
				Ray ray = Camera.main.ScreenPointToRay(screenPos);
				if (Physics.Raycast(ray, out RaycastHit hitInfo, Mathf.Infinity, _fieldLayer))
				{
					if (slots.Contains(hitInfo.collider.GetComponent<Slot>()))
					{
						_selectedSlot = hitInfo.collider.GetComponent<Slot>();
						if (_selectedSlot.cardOnSlot == _selectedCard)
						{
							RemoveCardFromSlot();
						}
						else if (_selectedSlot.cardOnSlot == null)
						{
							targetPos = _selectedSlot.CardSlotPosition;
						}
						else
						{
							_selectedSlot = null;
							targetPos = Camera.main.ScreenToWorldPoint(screenPos);
						}
					}
					else
					{
						_selectedSlot = null;
						targetPos = Camera.main.ScreenToWorldPoint(screenPos);
					}
				}
				else
				{
					_selectedSlot = null;
					targetPos = Camera.main.ScreenToWorldPoint(screenPos);
				}

				if (_prevSlot != _selectedSlot)
				{
					if (_prevSlot != null)
					{
						_selectedCard.ResetPower(_prevSlot.standInfo);
					}

					if (_selectedSlot != null)
					{
						_selectedCard.ApplyPowerUp(_selectedSlot.standInfo);
					}
				}

				_selectedCard.DragTo(targetPos);
				
				// On release the card is placed only over one of this player's slots. Otherwise it
				// goes back to the hand, and the selection is cleared either way.
				if (Input.GetMouseButtonUp(0))
				{
					if (_selectedSlot != null && slots.Contains(_selectedSlot))
					{
						PlaceCardOnSlot();
					}
					else
					{
						_selectedCard.ResetCard();
					}
					_selectedSlot = null;
					_selectedCard = null;
				}
				_prevSlot = _selectedSlot;
			}

			
		}

		/// <summary>
		/// Undoes PlaceCardOnSlot for the held card and sets its field entry back to None, so it is
		/// not sent as played.
		/// </summary>
		private void RemoveCardFromSlot()
		{
			_selectedCard.cardInfo.gridPosition = Vector2.zero;
			_selectedCard.cardInfo.used = false;
			cardsOnFieldInfo[_cardsInHand.IndexOf(_selectedCard)] = new ActionCardInfo();
			cardsOnFieldInfo[_cardsInHand.IndexOf(_selectedCard)].actionCardType = ActionCardType.None;

			_selectedSlot.cardOnSlot = null;
		}

		/// <summary>
		/// Marks the card used at the slot's grid position in both the card and the hand info, then
		/// moves it onto the slot. When every hand card is used, OnPlayerPlacedAllCards fires.
		/// </summary>
		private void PlaceCardOnSlot()
		{
			_selectedSlot.cardOnSlot = _selectedCard;
			_selectedCard.cardInfo.used = true;
			_selectedCard.cardInfo.gridPosition = _selectedSlot.GridPosition;

			cardsInHandInfo[_cardsInHand.IndexOf(_selectedCard)] = _selectedCard.cardInfo;
			cardsInHandInfo[_cardsInHand.IndexOf(_selectedCard)].used = true;
			cardsInHandInfo[_cardsInHand.IndexOf(_selectedCard)].gridPosition = _selectedCard.cardInfo.gridPosition;

			_selectedCard.PlaceTo(_selectedSlot.CardSlotPosition);


			bool cardsUsed = true;
			foreach (Card card in _cardsInHand)
			{
				if (!card.cardInfo.used)
				{
					cardsUsed = false;
				}
			}
			if (cardsUsed)
			{
				OnPlayerPlacedAllCards?.Invoke();
			}
		}

		//RPC METHOD

		[ServerRpc]
		private void UpdateMoneyServerRpc(int pMoney)
		{
			UpdateMoneyClientRpc(pMoney);
		}

		/// <summary>
		/// The owner already holds this value, so only the remote copy takes it and refreshes its
		/// HUD.
		/// </summary>
		[ClientRpc]
		private void UpdateMoneyClientRpc(int pMoney)
		{
			if (IsOwner)
			{
				return;
			}

			Money = pMoney;
			_coinHUD.UpdateMoneyReroll(Money);
		}

		[ServerRpc]
		private void UpdateCardsOnFieldServerRpc(ActionCardInfo[] pCardOnField)
		{
			UpdateCardsOnFieldClientRpc(pCardOnField);
		}

		/// <summary>
		/// The remote copy matches each non-None field entry to the hand card with the same index
		/// field, copies the entry onto that card and gathers the matches. Listeners get the list,
		/// and the server is told this side is ready.
		/// </summary>
		[ClientRpc]
		private void UpdateCardsOnFieldClientRpc(ActionCardInfo[] pCardOnField)
		{
			if (IsOwner)
			{
				return;
			}

			cardsOnFieldInfo = pCardOnField;

			// Validating Cards
			List<Card> cards = new List<Card>();

			for (int i = 0; i < cardsOnFieldInfo.Length; i++)
			{
				if (cardsOnFieldInfo[i].actionCardType == ActionCardType.None)
				{ 
					continue;
				}
				for(int j = 0; j < _cardsInHand.Count; j++)
				{

					if (_cardsInHand[j].cardInfo.index == cardsOnFieldInfo[i].index)
					{
						_cardsInHand[j].cardInfo = cardsOnFieldInfo[i];
						cards.Add(_cardsInHand[j]);
						break;
					}
				}
				
			}
			Debug.LogWarning(cards.Count);
			OnValidateCardsOnField?.Invoke(cards);

			OnPlayerReadyServerRpc(playerCloneID);
		}

		[ServerRpc]
		private void UpdateHandServerRpc(ActionCardInfo[] pCardsInHand)
		{
			UpdateHandClientRpc(pCardsInHand);
		}

		/// <summary>
		/// Spawns the received hand as enemy cards in the order given, so indexes line up with the
		/// owner's cardsInHandInfo, then stores the array.
		/// </summary>
		[ClientRpc]
		private void UpdateHandClientRpc(ActionCardInfo[] pCardsInHand)
		{
			if (IsOwner)
			{
				return;
			}

			for (int i = 0; i < pCardsInHand.Length; i++)
			{
				SpawnCardInHand(pCardsInHand[i], i, true);
			}
			ResetCardsPos();


			cardsInHandInfo = pCardsInHand;

			OnPlayerReadyServerRpc(playerCloneID);
		}

		[ServerRpc]
		private void UpdatePowerUpsServerRpc(StandInfo[] pPowerUpsInfo)
		{
			UpdatePowerUpsClientRpc(pPowerUpsInfo);
		}

		/// <summary>
		/// Shows the owner's stands on this copy's slots by index. The array needs at least as many
		/// entries as slots.
		/// </summary>
		[ClientRpc]
		private void UpdatePowerUpsClientRpc(StandInfo[] pPowerUpsInfo)
		{
			if (IsOwner)
			{
				return;
			}

			for (int i = 0; i < slots.Count; i++)
			{
				slots[i].SetStandView(pPowerUpsInfo[i]);
			}
		}


		/// <summary>
		/// Ownership is not required because both the owner copy and the remote copy report
		/// readiness here.
		/// </summary>
		[ServerRpc(RequireOwnership = false)]
		private void OnPlayerReadyServerRpc(int pPLayerID)
		{
			OnPlayerReady?.Invoke(pPLayerID);
		}



		/// <summary>
		/// Drops every subscription made at spawn, including owner-only ones, which is harmless
		/// when absent.
		/// </summary>
		public override void OnDestroy()
		{
			base.OnDestroy();

			NetLevelManager.InitHand -= InitHand;
			NetLevelManager.OnActionPhaseEnd -= PrepareGamblingPhase;
			NetLevelManager.OnReflexionPhaseEnd -= StartStandsEffect;
			NetLevelManager.OnReflexionPhaseStart -= SetModeReflexion;
			NetLevelManager.OnActionPhaseStart -= SetModeAction;
			NetLevelManager.OnGameEnd -= StartDestroy;

			NetLevelManager.SetupSlots -= SetupSlots;

			NetLevelManager.OnGamblingPhaseStart -= SetModeGambling;
			NetLevelManager.OnGamblingPhaseEnd -= PrepareReflexionPhase;

			ReadyButton.OnReadyButtonPressed -= SetModeWait;
			Card.OnAddGlobalBonus -= AddGlobalBonusToCards;
			Card.OnRemoveGlobalBonus -= RemoveGlobalBonusToCards;

			StandRerollHandle.OnReroll -= RerollStands;

			Slot.GoldStandCoinBonus -= AddMoney;


			// Nulling removes every subscriber of these static events, including ones added by
			// other objects, so a later spawn starts with none.
			OnSpawn = null;
			OnPlayerReady = null;
			OnValidateCardsOnField = null;

			OnPlayerAttackReroll = null;
			OnPlayerDefenseReroll = null;
			OnPlayerStandsReroll = null;
		}
	}
}
