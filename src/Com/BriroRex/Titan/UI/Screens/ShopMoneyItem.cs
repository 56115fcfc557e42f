#if UNITY_EDITOR
using UnityEditor;
#endif
using UnityEngine;

namespace Com.BriroRex.Titan.UI.Screens
{
    [CreateAssetMenu(fileName = "NewShopSection", menuName = "Titan/ShopMoneyItem", order = 1)]
    public class ShopMoneyItem : ShopItem
    {
#if UNITY_EDITOR
        private void Reset()
        {
            ID = GUID.Generate().ToString().ToUpper();
            EditorUtility.SetDirty(this);
        }
#endif

        [Header("Settings")]
        public float Quantity;
        public GameCurrency MoneyType;
    }
}
