/*
 * Keeps one tab shown by showing the chosen one and hiding every other listed tab; the first
 * listed tab opens on start.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Com.BriroRex.Titan.UI
{
    public class TabSystem : MonoBehaviour
    {
        #region Variables

        #region Serializable

        [SerializeField] private List<Tab> _tabs;

        #endregion

        private Tab _activeTab;

        #endregion

        #region Methods

        #region Monobehaviours

        private void Start()
        {
            // Requires at least one tab in the list.
            SetActiveTab(_tabs[0]);
        }

        public void SetActiveTab(Tab pTab)
        {
            _activeTab = pTab;
            pTab.ShowTab();

            foreach (Tab lOtherTab in _tabs)
            {
                // pTab need not be in the list; if it is not, every listed tab is hidden.
                if (lOtherTab != _activeTab)
                {
                    lOtherTab.HideTab();
                }
            }
        }

        #endregion

        #endregion
    }
}
