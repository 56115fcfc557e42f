/*
 * Scene-persistent UI manager that tracks one current screen and a list of open popups in static
 * state. The first instance loads the main menu and survives scene loads. The end-of-game event
 * swaps in the end screen, and quitting a match disconnects and returns to the menu. LaunchGame
 * clears the screen, loads the game scene asynchronously and joins a lobby once loading completes.
 * A static flag guards it so it runs once per match.
 */
using System.Collections.Generic;
using Com.BriroRex.Titan.Network;
using Com.BriroRex.Titan.LevelManager;
using Com.BriroRex.Titan.SO;
using UnityEngine;
using UnityEngine.SceneManagement;
using Com.BriroRex.Titan.UI.Screens;
using Com.BriroRex.Titan.UI.Screens.EndScreen;
using Com.BriroRex.Titan.UI.Popups;

namespace Com.BriroRex.Titan.UI
{
    public class UIManager : MonoBehaviour
    {
		#region Variables

		#region Serializable

		[SerializeField] private UIPrefabsSO _ScreensPrefabs;
		/// <summary>
		/// The setter discards values, so the property only exposes the serialized asset.
		/// </summary>
		public UIPrefabsSO UIPrefabs { get => _ScreensPrefabs; private set {} }

        public static List<GameObject> CurrentPopups { get; private set; } = new List<GameObject>();

		/// <summary>
		/// Set by LaunchGame and cleared only after quitting a match, so repeated launch requests
		/// in between are ignored.
		/// </summary>
		private static bool _isGameAlreadyLaunched = false;
		#endregion

		public static UIManager Instance { get; private set; }
        public static GameObject CurrentScreen { get; private set; }

        public const string CLOSE_TRIGGER = "Close";
		public const string OPEN_TRIGGER = "Open";

		#endregion

		#region Methods

		#region Monobehaviours

		private void Awake()
        {
            if (Instance != null)
            {
                // A later instance shows the main menu using the surviving instance's prefabs and
                // removes itself, leaving one subscriber to the events.
                LoadScreen(Instance._ScreensPrefabs.MainMenu);
                Destroy(gameObject);
                return;
            }

            Instance = this;

            NetLevelManager.OnGameEnd += LoadEndScreen;
			EndScreen.OnQuitMatch += OnQuitMatch;

            LoadScreen(_ScreensPrefabs.MainMenu);
            DontDestroyOnLoad(gameObject);
		}

        private async void LoadEndScreen()
        {
			LoadScreen(_ScreensPrefabs.EndScreen);
        }

        private async void OnQuitMatch()
		{
            // The disconnect is awaited before the menu loads and before the flag is reset, so a
            // new launch is accepted only after the disconnect finishes.
            await MatchMaking.Instance.Disconnect();
			LoadScreen(_ScreensPrefabs.MainMenu);

            AudioManager.instance.FadeOutMusic(AudioManager.instance.musicList.EndGame, 0.5f);
            AudioManager.instance.FadeInMusic(AudioManager.instance.musicList.Menu, 0.5f, 1, true);
			_isGameAlreadyLaunched = false;
		}
		public static void LoadScene(string pSceneName)
		{
            SceneManager.LoadScene(pSceneName);
        }

        public static void LaunchGame()
        {
            if(_isGameAlreadyLaunched)
            {
                return;
            }

            _isGameAlreadyLaunched = true;

            ClearScreen();

            SceneManager.LoadSceneAsync(Instance._ScreensPrefabs.GameSceneName).completed += JoinLobby;
        }

        private static void JoinLobby(AsyncOperation pOperation)
        {
            Debug.Log("JoinLobby");
            MatchMaking.Instance.CreateOrJoinLobby();
        }

        public static void LoadScreen(GameObject pScreen)
        {
            if (CurrentScreen != null) 
            {
                // The old screen is asked to close rather than destroyed here; it needs a UIScreen
                // component.
                CurrentScreen.GetComponent<UIScreen>().Close();
            }

            CurrentScreen = Instantiate(pScreen);
        }

        public static void ClearScreen()
        {
            ClearPopups(); // Popups depend on the screen => child of the current screen => deleted along it;
            Destroy(CurrentScreen);
            // Nulling prevents the next LoadScreen from calling Close on a destroyed screen.
            CurrentScreen = null;
        }

        public static void LoadPopup(GameObject pPopup)
        {
            CurrentPopups.Add(Instantiate(pPopup));
            AudioManager.instance.PlaySfx(AudioManager.instance.sfxList.ClicButton, 1, 1, 0.05f);
        }

        public static void ClosePopup(GameObject pPopup)
        {
            if (CurrentPopups.IndexOf(pPopup) >= 0)
            {
                CurrentPopups.Remove(pPopup);
            }
            // Removal is skipped for popups not in the list, but the close trigger still fires;
            // the popup needs a Popup component.
            pPopup.GetComponent<Popup>().Animator.SetTrigger(CLOSE_TRIGGER);
        }

        public static void ClearPopups()
        {
            for (int i = CurrentPopups.Count - 1; i >= 0; i--) // iterates backward to prevent the popup stack to decrease after removing the first index
            {
                ClosePopup(CurrentPopups[i]);
            }
        }

        private void OnDestroy()
        {
            NetLevelManager.OnGameEnd -= LoadEndScreen;
            EndScreen.OnQuitMatch -= OnQuitMatch;

            // The check keeps a destroyed duplicate from clearing the live instance.
            if (Instance == this)
                Instance = null;
		}

		#endregion
		#endregion
	}
}
