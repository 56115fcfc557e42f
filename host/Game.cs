using System;
using Com.BriroRex.Titan.Host.Scenes;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Com.BriroRex.Titan.Host
{
    /// <summary>
    /// Unity's part: a fresh world with the scene builders, started at the boot scene, run frame by
    /// frame.
    /// </summary>
    public static class Game
    {
        #region Variables

        public const float FRAME = 1f / 60f;

        public static bool QuitRequested { get; private set; }

        /// <summary>Where a match is hosted and joined (--address, --port).</summary>
        public static string Address { get; set; } = "127.0.0.1";
        public static int Port { get; set; } = 7777;

        /// <summary>While a match is connected, game time runs at most this many times the wall clock (--speed).</summary>
        public static float Speed { get; set; } = 1f;

        private static readonly System.Diagnostics.Stopwatch _wall = new System.Diagnostics.Stopwatch();
        private static double _gameTime;

        #endregion

        #region Methods

        /// <summary>Starts the program at the "Intro" scene, as Unity starts the first scene of the build.</summary>
        public static void Start(string pDataPath)
        {
            EngineLoop.Reset();
            Build.Reset();
            Assets.Reset();
            MainMenuScene.Reset();
            GameScene.Reset();
            FtueScene.Reset();
            QuitRequested = false;

            // Unity's editor runs in the project folder, where the scripts find "Assets/...".
            System.IO.Directory.SetCurrentDirectory(AppContext.BaseDirectory);
            Application.persistentDataPath = pDataPath;
            Application.quitting = () => QuitRequested = true;
            Screen.width = 1080;
            Screen.height = 1920;

            SceneManager.RegisterBuilder("Intro", IntroScene.Build);
            SceneManager.RegisterBuilder("FTUE", FtueScene.Build);
            SceneManager.RegisterBuilder("MainMenu", MainMenuScene.Build);
            SceneManager.RegisterBuilder("Game", GameScene.Build);

            SceneManager.LoadScene("Intro");
            EngineLoop.Frame(0f);
        }

        /// <summary>Runs pSeconds of game time in frames of 1/60 s; stops early once pUntil holds.</summary>
        public static bool Run(float pSeconds, Func<bool> pUntil = null)
        {
            int lFrames = Mathf.RoundToInt(pSeconds / FRAME);
            for (int i = 0; i < lFrames && !QuitRequested; i++)
            {
                if (pUntil != null && pUntil()) return true;
                KeepPace();
                EngineLoop.Frame(FRAME);
            }
            return pUntil != null && pUntil();
        }

        /// <summary>While a match is connected, waits so that game time stays within Speed times the wall clock.</summary>
        private static void KeepPace()
        {
            if (Unity.Netcode.NetworkManager.Singleton == null || !Unity.Netcode.NetworkManager.Singleton.IsListening)
            {
                _wall.Reset();
                return;
            }
            if (!_wall.IsRunning || _wall.Elapsed.TotalSeconds * Speed > _gameTime + 0.25)
            {
                _wall.Restart();
                _gameTime = 0;
            }
            _gameTime += FRAME;
            double lAhead = _gameTime / Speed - _wall.Elapsed.TotalSeconds;
            if (lAhead > 0) System.Threading.Thread.Sleep(TimeSpan.FromSeconds(lAhead));
        }

        /// <summary>Quits as Application.Quit does: OnApplicationQuit to every object.</summary>
        public static void Quit()
        {
            if (!QuitRequested) Application.Quit();
        }

        public static string SceneName => SceneManager.GetActiveScene().name;

        #endregion
    }
}
