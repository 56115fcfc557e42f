/*
 * Switches between the pass and daily task containers so that exactly one is active, with one
 * button for each view.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Com.BriroRex.Titan.UI.Popups
{
    public class TasksPopup : MonoBehaviour
    {
        [SerializeField]
        private GameObject _PassTasksContainer;

        [SerializeField]
        private Button _ToDailyButton;

        [SerializeField]
        private GameObject _DailyTasksContainer;

        [SerializeField]
        private Button _ToPassButton;

        private void Start()
        {
            // Start forces the daily view whatever active state the two containers were saved
            // with.
            _PassTasksContainer.SetActive(false);
            _DailyTasksContainer.SetActive(true);
            _ToDailyButton.onClick.AddListener(SwitchToDaily);
            _ToPassButton.onClick.AddListener(SwitchToPass);
        }

        private void SwitchToDaily()
        {
            _PassTasksContainer.SetActive(false);
            _DailyTasksContainer.SetActive(true);
        }

        private void SwitchToPass()
        {
            _PassTasksContainer.SetActive(true);
            _DailyTasksContainer.SetActive(false);
        }
    }
}
