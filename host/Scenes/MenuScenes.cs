using Com.BriroRex.Titan.SO;
using Com.BriroRex.Titan.UI;
using Com.BriroRex.Titan.UI.Screens;
using UnityEngine;
using UnityEngine.UI;
using static Com.BriroRex.Titan.Host.Build;

namespace Com.BriroRex.Titan.Host.Scenes
{
    /// <summary>
    /// The main menu scene: UIManager with the screens and popups of its UIPrefabsSO.
    /// </summary>
    public static class MainMenuScene
    {
        private static UIPrefabsSO _prefabs;

        public static UIPrefabsSO Prefabs => _prefabs ??= MakePrefabs();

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
            return lPrefabs;
        }

        private static GameObject MainMenu()
        {
            GameObject lScreen = Prefab("MainMenu", typeof(RectTransform), typeof(Canvas), typeof(CanvasScaler), typeof(MainMenu));
            lScreen.GetComponent<CanvasScaler>().referenceResolution = new Vector2(1080, 1920);
            Set(lScreen.GetComponent<MainMenu>(), "_SettingsButton", Child(lScreen, "SettingsButton", typeof(Image), typeof(Button)).GetComponent<Button>());
            return lScreen;
        }

        internal static void Reset()
        {
            _prefabs = null;
        }
    }

    /// <summary>
    /// The tutorial scene.
    /// </summary>
    public static class FtueScene
    {
        public static void Build()
        {
            Root("Main Camera", typeof(Camera)).tag = "MainCamera";
            EndScene();
        }
    }
}
