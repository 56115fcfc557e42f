/*
 * Detail page for one stand card. SetView fills the icon, description and level from a slot, and
 * ReplaceAt puts that card into the stand tab's deck at an index and refreshes the selected-stand
 * icons. A press on the page plays its exit animation.
 */
using System.Collections.Generic;
using Com.BriroRex.Titan.UI.Screens;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Com.BriroRex.Titan.UI
{
    public class StandPage : MonoBehaviour, IPointerDownHandler
    {
        #region Variables

        #region Serializable

        [SerializeField] private Animator _animator;
        [SerializeField] private Image _image;
        [SerializeField] private TextMeshProUGUI _description;
        [SerializeField] private TextMeshProUGUI _levelText;
        [SerializeField] private Button _equipButton;

        [SerializeField] private List<StandSlot> _selectedStands;

        const string TRIGGER_SELECTOR_OUT = "SelectorOut";
        const string TRIGGER_SELECTOR_IN = "SelectorIn";
        const string TRIGGER_OUT = "Out";
        const string NIVEAU = "NIVEAU";

        #endregion

        private CardItem _cardItem;

        #endregion

        #region Methods

        public void ReloadSelectedStandsView()
        {
            for (int i = 0; i < _selectedStands.Count; i++)
            {
                // Slot i shows deck entry i, so the save manager's deck needs at least as many
                // entries as there are slots.
                _selectedStands[i].SetIcon(Save.SaveManager.Instance.standsDeck[i]);
            }
        }

        public void SetView(StandSlot pSlot)
        {
            _cardItem = pSlot.standInfo;

            if (StandTab.Instance.SelectedStands.Contains(pSlot))
            {
                // A card already in the selected stands cannot be equipped again; this class only
                // ever turns the button off, so its on state comes from the prefab.
                _equipButton.interactable= false;
            }

            _image.sprite = pSlot.standInfo.Icon;
            _description.text = pSlot.standInfo.Description;
            // Example: level 3 shows as "NIVEAU 3".
            _levelText.text = NIVEAU + " " + pSlot.standInfo.level;
		}

        public void Despawn()
        {
            Destroy(gameObject);
        }

        public void ReplaceAt(int pIndex)
        {
            StandTab.Instance.Replace(pIndex, _cardItem);
            ReloadSelectedStandsView();
            _animator.SetTrigger(TRIGGER_SELECTOR_OUT);
            // Disabled after equipping so the same card is not placed twice from this page.
            _equipButton.interactable = false;
		}

        public void OnPointerDown(PointerEventData pEventData)
        {
            _animator.SetTrigger(TRIGGER_OUT);
        }

        #endregion
    }
}
