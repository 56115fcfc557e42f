using System;
#if UNITY_EDITOR
using UnityEditor;
#endif
using UnityEngine;

namespace Com.BriroRex.Titan.UI.Screens
{
    [CreateAssetMenu(fileName = "NewShopItem", menuName = "Titan/ShopItem", order = 1)]
    public class ShopItem : ScriptableObject
    {
#if UNITY_EDITOR
        private void Reset()
        {
            ID = GUID.Generate().ToString().ToUpper();
            EditorUtility.SetDirty(this);
        }
#endif

        [Header("Overview")]
        public string Name;
        public int Position = 0;
        public float Price;
        public Currency PriceCurrency;
        public string ID = Guid.NewGuid().ToString().ToUpper();
    }
}
