/*
 * Fills the deck row of the stands collection tab from SaveManager's standsDeck and opens a stand
 * page on request. The slot at position i shows standsDeck[i]. Replace writes a stand into that
 * list and redraws every slot. The page created by OpenSlotPage is given the tapped slot and then
 * asked to refresh its own view of the deck.
 */
using System.Collections.Generic;
using Com.BriroRex.Titan.Save;
using Com.BriroRex.Titan.UI.Screens;
using UnityEngine;

namespace Com.BriroRex.Titan.UI
{
    /// <summary>
    /// Collection tab of the stands: the deck row shows the save's stands deck, and tapping any
    /// stand opens its page.
    /// </summary>
    public class StandTab : MonoBehaviour
    {
        #region Variables

        /// <summary>
        /// Set in Awake without a duplicate check, so the last tab to wake is the one registered.
        /// </summary>
        public static StandTab Instance { get; private set; }

        [SerializeField] private List<StandSlot> _selectedStands;
        [SerializeField] private GameObject _standPagePrefab;
        [SerializeField] private Transform _pageContainer;

        public List<StandSlot> SelectedStands
        {
            get { return _selectedStands; }
        }

        #endregion

        #region Methods

        private void Awake()
        {
            Instance = this;
        }

        private void Start()
        {
            ReloadSelectedStands();
        }

        private void ReloadSelectedStands()
        {
            // The loop goes by the slot count, so standsDeck must hold at least as many entries as
            // there are slots; a shorter deck throws an index error. Extra deck entries are not
            // shown.
            for (int i = 0; i < _selectedStands.Count; i++)
            {
                _selectedStands[i].SetIcon(SaveManager.Instance.standsDeck[i]);
            }
        }

        public void OpenSlotPage(StandSlot pSlot)
        {
            // A new page is instantiated under _pageContainer on every call. Nothing here removes
            // an earlier page.
            StandPage lPage = Instantiate(_standPagePrefab, _pageContainer).GetComponent<StandPage>();
            // SetView runs before ReloadSelectedStandsView, so the page is bound to its slot
            // before it reads the deck.
            lPage.SetView(pSlot);
            lPage.ReloadSelectedStandsView();
        }

        public void Replace(int pIndex, CardItem pStand)
        {
            // This only changes the in-memory deck. SaveData does not contain standsDeck, so the
            // change is not written to save.json.
            SaveManager.Instance.standsDeck[pIndex] = pStand;
            ReloadSelectedStands();
        }

        private void OnDestroy()
        {
            if (Instance == this)
            {
                Instance = null;
            }
        }

        #endregion
    }
}
