using UnityEngine;
using UnityEngine.UI;

namespace Com.BriroRex.Titan.UI.Screens
{
    public class CGUScreen : UIScreen
    {
        [SerializeField] private Button _NextButton;

        private void DoNext()
        {
            UIManager.LoadScreen(m_ScreensPrefabs.MainMenu);
        }
    }
}
