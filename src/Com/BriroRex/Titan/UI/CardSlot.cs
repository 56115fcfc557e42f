/*
 * One card slot in a collection grid: it shows a sprite, toggles a selection border, and can be
 * disabled when no sprite exists for it.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Com.BriroRex.Titan.UI
{
    public class CardSlot : MonoBehaviour
    {
        #region Variables

        #region Serializable

        [SerializeField] private Image _skinImage;
        [SerializeField] private Image _selectedBorder;
        [SerializeField] private Button _button;

        #endregion

        #endregion

        #region Methods

        #region Monobehaviours

        public void SetSelected(bool pSelected)
        {
            // Only alpha changes, so the border keeps its tint and is fully shown at 1 or hidden
            // at 0.
            _selectedBorder.color = new Color(_selectedBorder.color.r, _selectedBorder.color.g, _selectedBorder.color.b, pSelected ? 1 : 0);
        }

        public void SetView(Sprite pSprite)
        {
            _skinImage.sprite= pSprite;
        }

        public void Disable()
        {
            // Clearing the color hides the image entirely, and the button stops taking clicks.
            _skinImage.color = Color.clear;
            _button.interactable = false;
        }

        #endregion

        #endregion
    }
}
