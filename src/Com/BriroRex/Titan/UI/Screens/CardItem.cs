using System;
using Com.BriroRex.Titan.PlayerScripts;
#if UNITY_EDITOR
using UnityEditor;
#endif
using UnityEngine;

namespace Com.BriroRex.Titan.UI.Screens
{
    [CreateAssetMenu(fileName = "New Shop Item", menuName = "Data/New Shop Item", order = 1)]
    public class CardItem : ScriptableObject
    {
#if UNITY_EDITOR
        private void Reset(){
            ID = GUID.Generate().ToString().ToUpper();
            EditorUtility.SetDirty(this);
        }
#endif
        [Header("Overview")]
        public string Name;
        public Sprite Icon;
        
        [Header("Details")]
        public string Description;
        public BonusOperator BonusOperator;
        public int BonusValue;
        public string ID = Guid.NewGuid().ToString().ToUpper();
        
        [Header("Settings")]
        public BonusType BonusType = BonusType.None;
        public ActionCardType ActionCardType = ActionCardType.None;
        public ActionCardSign ActionCardSign = ActionCardSign.None;

	    public int level = 1;
    }
}
