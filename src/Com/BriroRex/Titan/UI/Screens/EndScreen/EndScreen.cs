using System;
using UnityEngine;
using UnityEngine.UI;

namespace Com.BriroRex.Titan.UI.Screens.EndScreen
{
    /// <summary>
    /// Shown after the last round: counts up both players' money and plays the end music; its quit
    /// button raises OnQuitMatch.
    /// </summary>
    public class EndScreen : UIScreen
    {
        #region Variables

        /// <summary>The local player's money at the end of the match.</summary>
        public static int player1Score;
        /// <summary>The opponent's money at the end of the match.</summary>
        public static int player2Score;

        public static event Action OnQuitMatch;

        [SerializeField] private EndScreenPlayerContainer _player1Container;
        [SerializeField] private EndScreenPlayerContainer _player2Container;
        [SerializeField] private Button _quitButton;

        #endregion

        #region Methods

        protected override void Start()
        {
            base.Start();

            _player1Container.StartCounter(player1Score);
            _player2Container.StartCounter(player2Score);

            AudioManager.instance.PlayMusic(AudioManager.instance.musicList.EndGame);

            _quitButton.onClick.AddListener(QuitMatch);
        }

        private void QuitMatch()
        {
            OnQuitMatch?.Invoke();
        }

        private void OnDestroy()
        {
            _quitButton.onClick.RemoveListener(QuitMatch);
        }

        #endregion
    }
}
