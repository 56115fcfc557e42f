/*
 * A UIScreen whose next button loads the main menu screen. base.Start fills m_ScreensPrefabs,
 * which DoNext reads only later, on click.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Com.BriroRex.Titan.UI.Screens
{
    public class CGUScreen : UIScreen
    {
        [SerializeField] private Button _NextButton;

        protected override void Start()
        {
            _NextButton.onClick.AddListener(DoNext);
            base.Start();
        }

        private void DoNext()
        {
            UIManager.LoadScreen(m_ScreensPrefabs.MainMenu);
        }
    }
}
