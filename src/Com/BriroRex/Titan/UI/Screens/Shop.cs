using System.Collections;
using System.Collections.Generic;
using System.IO;
using DG.Tweening;
#if UNITY_EDITOR
using UnityEditor;
#endif
using UnityEngine;
using UnityEngine.UI;
using Com.BriroRex.Titan.Utils.Ease;

namespace Com.BriroRex.Titan.UI.Screens
{
    public class Shop : MonoBehaviour
    {
        List<ShopSectionItem> _SectionsSO;
        List<GameObject> _SectionsPrefabs;

        [SerializeField]
        private float _SmoothTPTime = 1f;

        [SerializeField]
        private GameObject _SectionPrefab;

        [SerializeField]
        private GameObject _SectionsContainer;

        [SerializeField]
        [Header("Tabs management")]
        private GameObject _ScrollContent;

        [SerializeField]
        private Scrollbar _ScrollBar;

        private bool _IsSmoothTP = false;

        private void Start()
        {
            MoneyDisplay.OnBuyClicked.AddListener(DoSwitch);
            LoadSections();
            ShopTab.OnClick.AddListener(GoToTab);
        }
        
        private void LoadSections()
        {
            // Access SO representations of the shop
            _SectionsSO = new List<ShopSectionItem>();
#if UNITY_EDITOR
            // The section files are project assets, read only in the editor.
            string[] lFiles = Directory.GetFiles("Assets/_TitanF2P/Data/Shop", "*.asset", SearchOption.TopDirectoryOnly);

            for (int i = 0; i < lFiles.Length; i++)
            {
                string lCurPath = lFiles[i];
                lCurPath = lCurPath.Replace(@"\", "/");
                _SectionsSO.Add(AssetDatabase.LoadAssetAtPath<ShopSectionItem>(lCurPath));
            }
#endif

            // Loop to set shop layout
            for (int i = 0; i < _SectionsSO.Count; i++)
            {
                ShopSectionItem lCurSection = _SectionsSO[i];
                Section lPrefabSection = Instantiate(_SectionPrefab,_SectionsContainer.transform).GetComponent<Section>();
                lPrefabSection.Title.text = lCurSection.Title;
            }
        }

        private void DoSwitch(MoneyType pMoneyType)
        {
            GetComponent<SwipingScreen>().SwipeToThis();
        }

        private void GoToTab(ShopTab pTab)
        {
            if (_IsSmoothTP)
                StopAllCoroutines();
            _IsSmoothTP = true;
            StartCoroutine(SmoothGoToTab(pTab));
        }

        private IEnumerator SmoothGoToTab(ShopTab pTab)
        {
            float lStartValue = _ScrollBar.value;
            float lTargetValue = 1 - Mathf.Abs(pTab.Section.transform.localPosition.y) / _ScrollContent.GetComponent<RectTransform>().rect.height;
            float lTime = 0;

            while (lTime <= _SmoothTPTime)
            {
                float lMult = EasingTools.EaseOutCubic(lTime / _SmoothTPTime);
                _ScrollBar.value = lStartValue + (lTargetValue - lStartValue) * lMult;
                lTime += Time.deltaTime;
                yield return null;
            }

            _IsSmoothTP = false;
        }

        void OnDestroy()
        {
            MoneyDisplay.OnBuyClicked.RemoveListener(DoSwitch);
            ShopTab.OnClick.RemoveListener(GoToTab);
        }
    }
}
