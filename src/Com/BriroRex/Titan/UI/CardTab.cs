/*
 * Shows four card collections as lists of slots, each filled from the matching sprite list in the
 * save manager when the component starts. SetUpCollection maps slot i to sprite i, disables slots
 * beyond the sprite count and highlights the first slot. Each Select method stores the sprite at
 * an index as that collection's saved choice. It then clears all highlights through
 * ReloadSelectedSlot before lighting one, so at most one slot per list is lit.
 */
using System.Collections.Generic;
using Com.BriroRex.Titan.Save;
using UnityEngine;
using UnityEngine.UI;

namespace Com.BriroRex.Titan.UI
{
    public class CardTab : MonoBehaviour
    {
        #region Variables

        #region SerializeField

        [SerializeField] private List<CardSlot> _collectionStar;

        [SerializeField] private List<CardSlot> _collectionSun;

        [SerializeField] private List<CardSlot> _collectionMoon;

        [SerializeField] private List<CardSlot> _collectionCloud;

        #endregion

        #endregion

        #region Methods

        protected virtual void Start()
        {
            SetUpCollection(_collectionStar, SaveManager.Instance.collectionStar);
            SetUpCollection(_collectionCloud, SaveManager.Instance.collectionCloud);
            SetUpCollection(_collectionSun, SaveManager.Instance.collectionSun);
            SetUpCollection(_collectionMoon, SaveManager.Instance.collectionMoon);
        }

        protected void SetUpCollection(List<CardSlot> pCollectionOnScreenList, List<Sprite> pSpriteList)
        {
            for (int i = 0; i < pCollectionOnScreenList.Count; i++)
            {
                // Example: with 5 slots and 3 sprites, slots 0 to 2 get sprites and slots 3 and 4
                // are disabled; sprites beyond the slot count are never shown.
                if (i > pSpriteList.Count - 1)
                {
                    pCollectionOnScreenList[i].Disable();
                }
                else
                {
                    pCollectionOnScreenList[i].SetView(pSpriteList[i]);
                }
            }

            // The first slot is highlighted even when it was disabled for lack of sprites; an
            // empty slot list is skipped to avoid an index error.
            ReloadSelectedSlot(pCollectionOnScreenList);

            if (pCollectionOnScreenList.Count != 0)
                pCollectionOnScreenList[0].SetSelected(true);
        }

        protected void ReloadSelectedSlot(List<CardSlot> pCardSlots)
        {
            foreach (CardSlot lSlot in pCardSlots)
            {
                lSlot.SetSelected(false);
            }
        }

        public void SelectStar(int pIndex)
        {
            // pIndex indexes both the save list and the slot list, which match because slot i was
            // given sprite i.
            SaveManager.Instance.SelectedStarSkin = SaveManager.Instance.collectionStar[pIndex];

            ReloadSelectedSlot(_collectionStar);
            _collectionStar[pIndex].SetSelected(true);
        }

        public void SelectSun(int pIndex)
        {
            SaveManager.Instance.SelectedSunSkin = SaveManager.Instance.collectionSun[pIndex];

            ReloadSelectedSlot(_collectionSun);
            _collectionSun[pIndex].SetSelected(true);
        }

        public void SelectMoon(int pIndex)
        {
            SaveManager.Instance.SelectedMoonSkin = SaveManager.Instance.collectionMoon[pIndex];

            ReloadSelectedSlot(_collectionMoon);
            _collectionMoon[pIndex].SetSelected(true);
        }

        public void SelectCloud(int pIndex)
        {
            SaveManager.Instance.SelectedCloudSkin = SaveManager.Instance.collectionCloud[pIndex];

            ReloadSelectedSlot(_collectionCloud);
            _collectionCloud[pIndex].SetSelected(true);
        }

        #endregion
    }
}
