using System.Collections.Generic;
using Com.BriroRex.PlayerScripts;
using Com.BriroRex.Titan.FTUE;
using Com.BriroRex.Titan.FTUE.FTUE1;
using Com.BriroRex.Titan.PlayerScripts;
using Com.BriroRex.Titan.UI;
using Com.BriroRex.Titan.UI.Screens;
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using static Com.BriroRex.Titan.Host.Build;

namespace Com.BriroRex.Titan.Host.Scenes
{
    /// <summary>
    /// The tutorial scene. Its steps are the dialogs' UnityEvents, part by part; each part's task (placing, a
    /// reroll, Ready) becomes possible when its last hint closes, as DialogManager expects:
    /// 0 the screen fades in, a one-line level, one attack card, a scripted stand, the awaited slot with its preview, an
    /// opponent who places nothing, reflexion; the fight ends the part.
    /// 1 gambling with the defense card's reroll hint; rerolling it ends the part.
    /// 2 the stand reroll hint (random stands from now on); rerolling them ends the part.
    /// 3 the ready button; pressing it ends the part.
    /// 4 a three-line level and a second round against the opponent's perfect counter; the fight ends the part.
    /// 5 the tutorial saved as passed, then the main menu.
    /// </summary>
    public static class FtueScene
    {
        #region Scene

        public static void Build()
        {
            FTUELevelManager lLevel = Root("FTUELevelManager", typeof(FTUELevelManager)).GetComponent<FTUELevelManager>();
            GameObject lCanvas = Root("Canvas", typeof(RectTransform), typeof(Canvas));
            GameCamera lCamera = Root("GameCamera", typeof(GameCamera)).GetComponent<GameCamera>();
            GameScene.Camera(lCamera.gameObject);
            lCamera.startSize = 13f;

            CoinHUD lPlayerCoins = CoinHud(lCanvas, "PlayerCoins", 0.02f);
            CoinHUD lOpponentCoins = CoinHud(lCanvas, "OpponentCoins", 0.92f);
            FTUE1Player lPlayer = Player<FTUE1Player>("Player", 0, lPlayerCoins,
                new[] { new[] { ActionCardType.Attack }, new[] { ActionCardType.Attack, ActionCardType.Defense } },
                new[] { (ActionCardSign.Star, 4), (ActionCardSign.Sun, 5), (ActionCardSign.Moon, 3), (ActionCardSign.Cloud, 6), (ActionCardSign.Star, 2), (ActionCardSign.Sun, 7) });
            FTUEStandDeck lStands = lPlayer.GetComponent<FTUEStandDeck>();
            Set(lStands, "_ftueStandSets", new List<FTUEStand> { new FTUEStand { cardItem = Assets.Stands[0], slotIndex = 0 }, new FTUEStand { cardItem = Assets.Stands[4], slotIndex = 0 } });
            Set(lStands, "_standsNumber", new List<int> { 1 });
            FTUE1Ai lAi = Player<FTUE1Ai>("Opponent", 1, lOpponentCoins,
                new[] { new ActionCardType[0], new[] { ActionCardType.Attack, ActionCardType.Defense } },
                new[] { (ActionCardSign.Moon, 4), (ActionCardSign.Cloud, 3), (ActionCardSign.Sun, 2) });
            Set(lAi.GetComponent<FTUEStandDeck>(), "_standsNumber", new List<int> { 0 });

            Set(lLevel, "_nextSceneName", "MainMenu");
            Set(lLevel, "_mainMenuSceneName", "MainMenu");
            Set(lLevel, "_postFightDelay", 0.5f);
            Set(lLevel, "_terrainDispositions", new List<Vector2> { new Vector2(1, 1), new Vector2(3, 1) });
            Set(lLevel, "_groundParent", Root("Ground").transform);
            Set(lLevel, "_basicGroundPrefab", GameScene.Ground);
            Set(lLevel, "_shadedGroundPrefab", GameScene.Ground);
            Set(lLevel, "_playersSideColor", new[] { new Color(0.6f, 0.8f, 1f), new Color(1f, 0.7f, 0.6f) });
            Set(lLevel, "_rerollStand", RerollStand);
            Set(lLevel, "_canvas", lCanvas.transform);
            Set(lLevel, "_animationDuration", 2f);
            Set(lLevel, "_readyButton", ReadyButton);
            Set(lLevel, "_ftuePlayers", new List<FTUEPlayer> { lPlayer, lAi });
            Button lSkip = UIButton(lCanvas, "SkipButton", "Skip");
            lSkip.onClick.AddPersistentListener(lLevel, "SaveTutoPassed");
            lSkip.onClick.AddPersistentListener(lLevel, "EndFTUE");
            lLevel.skipButton = lSkip.gameObject;

            GameObject lGambling = Child(lCanvas, "GamblingScreen", typeof(GamblingManager));
            Label(lGambling, "Text", "Reroll your cards and stands");
            Set(lGambling.GetComponent<GamblingManager>(), "_curve", AnimationCurve.Linear(0, 0, 1, 1));

            Dialogs(lCanvas, lLevel, lPlayer, lAi, lStands);
            EndScene();
        }

        #endregion

        #region The tutorial's steps

        private static void Dialogs(GameObject pCanvas, FTUELevelManager pLevel, FTUE1Player pPlayer, FTUE1Ai pAi, FTUEStandDeck pStands)
        {
            DialogManager lManager = Child(pCanvas, "Dialogs", typeof(DialogManager)).GetComponent<DialogManager>();
            GameObject lParent = lManager.gameObject;

            GameObject lWelcome = Dialog(lParent, "Welcome", "Welcome to Titan! Win money with your cards, line by line.", true);
            Awake(lWelcome, (pLevel, "StartFonduOut", null), (pLevel, "GenerateLevel", null), (pPlayer, "InitHand", null), (pPlayer, "GenerateStands", null));
            GameObject lDrag = Dialog(lParent, "DragHint", "Drag your attack card onto your slot: the stand there adds to its power.");
            Awake(lDrag, (pPlayer, "SetAwatedAttackOnSlot", 0), (pPlayer, "SpawnPreview", null), (pAi, "SetPlaceNothing", null));
            Closed(lDrag, (pLevel, "SetReflexionPhase", null));

            GameObject lReroll = Dialog(lParent, "RerollHint", "Between rounds you gamble: tap the defense card's reroll button to change it.");
            Awake(lReroll, (pPlayer, "ChangeHand", null), (pLevel, "SetModeGambling", null), (pLevel, "CallDisableStandReroll", null),
                (pPlayer, "DrawCards", null), (pPlayer, "GenerateStands", null), (pPlayer, "SetModeGambling", null));
            Closed(lReroll, (pLevel, "CallActivateDefenseGambling", null));

            GameObject lStand = Dialog(lParent, "StandHint", "You can reroll your stands too: tap the reroll stand.");
            Awake(lStand, (pStands, "SetNormalMode", null));
            Closed(lStand, (pLevel, "CallActivateStandReroll", null));

            GameObject lReady = Dialog(lParent, "ReadyHint", "When you are done, press Ready.");
            Closed(lReady, (pLevel, "SpawnReadyButton", null));

            GameObject lRound = Dialog(lParent, "RoundHint", "A real round now: your opponent plays too.");
            Awake(lRound, (pAi, "ChangeHand", null), (pAi, "SetPlacePerfectCounter", null));
            GameObject lPlace = Dialog(lParent, "PlaceHint", "Place both your cards on your slots.");
            Awake(lPlace, (pLevel, "GenerateLevel", null), (pPlayer, "GenerateStands", null));
            Closed(lPlace, (pLevel, "SetReflexionPhase", null));

            GameObject lEnd = Dialog(lParent, "EndHint", "Well played! You are ready for real matches.");
            Awake(lEnd, (pLevel, "SaveTutoPassed", null));
            Closed(lEnd, (pLevel, "EndFTUE", null));

            Set(lManager, "_dialogParts", new List<DialogWrapper>
            {
                Part(lWelcome, lDrag), Part(lReroll), Part(lStand), Part(lReady), Part(lRound, lPlace), Part(lEnd),
            });
        }

        private static DialogWrapper Part(params GameObject[] pDialogs) => new DialogWrapper { dialogs = new List<GameObject>(pDialogs) };

        /// <summary>What the dialog does when it first shows: calls on the scene's objects, with their argument if any.</summary>
        private static void Awake(GameObject pDialog, params (Object pTarget, string pMethod, object pArgument)[] pCalls) => Calls(pDialog, "_awakeEvent", pCalls);

        /// <summary>What the dialog does when it closes (its tap or its timeout). A hint's task is made possible here, so
        /// the part it ends can't start while the hint is still on screen.</summary>
        private static void Closed(GameObject pDialog, params (Object pTarget, string pMethod, object pArgument)[] pCalls) => Calls(pDialog, "_disableEvent", pCalls);

        private static void Calls(GameObject pDialog, string pEvent, (Object pTarget, string pMethod, object pArgument)[] pCalls)
        {
            UnityEvent lEvent = Get<UnityEvent>(pDialog.GetComponent<Dialog>(), pEvent);
            foreach (var lCall in pCalls)
                lEvent.AddPersistentListener(lCall.pTarget, lCall.pMethod, lCall.pArgument == null ? new object[0] : new[] { lCall.pArgument });
        }

        /// <summary>A dialog bubble: a character and a bubble sliding in, its text typed; a tap or its timeout goes on.</summary>
        private static GameObject Dialog(GameObject pParent, string pName, string pText, bool pScreenshot = false)
        {
            GameObject lObject = Child(pParent, pName, typeof(RectTransform), pScreenshot ? typeof(UIDialog) : typeof(Dialog));
            Dialog lDialog = lObject.GetComponent<Dialog>();
            Set(lDialog, "_awakeEvent", new UnityEvent());
            Set(lDialog, "_animCallbackEvent", new UnityEvent());
            Set(lDialog, "_disableEvent", new UnityEvent());
            Set(lDialog, "_maxLifeTime", 5f);
            GameObject lCharacter = Child(lObject, "Character", typeof(Image));
            lCharacter.GetComponent<Image>().sprite = Sprite("Guide");
            Set(lDialog, "_character", lCharacter.transform);
            Set(lDialog, "_characterImage", lCharacter.GetComponent<Image>());
            GameObject lBubble = Child(lObject, "Bubble", typeof(Image));
            Set(lDialog, "_bubble", lBubble.transform);
            Set(lDialog, "_bubbleImage", lBubble.GetComponent<Image>());
            TextMeshProUGUI lText = Child(lBubble, "Text", typeof(TextMeshProUGUI)).GetComponent<TextMeshProUGUI>();
            lText.text = pText;
            Set(lDialog, "_textMesh", lText);
            Set(lDialog, "_characterInDuration", 0.3f);
            Set(lDialog, "_startCharacterPos", new Vector3(-300f, 0f, 0f));
            Set(lDialog, "_characterEase", Ease.OutBack);
            Set(lDialog, "_bubbleInDuration", 0.2f);
            Set(lDialog, "_bubbleEase", Ease.OutCubic);
            Set(lDialog, "_textDelayPerLetter", 0.03f);
            Set(lDialog, "_textMaxDuration", 1.5f);
            if (pScreenshot)
            {
                GameObject lShot = Child(lObject, "Screenshot", typeof(Image));
                lShot.GetComponent<Image>().sprite = Sprite("MatchScreenshot");
                Set(lDialog, "_screenShot", lShot.transform);
                Set(lDialog, "_screenShotImage", lShot.GetComponent<Image>());
                Set(lDialog, "_screenShotInDuration", 0.4f);
                Set(lDialog, "_screenShotDelay", 0.5f);
                Set(lDialog, "_startScreenShotPos", new Vector3(0f, -200f, 0f));
                Set(lDialog, "_screenShotEase", Ease.OutCubic);
                Image lBackground = Child(lObject, "Background", typeof(Image)).GetComponent<Image>();
                lBackground.color = new Color(0f, 0f, 0f, 0f);
                Set(lDialog, "_bgInDuration", 0.3f);
                Set(lDialog, "_bgMaxAlpha", 0.6f);
                Set(lDialog, "_bgImage", lBackground);
            }
            lObject.SetActive(false);
            return lObject;
        }

        #endregion

        #region Players and prefabs

        private static T Player<T>(string pName, int pId, CoinHUD pCoins, ActionCardType[][] pHands, (ActionCardSign pSign, int pPower)[] pDeck) where T : FTUEPlayer
        {
            T lPlayer = Root(pName, typeof(T), typeof(FTUEDeck), typeof(FTUEStandDeck)).GetComponent<T>();
            Set(lPlayer, "m_hands", new List<HandWrapper>(System.Array.ConvertAll(pHands, h => new HandWrapper { hand = new List<ActionCardType>(h) })));
            Set(lPlayer, "m_playerID", pId);
            Set(lPlayer, "m_cardPrefab", GameScene.Card.GetComponent<Card>());
            Set(lPlayer, "m_ftueDeck", lPlayer.GetComponent<FTUEDeck>());
            Set(lPlayer, "m_ftueStandDeck", lPlayer.GetComponent<FTUEStandDeck>());
            Set(lPlayer, "m_cardViewLayer", (LayerMask)(1 << GameScene.CARD_LAYER));
            Set(lPlayer, "m_fieldLayer", (LayerMask)(1 << GameScene.FIELD_LAYER));
            Set(lPlayer, "m_cardPreview", CardPreview);
            Set(lPlayer, "m_coinHud", pCoins);
            Set(lPlayer, "m_coinForceField", pCoins.particleSystemForceField);
            Set(lPlayer.GetComponent<FTUEDeck>(), "_cards", new List<FTUECardSet>(System.Array.ConvertAll(pDeck, c => new FTUECardSet { sign = c.pSign, attack = c.pPower })));
            Set(lPlayer.GetComponent<FTUEStandDeck>(), "_minStandsOnField", 1);
            Set(lPlayer.GetComponent<FTUEStandDeck>(), "_maxStandsOnField", 1);
            return lPlayer;
        }

        private static CoinHUD CoinHud(GameObject pCanvas, string pName, float pY) =>
            GameScene.SetUpCoinHud(Child(pCanvas, pName, typeof(RectTransform), typeof(ParticleSystemForceField), typeof(CoinHUD)), pY);

        private static GameObject _preview, _rerollStand, _readyButton;

        /// <summary>The ghost that shows where a card is awaited.</summary>
        private static GameObject CardPreview => _preview ??= MakeCardPreview();
        private static GameObject RerollStand => _rerollStand ??= MakeRerollStand();
        private static GameObject ReadyButton => _readyButton ??= MakeReadyButton();

        private static GameObject MakeCardPreview()
        {
            GameObject lPreview = Prefab("CardPreview", typeof(MeshRenderer), typeof(CardPreview));
            Set(lPreview.GetComponent<CardPreview>(), "_moveSpeed", 6f);
            Set(lPreview.GetComponent<CardPreview>(), "_minColor", new Color(1f, 1f, 1f, 0.1f));
            Set(lPreview.GetComponent<CardPreview>(), "_maxColor", new Color(1f, 1f, 1f, 0.6f));
            return lPreview;
        }

        private static GameObject MakeRerollStand()
        {
            GameObject lStand = Prefab("RerollStand", typeof(SphereCollider), typeof(FTUERerollStand));
            FTUERerollStand lHandle = lStand.GetComponent<FTUERerollStand>();
            GameScene.SetUpRerollStand(lStand, lHandle);
            Set(lHandle, "_handTuto", GameScene.Hand);
            Set(lHandle, "m_ball", Child(lStand, "Ball").transform);
            return lStand;
        }

        private static GameObject MakeReadyButton()
        {
            GameObject lButton = Prefab("ReadyButton", typeof(RectTransform), typeof(Image), typeof(Button), typeof(ReadyButton));
            Label(lButton, "Label", "Ready");
            ReadyButton lReady = lButton.GetComponent<ReadyButton>();
            Set(lReady, "_animator", States(lButton, ("In", 0.2f, null), ("Out", 0.2f, null)));
            Set(lReady, "_button", lButton.GetComponent<Button>());
            lButton.GetComponent<Button>().onClick.AddPersistentListener(lReady, "OnClick");
            return lButton;
        }

        internal static void Reset()
        {
            _preview = _rerollStand = _readyButton = null;
        }

        #endregion
    }
}
