/*
 * Waits _startDelay seconds after the scene starts, then loads the main menu scene if the saved
 * data marks the tutorial as passed, and the tutorial scene otherwise.
 */
using Com.BriroRex.Titan.LevelManager;
using Com.BriroRex.Titan.Save;
using DG.Tweening;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Com.BriroRex.Titan
{
    public class IntroScript : MonoBehaviour
    {
        [SerializeField] private float _startDelay = 2f;

        [SerializeField] private string _ftueSceneName;
        [SerializeField] private string _mainMenuSceneName;

        private void Start()
        {
            DOVirtual.DelayedCall(_startDelay, StartGame);
        }

        void StartGame()
        {
            // SaveManager.Instance and its loaded data must exist by the time the delay ends.
            bool hasPassedTuto = SaveManager.Instance.saveData.passedTuto;
            SceneManager.LoadScene(hasPassedTuto ? _mainMenuSceneName : _ftueSceneName);
        }
    }
}
