/*
 * Drives one tutorial player. It follows a scripted sequence of hands, draws matching cards from
 * an FTUEDeck, lays them out in hand, and lets cards be dragged onto this player's own slots
 * during the reflexion phase, limited by the card type the tutorial expects on each slot. Update
 * calls whatever handler m_doAction holds, so the SetMode methods switch between idle, gambling
 * (tap a slot for its description) and reflexion (select, drag, drop). Card data is kept in three
 * places that must stay aligned: each Card's cardInfo, cardsInHandInfo at the card's index in
 * m_cardsInHand, and the three-entry cardsOnFieldInfo. UpdateCardsOnField turns field entries back
 * into hand cards and raises OnValidateCardsOnField, which FTUELevelManager handles by placing
 * those cards and starting the fight.
 */
using Com.BriroRex.PlayerScripts;
using Com.BriroRex.Titan.LevelManager;
using Com.BriroRex.Titan.PlayerScripts;
using Com.BriroRex.Titan.UI;
using DG.Tweening;
using System;
using System.Collections.Generic;
using System.Linq;
using Unity.Collections;
using Unity.Netcode;
using UnityEngine;
using Random = UnityEngine.Random;

namespace Com.BriroRex.Titan.FTUE
{
    /// <summary>
    /// Wraps a list so that a list of hands can be serialized and edited in the Unity inspector,
    /// which does not serialize nested lists directly.
    /// </summary>
    [Serializable]
    public class HandWrapper
    {
        public List<ActionCardType> hand;

    }

    public class FTUEPlayer : MonoBehaviour
    {
        /// <summary>
        /// Scripted hands in play order: ChangeHand uses the entry at m_handCounter, so the first
        /// call takes index 0 and each later call takes the next entry.
        /// </summary>
        [SerializeField, Header("Player Settings")] protected List<HandWrapper> m_hands = new List<HandWrapper>();



        [SerializeField] protected int m_startMoneyAmount = 10;

        /// <summary>
        /// Up to three placed cards; an entry whose actionCardType is None counts as free for
        /// AddCardOnFieldInfo.
        /// </summary>
        public ActionCardInfo[] cardsOnFieldInfo = new ActionCardInfo[3];
        public StandInfo[] standsInfo = new StandInfo[3];

        /// <summary>
        /// Card type the tutorial expects on each slot, indexed like slots. None accepts any card,
        /// and any other value accepts only cards of that exact type.
        /// </summary>
        private ActionCardType[] _awaitedCardTypeOnSlot = new ActionCardType[3];

        /// <summary>
        /// Hand cards in layout order; index i corresponds to cardsInHandInfo[i].
        /// </summary>
        protected List<Card> m_cardsInHand = new List<Card>();

        [SerializeField] protected int m_playerID;
        [SerializeField] protected Card m_cardPrefab;
        [SerializeField] protected FTUEDeck m_ftueDeck;
        [SerializeField] protected FTUEStandDeck m_ftueStandDeck;

        [SerializeField] protected LayerMask m_cardViewLayer;
        [SerializeField] protected LayerMask m_fieldLayer;
        public static Action StartNextDialogPart;
        public static Action<List<Card>> OnValidateCardsOnField;
        public static Action OnPlayerAttackReroll;
        public static Action OnPlayerDefenseReroll;
        public static Action OnPlayerStandsReroll;

        [SerializeField] protected GameObject m_cardPreview;
        [SerializeField, Header("CoinHUD")] protected UI.CoinHUD m_coinHud;
        [SerializeField] protected ParticleSystemForceField m_coinForceField;

        [HideInInspector]
        public List<Slot> slots = new List<Slot>();
        /// <summary>
        /// Resized by ChangeHand and filled by InitHand, DrawCards and ChangeCardStats at the same
        /// index as the matching card in m_cardsInHand.
        /// </summary>
        public ActionCardInfo[] cardsInHandInfo;
        public int Money { get; private set; }

        protected Card m_selectedCard;
        protected Slot m_selectedSlot;
        protected Slot m_prevSlot;
        protected bool m_isOwner;

        protected int m_handCounter;

        /// <summary>
        /// Per-frame handler chosen by the SetMode methods and called from Update.
        /// </summary>
        protected System.Action m_doAction;
        protected List<ActionCardType> m_hand;

        protected virtual void Start()
        {
            // Player 0 is the face-up local player; any other ID spawns its cards with pEnemy set.
            m_isOwner = m_playerID == 0;
            Money = m_startMoneyAmount;
            m_coinHud.SetMoney(Money);
            // Sizes cardsInHandInfo for the first hand before any draw uses it.
            ChangeHand();
            m_ftueDeck.Init(m_playerID);
            ResetAwaitedCardOnSlot();
            // Start runs before the first Update, so m_doAction is already set when Update calls
            // it.
            SetModeVoid();
        }

        protected virtual void Update()
        {
            m_doAction();
        }

        /// <summary>
        /// For each slot index i, every hand card whose type equals that slot's expected type gets
        /// its own preview aimed at slots[i]. For example, two attack cards and one slot expecting
        /// Attack give two previews for that slot.
        /// </summary>
        public void SpawnPreview()
        {
            for (int i = 0; i < _awaitedCardTypeOnSlot.Length; i++)
            {
                for (int j = 0; j < m_cardsInHand.Count; j++)
                {
                    if (_awaitedCardTypeOnSlot[i] == m_cardsInHand[j].cardInfo.actionCardType)
                    {
                        CardPreview cardPreview = Instantiate(m_cardPreview).GetComponent<CardPreview>();

                        cardPreview.card = m_cardsInHand[j];
                        cardPreview.slot = slots[i];
                    }
                }
            }
        }

        protected void ResetAwaitedCardOnSlot()
        {
            for (int i = 0; i < _awaitedCardTypeOnSlot.Length; i++)
            {
                _awaitedCardTypeOnSlot[i] = ActionCardType.None;
            }
        }

        public void SetAwatedAttackOnSlot(int pIndex)
        {
            _awaitedCardTypeOnSlot[pIndex] = ActionCardType.Attack;
        }

        public void SetAwatedDefenseOnSlot(int pIndex)
        {
            _awaitedCardTypeOnSlot[pIndex] = ActionCardType.Defense;
        }

        public void SetAwatedNothingOnSlot(int pIndex)
        {
            _awaitedCardTypeOnSlot[pIndex] = ActionCardType.Nothing;
        }

        /// <summary>
        /// The HUD receives the change rather than the total: AddMoney(5) passes 5, and
        /// RemoveMoney(5) passes -5.
        /// </summary>
        public void AddMoney(int pMoney)
        {
            Money += pMoney;
            m_coinHud.UpdateMoney(pMoney);
        }

        public void RemoveMoney(int pMoney)
        {
            Money -= pMoney;
            m_coinHud.UpdateMoney(-pMoney);
        }

        /// <summary>
        /// Switches to the next scripted hand and resizes cardsInHandInfo to that hand's size,
        /// keeping the earlier entries at the front. Example: 3 existing entries and a new hand of
        /// 5 give 3 copied entries followed by 2 default ones.
        /// </summary>
        public void ChangeHand()
        {
            m_hand = m_hands[m_handCounter].hand;

            if (m_handCounter != 0)
            {
                ActionCardInfo[] tempCardInfo = cardsInHandInfo;

                cardsInHandInfo = new ActionCardInfo[m_hand.Count];

                for (int i = 0; i < tempCardInfo.Length; i++)
                {
                    cardsInHandInfo[i] = tempCardInfo[i];
                }
            }
            else 
            {
                cardsInHandInfo = new ActionCardInfo[m_hand.Count];
            }

            m_handCounter++;
        }

        public void InitHand()
        {
            // The drawn list is consumed from the front, one entry per card type in the current
            // hand, and each entry is written at the same index as its spawned card.
            List<ActionCardInfo> cardsInfo = m_ftueDeck.Draw(m_hand, cardsInHandInfo);

            for (int i = 0; i < m_hand.Count; i++)
            {
                ActionCardInfo cardInfo = cardsInfo[0];
                
                cardsInHandInfo[i] = cardInfo;

                cardsInfo.RemoveAt(0);

                SpawnCardInHand(cardInfo, i, !m_isOwner);
            }

            // Runs after every card has spawned, so each card is positioned using the final hand
            // count.
            ResetCardsPos();
        }

        protected void SpawnCardInHand(ActionCardInfo pCardInfo, int pCardIndex, bool pEnemy = false)
        {
            Card card = Instantiate(m_cardPrefab, transform);

            card.Init(pCardInfo, m_coinForceField, this, pEnemy);

            m_cardsInHand.Add(card);
        }

        protected void ChangeCardInHand(ActionCardInfo pCardInfo, int pCardIndex, bool pEnemy = false)
        { 

        }

        /// <summary>
        /// Replaces the whole hand. It destroys the current cards, then draws one card per
        /// cardsInHandInfo entry; after ChangeHand, that count equals the current hand's size.
        /// </summary>
        public void DrawCards()
        {
            ClearCards();

            List<ActionCardInfo> cardsInfo = m_ftueDeck.Draw(m_hand, cardsInHandInfo);

            for (int i = 0; i < cardsInHandInfo.Length; i++)
            {
                ActionCardInfo cardInfo = cardsInfo[0];

                cardsInHandInfo[i] = cardInfo;

                cardsInfo.RemoveAt(0);

                SpawnCardInHand(cardInfo, i, !m_isOwner);
            }

            ResetCardsPos();
        }

        /// <summary>
        /// Rerolls one card. Attack cards cost attackRerollPrice, and every other type costs
        /// defenseRerollPrice; one new info of the same type is then drawn and applied.
        /// </summary>
        public void ChangeCardStats(Card pCard)
        {
            if (pCard.cardInfo.actionCardType == ActionCardType.Attack)
            {
                Money -= GamblingManager.attackRerollPrice;
                OnPlayerAttackReroll?.Invoke();
                // This HUD call receives the new total, whereas UpdateMoney receives only the
                // change.
                m_coinHud.UpdateMoneyReroll(Money);
            }
            else
            {
                Money -= GamblingManager.defenseRerollPrice;
                OnPlayerDefenseReroll?.Invoke();
                m_coinHud.UpdateMoneyReroll(Money);
            }

            List<ActionCardType> cardType = new List<ActionCardType>();

            // Restores the base power before the card takes the new stats.
            pCard.cardInfo.power = pCard.initialPower;
            cardType.Add(pCard.cardInfo.actionCardType);

            List<ActionCardInfo> info = m_ftueDeck.Draw(cardType, cardsInHandInfo);

            // Written at the card's own index so that cardsInHandInfo stays aligned with
            // m_cardsInHand.
            cardsInHandInfo[m_cardsInHand.IndexOf(pCard)] = info[0];
            pCard.ReloadStats(info[0]);
        }

        public void ClearCards()
        {
            // Walking backwards lets RemoveAt run without shifting entries that have not been
            // visited yet.
            for (int i = m_cardsInHand.Count - 1; i >= 0; i--)
            {
                Destroy(m_cardsInHand[i].gameObject);
                m_cardsInHand.RemoveAt(i);
            }
        }

        protected void ResetCardsOnFieldInfo()
        {
            for (int i = 0; i < cardsOnFieldInfo.Length; i++)
            {
                cardsOnFieldInfo[i].actionCardType = ActionCardType.None;
            }
        }

        protected void ResetCardsPos()
        {
            for (int i = 0; i < m_cardsInHand.Count; i++)
            {
                m_cardsInHand[i].SetPosition(i, m_cardsInHand.Count, !m_isOwner);
            }
        }

        /// <summary>
        /// Fills the first entry marked None; when all three entries are taken, the info is not
        /// recorded.
        /// </summary>
        protected void AddCardOnFieldInfo(ActionCardInfo pCardInfo)
        {
            for (int i = 0; i < cardsOnFieldInfo.Length; i++)
            {
                if (cardsOnFieldInfo[i].actionCardType == ActionCardType.None)
                {
                    cardsOnFieldInfo[i] = pCardInfo;
                    return;
                }
            }
        }

        protected void RerollStands()
        {
            // With 3 coins and a price of 5, the method returns and leaves both money and stands
            // unchanged.
            if (Money < GamblingManager.standsRerollPrice)
                return;

            Money -= GamblingManager.standsRerollPrice;
            OnPlayerStandsReroll?.Invoke();
            m_coinHud.UpdateMoneyReroll(Money);

            GenerateStands();
        }

        public void GenerateStands()
        {
            // This local array replaces the field at the end, so standsInfo ends up with
            // slots.Count entries rather than the initial 3.
            StandInfo[] standsInfo = new StandInfo[slots.Count];

            List<StandInfo> standsList = m_ftueStandDeck.GenerateStands(slots.Count);

            for (int i = 0; i < slots.Count; i++)
            {
                slots[i].SetStandView(standsInfo[i] = standsList[i]);
            }

            this.standsInfo = standsInfo;
        }

        public void HideStands()
        {
            for (int i = 0; i < slots.Count; i++)
            {
                slots[i].HideStand();
            }
        }

        protected void SetModeVoid()
        {

            m_doAction = DoActionVoid;
        }

        protected void DoActionVoid()
        {

        }

        protected void DoActionPhase()
        {

        }

        public void SetModeGambling()
        {
            m_doAction = DoGamblingPhase;
        }

        protected void DoGamblingPhase()
        {
            Vector3 screenPos = Vector3.zero;

            // Input is read only from the first touch; with no touch, nothing happens this frame.
            if (Input.touchCount == 0) return;

            screenPos = Input.touches[0].position;

            // True on the frame a touch begins, because Unity reports touches as mouse button 0
            // unless mouse simulation is turned off.
            if (Input.GetMouseButtonDown(0))
            {
                Physics.Raycast(Camera.main.ScreenPointToRay(screenPos), out RaycastHit fieldHit, Mathf.Infinity, m_fieldLayer);
               
                fieldHit.collider?.GetComponent<Slot>().ShowDescriptionFTUE();
            }
        }

        public virtual void SetModeReflexion()
        {
            m_doAction = DoReflexionPhase;
        }

        /// <summary>
        /// Reflexion input starts only after GameCamera's move-out duration has passed.
        /// </summary>
        protected void CallSetModeReflexion()
        {
            DOVirtual.DelayedCall(GameCamera.Instance._moveOutDuration, SetModeReflexion);
        }

        /// <summary>
        /// Handles select, drag and drop. A press with no selected card either lifts the touched
        /// card or shows the description of the touched slot; while a card is selected, it follows
        /// the finger or snaps to an accepting slot, and releasing the touch places or resets it.
        /// </summary>
        protected void DoReflexionPhase()
        {
            Vector3 screenPos = Vector3.zero;

            if (Input.touchCount == 0) return;

            screenPos = Input.touches[0].position;

            if (Input.GetMouseButtonDown(0))
            {
                // The card ray is tested first, so a card lying over a slot is selected instead of
                // the slot's description being shown.
                Physics.Raycast(Camera.main.ScreenPointToRay(screenPos), out RaycastHit cardHit, Mathf.Infinity, m_cardViewLayer);
                Physics.Raycast(Camera.main.ScreenPointToRay(screenPos), out RaycastHit fieldHit, Mathf.Infinity, m_fieldLayer);

                if (m_selectedCard == null)
                {
                    if (cardHit.collider == null)
                    {
                        fieldHit.collider?.GetComponent<Slot>().ShowDescriptionFTUE();
                    }
                    else
                    {
                        m_selectedCard = cardHit.collider.GetComponent<Card>();
                        // Lifts the card 5 units over 0.4 seconds; later drag targets copy the
                        // card's current y, so it stays at that height.
                        m_selectedCard.transform.DOMoveY(m_selectedCard.transform.position.y + 5, .4f);
                    }                            
                }
            }

            if (m_selectedCard != null)
            {
                Vector3 newPosition = Vector3.zero;

                // A hovered slot counts only if it is one of this player's slots and IsAwatedCard
                // accepts the selected card. The Contains check runs first, so IndexOf inside
                // IsAwatedCard finds the slot.
                if (Physics.Raycast(Camera.main.ScreenPointToRay(screenPos), out RaycastHit hit, Mathf.Infinity, m_fieldLayer) && slots.Contains(hit.collider.GetComponent<Slot>()) && IsAwatedCard(hit.collider.GetComponent<Slot>()))
                {
                    m_selectedSlot = hit.collider.GetComponent<Slot>();

                    // Hovering the slot this card already occupies takes the card back off it.
                    if (m_selectedSlot.cardOnSlot == m_selectedCard)
                    {
                        RemoveCardFromSlot();
                    }
                    else if (m_selectedSlot.cardOnSlot != null)
                    {
                        m_selectedSlot = null;
                        newPosition = Camera.main.ScreenToWorldPoint(screenPos);
                        newPosition.y = m_selectedCard.transform.position.y;
                    }
                    else
                    {
                        // Hovering an empty accepting slot snaps the card over that slot.
                        newPosition = m_selectedSlot.CardSlotPosition;
                        newPosition.y = m_selectedCard.transform.position.y;
                    }
                }
                else
                {
                    m_selectedSlot = null;
                    newPosition = Camera.main.ScreenToWorldPoint(screenPos);
                    newPosition.y = m_selectedCard.transform.position.y;
                }

                // Moving from slot A to slot B applies B's stand power-up, then removes A's;
                // moving off all slots only removes A's.
                if (m_prevSlot != m_selectedSlot)
                {
                    if (m_selectedSlot != null)
                    {
                        m_selectedCard.ApplyPowerUp(m_selectedSlot.standInfo);
                    }

                    if (m_prevSlot != null)
                    {
                        m_selectedCard.ResetPower(m_prevSlot.standInfo);
                    }

                }

                m_selectedCard.DragTo(newPosition);

                if (Input.GetMouseButtonUp(0))
                {
                    if (m_selectedSlot != null && slots.Contains(m_selectedSlot))
                    {
                        PlaceCardOnSlot();
                    }
                    else
                    {
                        m_selectedCard.ResetCard();
                    }

                    m_selectedSlot = null;
                    m_selectedCard = null;
                }

                // After a release both fields are null here, so the next drag starts with no
                // previous stand to undo.
                m_prevSlot = m_selectedSlot;
            }

        }

        /// <summary>
        /// Undoes PlaceCardOnSlot by clearing used and gridPosition both on the card and on its
        /// hand entry before the slot is emptied.
        /// </summary>
        private void RemoveCardFromSlot()
        {
            m_selectedCard.cardInfo.gridPosition = Vector2.zero;
            m_selectedCard.cardInfo.used = false;
            cardsInHandInfo[m_cardsInHand.IndexOf(m_selectedCard)].used = false;
            cardsInHandInfo[m_cardsInHand.IndexOf(m_selectedCard)].gridPosition = Vector2.zero;
            // Frees the field entry that AddCardOnFieldInfo filled for this card, if any.
            int lFieldIndex = Array.FindIndex(cardsOnFieldInfo, pInfo => pInfo.used && pInfo.gridPosition == m_selectedSlot.GridPosition);
            if (lFieldIndex >= 0) cardsOnFieldInfo[lFieldIndex] = new ActionCardInfo { actionCardType = ActionCardType.None };
            m_selectedSlot.cardOnSlot = null;
        }

        /// <summary>
        /// Example: a slot expecting Attack accepts only attack cards, a slot expecting None
        /// accepts any card, and a slot expecting Nothing accepts only cards whose type is Nothing.
        /// </summary>
        private bool IsAwatedCard(Slot pSlot)
        {
            ActionCardType cardType = _awaitedCardTypeOnSlot[slots.IndexOf(pSlot)];

            return m_selectedCard.cardInfo.actionCardType == cardType 
                || (cardType != ActionCardType.Nothing && cardType == ActionCardType.None);
        }

        protected virtual void PlaceCardOnSlot()
        {
            // Clears the tracked slot so the stand bonus just applied is not removed on the next
            // frame.
            m_prevSlot = null;
            
            m_selectedSlot.cardOnSlot = m_selectedCard;
            m_selectedCard.cardInfo.used = true;
            m_selectedCard.cardInfo.gridPosition = m_selectedSlot.GridPosition;
            
            cardsInHandInfo[m_cardsInHand.IndexOf(m_selectedCard)].used = true;
            cardsInHandInfo[m_cardsInHand.IndexOf(m_selectedCard)].gridPosition = m_selectedCard.cardInfo.gridPosition;
            
            // The card's info already carries used and gridPosition at this point, which is what
            // RemoveCardFromSlot searches on to free this entry later.
            AddCardOnFieldInfo(m_selectedCard.cardInfo);
            
            m_selectedCard.PlaceTo(m_selectedSlot.CardSlotPosition, false);
        }

        /// <summary>
        /// Rebuilds the list of cards to validate from field entries: each non-None entry takes the
        /// first hand card with the same type and sign.
        /// </summary>
        protected void UpdateCardsOnField(ActionCardInfo[] pCardOnField)
        {
            cardsOnFieldInfo = pCardOnField;

            List<Card> cards = new List<Card>();

            for (int i = 0; i < cardsOnFieldInfo.Length; i++)
            {
                if (cardsOnFieldInfo[i].actionCardType != ActionCardType.None)
                {
                    for (int j = 0; j < m_cardsInHand.Count; j++)
                    {
                        if (m_cardsInHand[j].cardInfo.actionCardType == cardsOnFieldInfo[i].actionCardType 
                            && m_cardsInHand[j].cardInfo.actionCardSign == cardsOnFieldInfo[i].actionCardSign)
                        {
                            cards.Add(m_cardsInHand[j]);
                            break;
                        }
                    }
                }
            }

            // FTUELevelManager moves these cards to their grid positions and starts the fight once
            // every player has reported.
            OnValidateCardsOnField?.Invoke(cards);
        }

        private void OnDestroy()
        {
            // Removes the static subscription so a reroll does not call into a destroyed player.
            StandRerollHandle.OnReroll -= RerollStands;
        }
    }
}
