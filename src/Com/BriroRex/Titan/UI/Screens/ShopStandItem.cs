#if UNITY_EDITOR
using UnityEditor;
#endif
using UnityEngine;

namespace Com.BriroRex.Titan.UI.Screens
{
    [CreateAssetMenu(fileName = "NewShopSection", menuName = "Titan/ShopStandItem", order = 1)]
    public class ShopStandItem : ShopItem
    {
#if UNITY_EDITOR
        private void Reset()
        {
            ID = GUID.Generate().ToString().ToUpper();
            EditorUtility.SetDirty(this);
        }
#endif

        [Header("Settings")]
        public GameObject StandItem;
    }
}
