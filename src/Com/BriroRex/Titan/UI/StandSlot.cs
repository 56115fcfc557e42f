/*
 * A stand icon slot that holds the card it shows; clicking forwards the slot to the stand tab to
 * open its page.
 */
using Com.BriroRex.Titan.UI.Screens;
using UnityEngine;
using UnityEngine.UI;

namespace Com.BriroRex.Titan.UI
{
    public class StandSlot : MonoBehaviour
    {
        #region Variables

        #region Serializable

        [SerializeField] private Image _image;

        #endregion

        #endregion

        #region Methods

        public void SetIcon(CardItem pItem)
        {
            standInfo = pItem;

            _image.sprite = standInfo.Icon;
            // Resetting to white shows the sprite untinted, undoing any earlier tint or
            // transparency.
            _image.color = Color.white;
        }

        public void ShowStandPage()
        {
            StandTab.Instance.OpenSlotPage(this);
        }

        #endregion

        #region Properties

        [HideInInspector] public CardItem standInfo;
        #endregion

    }
}
