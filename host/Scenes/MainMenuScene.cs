using System.Collections.Generic;
using Com.BriroRex.Titan.SO;
using Com.BriroRex.Titan.UI;
using Com.BriroRex.Titan.UI.Popups;
using Com.BriroRex.Titan.UI.Popups.Settings;
using Com.BriroRex.Titan.UI.Screens;
using UnityEngine;
using UnityEngine.UI;
using static Com.BriroRex.Titan.Host.Build;

namespace Com.BriroRex.Titan.Host.Scenes
{
    /// <summary>
    /// The main menu scene: UIManager, whose UIPrefabsSO holds the screens and popups below.
    /// </summary>
    public static class MainMenuScene
    {
        #region Variables

        private const float SCREEN_ANIM = 0.3f;
        private const float POPUP_ANIM = 0.2f;

        private static UIPrefabsSO _prefabs;

        public static UIPrefabsSO Prefabs => _prefabs ??= MakePrefabs();

        #endregion

        #region Scene

        public static void Build()
        {
            Set(Root("UIManager", typeof(UIManager)).GetComponent<UIManager>(), "_ScreensPrefabs", Prefabs);
            Root("Main Camera", typeof(Camera)).tag = "MainCamera";
            EndScene();
        }

        private static UIPrefabsSO MakePrefabs()
        {
            UIPrefabsSO lPrefabs = ScriptableObject.CreateInstance<UIPrefabsSO>();
            lPrefabs.MainMenu = MainMenu();
            lPrefabs.SettingsPopup = SettingsPopup();
            lPrefabs.TasksPopup = TasksPopup();
            lPrefabs.CollectionScreen = CollectionScreen();
            lPrefabs.VIPPassScreen = VIPPassScreen();
            return lPrefabs;
        }

        internal static void Reset()
        {
            _prefabs = null;
        }

        #endregion

        #region Screens

        /// <summary>A screen: a canvas scaled from 1080 x 1920, with Open and Close states (ScreenAnim ends the Close).</summary>
        private static GameObject Screen(string pName, params System.Type[] pComponents)
        {
            GameObject lScreen = Prefab(pName, typeof(RectTransform), typeof(Canvas), typeof(CanvasScaler));
            lScreen.GetComponent<CanvasScaler>().referenceResolution = new Vector2(1080, 1920);
            foreach (System.Type lType in pComponents) lScreen.AddComponent(lType);
            States(lScreen, ("Open", SCREEN_ANIM, null), ("Close", SCREEN_ANIM, ScriptableObject.CreateInstance<ScreenAnim>()));
            return lScreen;
        }

        private static GameObject MainMenu()
        {
            GameObject lScreen = Screen("MainMenu", typeof(MainMenu));
            Set(lScreen.GetComponent<MainMenu>(), "_SettingsButton", UIButton(lScreen, "TopSettingsButton", "Settings"));

            GameObject lMenu = Child(lScreen, "SwipingMenu", typeof(SwipingMenu));
            GameObject lLeft = Child(lMenu, "LeftScreens");
            GameObject lShown = Child(lMenu, "ShownScreen");
            GameObject lRight = Child(lMenu, "RightScreens");
            GameObject lSelectors = Child(lMenu, "Selectors");

            List<SwipingScreen> lScreens = new List<SwipingScreen> { ShopScreen(lLeft), HomeScreen(lShown), SwipingScreen(lRight, "Events") };
            Label(lScreens[2].TopContainer, "Soon", "Events are coming soon");

            SwipingMenu lSwiping = lMenu.GetComponent<SwipingMenu>();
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
            GameObject lObject = Child(pParent, pName + "Screen", typeof(SwipingScreen));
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
            Set(lButton.GetComponent<SelectorButton>(), "_Text", Label(lButton, "Label", ""));
            return lButton;
        }

        private static SwipingScreen HomeScreen(GameObject pParent)
        {
            SwipingScreen lScreen = SwipingScreen(pParent, "Home", typeof(Home));
            GameObject lContent = lScreen.TopContainer;
            Home lHome = lScreen.GetComponent<Home>();
            Set(lHome, "_PlayButton", UIButton(lContent, "PlayButton", "Play"));
            Set(lHome, "_SettingsButton", UIButton(lContent, "SettingsButton", "Settings"));
            Set(lHome, "_TasksButton", UIButton(lContent, "TasksButton", "Tasks"));
            Set(lHome, "_CollectionButton", UIButton(lContent, "CollectionButton", "Collection"));
            Button lVip = UIButton(lContent, "VIPPassButton", "VIP Pass", typeof(VIPPassBtn));
            Set(lVip.GetComponent<VIPPassBtn>(), "_Button", lVip);
            return lScreen;
        }

        private static SwipingScreen ShopScreen(GameObject pParent)
        {
            SwipingScreen lScreen = SwipingScreen(pParent, "Shop");
            Label(lScreen.TopContainer, "Title", "Shop");
            return lScreen;
        }

        private static GameObject CollectionScreen()
        {
            GameObject lScreen = Screen("CollectionScreen", typeof(CGUScreen));
            Label(lScreen, "Title", "Collection");
            Set(lScreen.GetComponent<CGUScreen>(), "_NextButton", UIButton(lScreen, "NextButton", "Back"));
            return lScreen;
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
