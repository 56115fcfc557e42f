/*
 * A UIScreen whose quit button loads the main menu screen through UIManager; the button's
 * listeners are removed on destroy.
 */
using UnityEngine.Events;
using UnityEngine.UI;

namespace Com.BriroRex.Titan.UI.Screens
{
    public class BattlePass : UIScreen
    {
        [UnityEngine.SerializeField]
        private UnityEngine.UI.Button _QuitBtn;

        private void Start()
        {
            _QuitBtn.onClick.AddListener(() =>
            {
                UIManager.LoadScreen(UIManager.Instance.UIPrefabs.MainMenu);
            });
        }

        private void OnDestroy()
        {
            _QuitBtn.onClick.RemoveAllListeners();
        }
    }
}
