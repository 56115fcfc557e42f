/*
 * One tab button and its content panel: selecting it asks the owning tab system to switch, and the
 * system calls ShowTab or HideTab to toggle the panel and the button sprite.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Com.BriroRex.Titan.UI
{
    public class Tab : MonoBehaviour
    {
		#region Variables

		#region Serializable

		[SerializeField] private TabSystem _tabSystem;

        [SerializeField] private GameObject _tabContent;
        [SerializeField] private Image _image;
        [SerializeField] private Sprite _activeSprite;
        [SerializeField] private Sprite _inactiveSprite;

		#endregion
		#endregion

		#region Methods

		public void SetActiveTab()
        {
            _tabSystem.SetActiveTab(this); 
            AudioManager.instance.PlaySfx(AudioManager.instance.sfxList.ClicButton, 1, 1, 0.05f);
        }

        public void HideTab()
        {
            _tabContent.SetActive(false);
            _image.sprite = _inactiveSprite;

            // Every hidden tab plays the click, so a switch also plays it once per other tab.
            AudioManager.instance.PlaySfx(AudioManager.instance.sfxList.ClicButton, 1, 1, 0.05f);
        }

        public void ShowTab()
        {
            _tabContent.SetActive(true);
            _image.sprite = _activeSprite;
        }

		#endregion
	}
}
