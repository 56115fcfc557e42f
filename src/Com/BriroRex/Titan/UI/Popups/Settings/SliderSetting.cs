/*
 * Exposes an inspector-assigned Slider through a read-only Component property; the private setter
 * discards any value.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Com.BriroRex.Titan.UI.Popups.Settings
{
    public class SliderSetting : MonoBehaviour
    {
        public Slider Component
        {
            get { return _Component; }
            private set { }
        }

        [SerializeField]
        private Slider _Component;
    }
}
