using System;
using System.Collections.Generic;
#if UNITY_EDITOR
using UnityEditor;
#endif
using UnityEngine;

namespace Com.BriroRex.Titan.UI.Screens
{
    [CreateAssetMenu(fileName = "NewShopSection", menuName = "Titan/ShopSection", order = 1)]
    public class ShopSectionItem : ScriptableObject
    {
#if UNITY_EDITOR
        private void Reset()
        {
            ID = GUID.Generate().ToString().ToUpper();
            EditorUtility.SetDirty(this);
        }
#endif

        [Header("Overview")]
        public string Title;
	    public int ShopPosition = 0;
        public string ID = Guid.NewGuid().ToString().ToUpper();
	    public SectionType Type = SectionType.None;
	    
	    [Space]
        // List of all items in the section 
        public List<ShopItem> Items = new List<ShopItem>();
    }
}
