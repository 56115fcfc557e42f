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
                EngineLoop.Frame(FRAME);
            }
            return pUntil != null && pUntil();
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
