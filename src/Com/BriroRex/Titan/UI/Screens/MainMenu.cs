/*
 * A UIScreen whose settings button opens the settings popup. The listener is added before
 * base.Start runs the open trigger and sound, and it is removed on destroy.
 */
using UnityEngine.Events;
using UnityEngine.UI;

namespace Com.BriroRex.Titan.UI.Screens
{
    public class MainMenu : UIScreen
    {
        [UnityEngine.SerializeField]
        private UnityEngine.UI.Button _SettingsButton;

        protected override void Start()
        {
            _SettingsButton.onClick.AddListener(() =>
            {
                UIManager.LoadPopup(UIManager.Instance.UIPrefabs.SettingsPopup);
            });

            base.Start();
        }

        private void OnDestroy()
        {
            _SettingsButton.onClick.RemoveAllListeners();
        }
    }
}
