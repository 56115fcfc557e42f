/*
 * Builds the main menu scene, whose only content is a UIManager and a camera; the screens and
 * popups are prefabs held in a UIPrefabsSO that is built on the first read of Prefabs. Each screen
 * starts from the Screen helper and each popup from the Popup helper, then adds its own component
 * and has its fields filled by name through Set. The swiping menu, shop and collection screens are
 * assembled from smaller helpers that derive child, sprite and method names from one string, so
 * those names must match existing assets and methods. Reset drops the cached asset so that the
 * next read rebuilds it.
 */
using System.Collections.Generic;
using Com.BriroRex.Titan.SO;
using Com.BriroRex.Titan.UI;
using Com.BriroRex.Titan.UI.Popups;
using Com.BriroRex.Titan.UI.Popups.Settings;
using Com.BriroRex.Titan.UI.Screens;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;
using static Com.BriroRex.Titan.Host.Build;

namespace Com.BriroRex.Titan.Host.Scenes
{
    /// <summary>
    /// The main menu scene: UIManager, whose UIPrefabsSO holds the screens and popups below.
    /// </summary>
    public static class MainMenuScene
    {
        #region Variables

        /// <summary>
        /// Open and Close share one duration: 0.3 s for screens and 0.2 s for popups.
        /// </summary>
        private const float SCREEN_ANIM = 0.3f;
        private const float POPUP_ANIM = 0.2f;

        private static UIPrefabsSO _prefabs;

        /// <summary>
        /// Built once and then shared by Build and every other reader until Reset clears it.
        /// </summary>
        public static UIPrefabsSO Prefabs => _prefabs ??= MakePrefabs();

        #endregion

        #region Scene

        public static void Build()
        {
            // Reading Prefabs here builds every screen and popup if they are not cached yet.
            Set(Root("UIManager", typeof(UIManager)).GetComponent<UIManager>(), "_ScreensPrefabs", Prefabs);
            Root("Main Camera", typeof(Camera)).tag = "MainCamera";
            EndScene();
        }

        /// <summary>
        /// Each builder call creates a new prefab, so all six are created together whenever the
        /// cache is filled.
        /// </summary>
        private static UIPrefabsSO MakePrefabs()
        {
            UIPrefabsSO lPrefabs = ScriptableObject.CreateInstance<UIPrefabsSO>();
            lPrefabs.MainMenu = MainMenu();
            lPrefabs.SettingsPopup = SettingsPopup();
            lPrefabs.TasksPopup = TasksPopup();
            lPrefabs.CollectionScreen = CollectionScreen();
            lPrefabs.VIPPassScreen = VIPPassScreen();
            lPrefabs.EndScreen = EndScreen();
            return lPrefabs;
        }

        /// <summary>
        /// Only the cached asset is dropped; the next read of Prefabs builds all six prefabs again.
        /// </summary>
        internal static void Reset()
        {
            _prefabs = null;
        }

        #endregion

        #region Screens

        /// <summary>A screen: a canvas scaled from 1080 x 1920, with Open and Close states (ScreenAnim ends the Close).</summary>
        private static GameObject Screen(string pName, params System.Type[] pComponents)
        {
            // The extra components are added after the canvas and scaler, in the order they are
            // given.
            GameObject lScreen = Prefab(pName, typeof(RectTransform), typeof(Canvas), typeof(CanvasScaler));
            lScreen.GetComponent<CanvasScaler>().referenceResolution = new Vector2(1080, 1920);
            foreach (System.Type lType in pComponents) lScreen.AddComponent(lType);
            // The Close state carries its own ScreenAnim instance as its extra, created fresh for
            // each screen.
            States(lScreen, ("Open", SCREEN_ANIM, null), ("Close", SCREEN_ANIM, ScriptableObject.CreateInstance<ScreenAnim>()));
            return lScreen;
        }

        private static GameObject MainMenu()
        {
            GameObject lScreen = Screen("MainMenu", typeof(MainMenu));
            Set(lScreen.GetComponent<MainMenu>(), "_SettingsButton", UIButton(lScreen, "TopSettingsButton", "Settings"));
            // The two displays start with values of 250 coins and 12 gems.
            MoneyDisplay(lScreen, "Coins", MoneyType.Coins, 250);
            MoneyDisplay(lScreen, "Gems", MoneyType.Gems, 12);

            GameObject lMenu = Child(lScreen, "SwipingMenu", typeof(SwipingMenu));
            GameObject lLeft = Child(lMenu, "LeftScreens");
            GameObject lShown = Child(lMenu, "ShownScreen");
            GameObject lRight = Child(lMenu, "RightScreens");
            GameObject lSelectors = Child(lMenu, "Selectors");

            // The list order is left, shown, right, so index 0 is Shop, 1 is Home and 2 is Events;
            // the Events label below depends on index 2.
            List<SwipingScreen> lScreens = new List<SwipingScreen> { ShopScreen(lLeft), HomeScreen(lShown), SwipingScreen(lRight, "Events") };
            Label(lScreens[2].TopContainer, "Soon", "Events are coming soon");

            SwipingMenu lSwiping = lMenu.GetComponent<SwipingMenu>();
            // The menu receives the screens, the three containers they were placed in, the
            // selector container and a selector button prefab, with a drag divisor of 4.
            Set(lSwiping, "_MenuScreens", lScreens);
            Set(lSwiping, "_dragDivisor", 4f);
            Set(lSwiping, "_SelectorButton", SelectorButton());
            Set(lSwiping, "_LeftContainer", lLeft);
            Set(lSwiping, "_DisplayContainer", lShown);
            Set(lSwiping, "_RightContainer", lRight);
            Set(lSwiping, "_SelectorContainer", lSelectors);
            return lScreen;
        }

        /// <summary>A screen of the swiping menu, its content in its top container.</summary>
        private static SwipingScreen SwipingScreen(GameObject pParent, string pName, params System.Type[] pComponents)
        {
            // The names come from pName: "Home" gives the object HomeScreen, the sprite HomeIcon
            // and the child HomeContent.
            GameObject lObject = Child(pParent, pName + "Screen", typeof(SwipingScreen));
            // Extra components are added after SwipingScreen, so GetComponent still finds the
            // SwipingScreen that Child created.
            foreach (System.Type lType in pComponents) lObject.AddComponent(lType);
            SwipingScreen lScreen = lObject.GetComponent<SwipingScreen>();
            Set(lScreen, "_ScreenName", pName);
            Set(lScreen, "_SelectorIcon", Sprite(pName + "Icon"));
            Set(lScreen, "_TopContainer", Child(lObject, pName + "Content"));
            return lScreen;
        }

        private static GameObject SelectorButton()
        {
            GameObject lButton = Prefab("SelectorButton", typeof(Image), typeof(Button), typeof(SelectorButton));
            Set(lButton.GetComponent<SelectorButton>(), "_Image", Child(lButton, "Icon", typeof(Image)).GetComponent<Image>());
            // The selector's label starts empty.
            Set(lButton.GetComponent<SelectorButton>(), "_Text", Label(lButton, "Label", ""));
            return lButton;
        }

        private static SwipingScreen HomeScreen(GameObject pParent)
        {
            // Home lives in the shown container, and all of its buttons go into its top container.
            SwipingScreen lScreen = SwipingScreen(pParent, "Home", typeof(Home));
            GameObject lContent = lScreen.TopContainer;
            Home lHome = lScreen.GetComponent<Home>();
            Set(lHome, "_PlayButton", UIButton(lContent, "PlayButton", "Play"));
            Set(lHome, "_SettingsButton", UIButton(lContent, "SettingsButton", "Settings"));
            Set(lHome, "_TasksButton", UIButton(lContent, "TasksButton", "Tasks"));
            Set(lHome, "_CollectionButton", UIButton(lContent, "CollectionButton", "Collection"));
            // The VIP pass button carries its own VIPPassBtn, which is handed the button it sits
            // on.
            Button lVip = UIButton(lContent, "VIPPassButton", "VIP Pass", typeof(VIPPassBtn));
            Set(lVip.GetComponent<VIPPassBtn>(), "_Button", lVip);
            return lScreen;
        }

        private static void MoneyDisplay(GameObject pParent, string pName, MoneyType pType, int pValue)
        {
            // Names derive from pName: "Coins" gives CoinsDisplay and a + button named
            // BuyCoinsButton.
            MoneyDisplay lDisplay = Child(pParent, pName + "Display", typeof(MoneyDisplay)).GetComponent<MoneyDisplay>();
            Set(lDisplay, "_MoneyType", pType);
            Set(lDisplay, "_Value", pValue);
            Set(lDisplay, "_QuantityLabel", Child(lDisplay.gameObject, "Quantity", typeof(TMPro.TextMeshProUGUI)).GetComponent<TMPro.TextMeshProUGUI>());
            Set(lDisplay, "_BuyButton", UIButton(lDisplay.gameObject, "Buy" + pName + "Button", "+"));
        }

        private static SwipingScreen ShopScreen(GameObject pParent)
        {
            SwipingScreen lScreen = SwipingScreen(pParent, "Shop", typeof(Shop));
            Shop lShop = lScreen.GetComponent<Shop>();
            GameObject lContent = lScreen.TopContainer;
            Label(lContent, "Title", "Shop");

            // The scroll content is 2400 high, enough for three sections of 800 each.
            GameObject lScroll = Child(lContent, "ScrollContent", typeof(RectTransform));
            ((RectTransform)lScroll.transform).sizeDelta = new Vector2(1080, 2400);
            GameObject lTabs = Child(lContent, "Tabs");
            string[] lTitles = { "Coins", "Gems", "Stands" };
            for (int i = 0; i < lTitles.Length; i++)
            {
                GameObject lAnchor = Child(lScroll, lTitles[i] + "Anchor");
                // Each anchor sits 800 lower than the previous one: Coins at 0, Gems at -800,
                // Stands at -1600. Each tab button is given its anchor as _Section.
                lAnchor.transform.localPosition = new Vector3(0, -800 * i, 0);
                Set(UIButton(lTabs, lTitles[i] + "Tab", lTitles[i], typeof(ShopTab)).GetComponent<ShopTab>(), "_Section", lAnchor);
            }

            GameObject lOffers = Child(lScroll, "Offers");
            // Two fixed offers are built: 500 for 4.99 and 1200 for 9.99, with the quantity passed
            // as a float.
            MoneyItem(lOffers, "SmallCreditsOffer", 500, 4.99f);
            MoneyItem(lOffers, "BigCreditsOffer", 1200, 9.99f);

            // The section is a separate prefab, not a child of the shop, built with an empty title
            // label and an Items container.
            GameObject lSection = Prefab("Section", typeof(Section));
            Set(lSection.GetComponent<Section>(), "_Title", Label(lSection, "Title", ""));
            Set(lSection.GetComponent<Section>(), "_ItemsContainer", Child(lSection, "Items"));

            Scrollbar lScrollbar = Child(lContent, "Scrollbar", typeof(Scrollbar)).GetComponent<Scrollbar>();
            // The scrollbar starts at 1, the upper end of its 0 to 1 range.
            lScrollbar.value = 1f;
            Set(lShop, "_SectionPrefab", lSection);
            Set(lShop, "_SectionsContainer", Child(lScroll, "Sections"));
            Set(lShop, "_ScrollContent", lScroll);
            Set(lShop, "_ScrollBar", lScrollbar);
            return lScreen;
        }

        private static void MoneyItem(GameObject pParent, string pName, float pQuantity, float pPrice)
        {
            // Both the quantity text and the price text start empty.
            MoneyItem lItem = Child(pParent, pName, typeof(MoneyItem)).GetComponent<MoneyItem>();
            Set(lItem, "_Quantity", pQuantity);
            Set(lItem, "_Price", pPrice);
            Set(lItem, "_QuantityText", Label(lItem.gameObject, "Quantity", ""));
            Set(lItem, "_PriceText", Label(lItem.gameObject, "Price", ""));
            UIButton(lItem.gameObject, "BuyButton", "Buy");
        }

        private static GameObject CollectionScreen()
        {
            GameObject lScreen = Screen("CollectionScreen", typeof(CGUScreen));
            Label(lScreen, "Title", "Collection");
            Set(lScreen.GetComponent<CGUScreen>(), "_NextButton", UIButton(lScreen, "NextButton", "Back"));

            TabSystem lSystem = Child(lScreen, "Tabs", typeof(TabSystem)).GetComponent<TabSystem>();
            GameObject lCards = Child(lScreen, "CardsContent", typeof(CardTab));
            GameObject lAvatars = Child(lScreen, "AvatarsContent", typeof(AvatarSkinTab));
            GameObject lStands = Child(lScreen, "StandsContent", typeof(StandTab));
            // The tabs are listed as Cards, Avatars and Stands, each created as a button under the
            // tab system's object and tied to its content.
            Set(lSystem, "_tabs", new List<Tab> { Tab(lSystem, "Cards", lCards), Tab(lSystem, "Avatars", lAvatars), Tab(lSystem, "Stands", lStands) });

            CardTab lCardTab = lCards.GetComponent<CardTab>();
            // For each sign, a field such as _collectionStar gets three slots whose buttons call a
            // method such as SelectStar, so both names must exist on CardTab.
            foreach (string lSign in new[] { "Star", "Sun", "Moon", "Cloud" })
                Set(lCardTab, "_collection" + lSign, Slots(lCards, lSign + "Slot", 3, lCardTab, "Select" + lSign));
            AvatarSkinTab lAvatarTab = lAvatars.GetComponent<AvatarSkinTab>();
            // AvatarSkinTab is passed where Slots expects a CardTab, so it must be usable as one;
            // its slots call SetAvatar and SetAvatarFrame.
            Set(lAvatarTab, "_avatarSkin", Slots(lAvatars, "AvatarSlot", 3, lAvatarTab, "SetAvatar"));
            Set(lAvatarTab, "_borderCollection", Slots(lAvatars, "FrameSlot", 3, lAvatarTab, "SetAvatarFrame"));

            StandTab lStandTab = lStands.GetComponent<StandTab>();
            GameObject lDeck = Child(lStands, "Deck");
            List<StandSlot> lDeckSlots = new List<StandSlot>();
            // The deck row gets DECK_SIZE slots named DeckStand1 onward, with no stand assigned
            // here; IntroScene's SaveManager takes the same first DECK_SIZE entries of
            // Assets.Stands as its deck.
            for (int i = 0; i < Assets.DECK_SIZE; i++) lDeckSlots.Add(StandSlot(lDeck, "DeckStand" + (i + 1), "ShowStandPage", null));
            GameObject lOwned = Child(lStands, "OtherStands");
            // Stands from index DECK_SIZE to the end become owned slots named after the stand with
            // spaces removed, so "Gold Stand" gives GoldStand. If the list holds no more than
            // DECK_SIZE stands, this loop makes none.
            for (int i = Assets.DECK_SIZE; i < Assets.Stands.Count; i++)
            {
                StandSlot lSlot = StandSlot(lOwned, Assets.Stands[i].Name.Replace(" ", ""), "ShowStandPage", null);
                lSlot.standInfo = Assets.Stands[i];
                // The image read back here is the one StandSlot stored under _image, which is the
                // button's own Image.
                Get<Image>(lSlot, "_image").sprite = Assets.Stands[i].Icon;
            }
            Set(lStandTab, "_selectedStands", lDeckSlots);
            Set(lStandTab, "_standPagePrefab", StandPage());
            Set(lStandTab, "_pageContainer", Child(lScreen, "PageContainer").transform);
            return lScreen;
        }

        private static Tab Tab(TabSystem pSystem, string pName, GameObject pContent)
        {
            // Each tab is a button named after it, for example CardsTabButton, with the Tab on the
            // same object.
            Button lButton = UIButton(pSystem.gameObject, pName + "TabButton", pName, typeof(Tab));
            Tab lTab = lButton.GetComponent<Tab>();
            Set(lTab, "_tabSystem", pSystem);
            Set(lTab, "_tabContent", pContent);
            Set(lTab, "_image", lButton.GetComponent<Image>());
            Set(lTab, "_activeSprite", Sprite("TabActive"));
            Set(lTab, "_inactiveSprite", Sprite("TabInactive"));
            // The listener names SetActiveTab as a string on this same tab.
            lButton.onClick.AddPersistentListener(lTab, "SetActiveTab");
            return lTab;
        }

        /// <summary>Collection slots whose buttons call pMethod(index) on pTab.</summary>
        private static List<CardSlot> Slots(GameObject pParent, string pName, int pCount, CardTab pTab, string pMethod)
        {
            List<CardSlot> lSlots = new List<CardSlot>();
            for (int i = 0; i < pCount; i++)
            {
                // Slot names are one-based but the indices passed are zero-based: StarSlot1 calls
                // SelectStar(0) and StarSlot3 calls SelectStar(2).
                Button lButton = UIButton(pParent, pName + (i + 1), null, typeof(CardSlot));
                CardSlot lSlot = lButton.GetComponent<CardSlot>();
                Set(lSlot, "_skinImage", Child(lButton.gameObject, "Skin", typeof(Image)).GetComponent<Image>());
                Image lBorder = Child(lButton.gameObject, "Highlight", typeof(Image)).GetComponent<Image>();
                lBorder.sprite = Sprite("Highlight");
                Set(lSlot, "_selectedBorder", lBorder);
                Set(lSlot, "_button", lButton);
                lButton.onClick.AddPersistentListener(pTab, pMethod, i);
                lSlots.Add(lSlot);
            }
            return lSlots;
        }

        /// <summary>A stand's slot; its button calls pMethod on the slot itself, or on pTarget.</summary>
        private static StandSlot StandSlot(GameObject pParent, string pName, string pMethod, Object pTarget, params object[] pArguments)
        {
            Button lButton = UIButton(pParent, pName, null, typeof(StandSlot));
            StandSlot lSlot = lButton.GetComponent<StandSlot>();
            Set(lSlot, "_image", lButton.GetComponent<Image>());
            // When pTarget is null, the slot itself is the target, so the collection's slots call
            // ShowStandPage on themselves with no arguments; StandPage passes itself and an index
            // instead.
            lButton.onClick.AddPersistentListener(pTarget ?? lSlot, pMethod, pArguments);
            return lSlot;
        }

        private static GameObject StandPage()
        {
            GameObject lPage = Prefab("StandPage", typeof(RectTransform), typeof(Image), typeof(StandPage));
            StandPage lStandPage = lPage.GetComponent<StandPage>();
            Animator lAnimator = States(lPage, ("SelectorIn", 0.2f, null), ("SelectorOut", 0.2f, null), ("Out", 0.2f, null));
            // states[2] is Out because of the tuple order, so Despawn is added to the Out state.
            lAnimator.states[2].events.Add("Despawn");
            Set(lStandPage, "_animator", lAnimator);
            Set(lStandPage, "_image", Child(lPage, "Icon", typeof(Image)).GetComponent<Image>());
            Set(lStandPage, "_description", Child(lPage, "Description", typeof(TMPro.TextMeshProUGUI)).GetComponent<TMPro.TextMeshProUGUI>());
            Set(lStandPage, "_levelText", Child(lPage, "Level", typeof(TMPro.TextMeshProUGUI)).GetComponent<TMPro.TextMeshProUGUI>());
            Button lEquip = UIButton(lPage, "EquipButton", "Equip");
            // Equip sets the SelectorIn trigger on the page's own animator, with the trigger name
            // stored as the listener's argument.
            lEquip.onClick.AddPersistentListener(lAnimator, "SetTrigger", "SelectorIn");
            Set(lStandPage, "_equipButton", lEquip);
            GameObject lPositions = Child(lPage, "DeckPositions");
            List<StandSlot> lSlots = new List<StandSlot>();
            // Positions are named Position1 onward, and each calls ReplaceAt on the page with its
            // zero-based index, so Position1 calls ReplaceAt(0).
            for (int i = 0; i < Assets.DECK_SIZE; i++) lSlots.Add(StandSlot(lPositions, "Position" + (i + 1), "ReplaceAt", lStandPage, i));
            Set(lStandPage, "_selectedStands", lSlots);
            return lPage;
        }

        private static GameObject EndScreen()
        {
            // The type is written in full because this class's own EndScreen method has the same
            // simple name.
            GameObject lScreen = Screen("EndScreen", typeof(UI.Screens.EndScreen.EndScreen));
            Label(lScreen, "Title", "Match over");
            UI.Screens.EndScreen.EndScreen lEnd = lScreen.GetComponent<UI.Screens.EndScreen.EndScreen>();
            // The player and opponent scores come from the same helper, named PlayerScore and
            // OpponentScore.
            Set(lEnd, "_player1Container", ScoreContainer(lScreen, "PlayerScore"));
            Set(lEnd, "_player2Container", ScoreContainer(lScreen, "OpponentScore"));
            Set(lEnd, "_quitButton", UIButton(lScreen, "QuitButton", "Quit"));
            return lScreen;
        }

        private static EndScreenPlayerContainer ScoreContainer(GameObject pParent, string pName)
        {
            EndScreenPlayerContainer lContainer = Child(pParent, pName, typeof(EndScreenPlayerContainer)).GetComponent<EndScreenPlayerContainer>();
            Set(lContainer, "_playerName", Child(lContainer.gameObject, "Name", typeof(TMPro.TextMeshProUGUI)).GetComponent<TMPro.TextMeshProUGUI>());
            TMPro.TextMeshProUGUI lCounter = Child(lContainer.gameObject, "Money", typeof(TMPro.TextMeshProUGUI)).GetComponent<TMPro.TextMeshProUGUI>();
            // Each counter shows "0" until it is updated, and the container gets 0.05 s per unit
            // and a _maxDuration of 3 s.
            lCounter.text = "0";
            Set(lContainer, "_counterText", lCounter);
            Set(lContainer, "_counterDelayPerUnit", 0.05f);
            Set(lContainer, "_maxDuration", 3f);
            return lContainer;
        }

        private static GameObject VIPPassScreen()
        {
            GameObject lScreen = Screen("VIPPassScreen", typeof(BattlePass));
            Label(lScreen, "Title", "VIP Pass");
            Label(lScreen, "Reward", "Season rewards");
            Set(lScreen.GetComponent<BattlePass>(), "_QuitBtn", UIButton(lScreen, "QuitButton", "Quit"));
            return lScreen;
        }

        #endregion

        #region Popups

        /// <summary>A popup with its close button and Open and Close states (PopupAnim ends the Close).</summary>
        private static GameObject Popup(string pName, string pTitle)
        {
            // The specific popup component is added by the caller afterwards, so it and Popup sit
            // on the same object.
            GameObject lPopup = Prefab(pName, typeof(RectTransform), typeof(Canvas), typeof(Popup));
            States(lPopup, ("Open", POPUP_ANIM, null), ("Close", POPUP_ANIM, ScriptableObject.CreateInstance<PopupAnim>()));
            Label(lPopup, "Title", pTitle);
            Set(lPopup.GetComponent<Popup>(), "_CloseButton", UIButton(lPopup, "CloseButton", "X"));
            return lPopup;
        }

        private static GameObject SettingsPopup()
        {
            GameObject lPopup = Popup("SettingsPopup", "Settings");
            lPopup.AddComponent<SettingsPopup>();
            Set(lPopup.GetComponent<SettingsPopup>(), "_VolumeSetting", Slider(lPopup, "VolumeSlider", "Volume"));
            Set(lPopup.GetComponent<SettingsPopup>(), "_SFXSetting", Slider(lPopup, "SfxSlider", "Sound effects"));
            Set(lPopup.GetComponent<SettingsPopup>(), "_TutoButton", UIButton(lPopup, "TutorialButton", "Tutorial"));
            return lPopup;
        }

        private static Slider Slider(GameObject pParent, string pName, string pLabel)
        {
            // Names derive from pName: "VolumeSlider" gives a VolumeSliderSetting object holding a
            // Slider named VolumeSlider, and that Slider is returned for the popup's field.
            GameObject lSetting = Child(pParent, pName + "Setting", typeof(SliderSetting));
            Label(lSetting, "Label", pLabel);
            Slider lSlider = Child(lSetting, pName, typeof(Slider)).GetComponent<Slider>();
            Set(lSetting.GetComponent<SliderSetting>(), "_Component", lSlider);
            return lSlider;
        }

        private static GameObject TasksPopup()
        {
            GameObject lPopup = Popup("TasksPopup", "Tasks");
            TasksPopup lTasks = lPopup.AddComponent<TasksPopup>();
            GameObject lDaily = Child(lPopup, "DailyTasks");
            // Daily and pass tasks sit in separate containers, each holding two fixed labels.
            Label(lDaily, "Task1", "Win 1 match");
            Label(lDaily, "Task2", "Reroll 5 cards");
            GameObject lPass = Child(lPopup, "PassTasks");
            Label(lPass, "Task1", "Win 10 matches");
            Label(lPass, "Task2", "Place 50 cards on gold stands");
            Set(lTasks, "_DailyTasksContainer", lDaily);
            Set(lTasks, "_PassTasksContainer", lPass);
            Set(lTasks, "_ToDailyButton", UIButton(lPopup, "DailyButton", "Daily"));
            Set(lTasks, "_ToPassButton", UIButton(lPopup, "PassButton", "Pass"));
            return lPopup;
        }

        #endregion
    }
}
