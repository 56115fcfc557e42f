using UnityEngine;

namespace Com.BriroRex.Titan.SO
{
    /// <summary>
    /// The screens and popups UIManager instantiates, and the scenes the menus load.
    /// </summary>
    [CreateAssetMenu(fileName = "UIPrefabs", menuName = "Titan/UIPrefabs")]
    public class UIPrefabsSO : ScriptableObject
    {
        [Header("Screens")]
        public GameObject MainMenu;
        public GameObject EndScreen;
        public GameObject VIPPassScreen;
        public GameObject CollectionScreen;

        [Header("Popups")]
        public GameObject SettingsPopup;
        public GameObject TasksPopup;

        [Header("Scenes")]
        public string GameSceneName = "Game";
        public string TutoSceneName = "FTUE";
    }
}
