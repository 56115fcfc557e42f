/*
 * Adds avatar-frame and avatar slot lists, filled from the save manager's sprite lists when the
 * tab starts. This Start does not call the base one, so the four base collections are not filled
 * here. SetAvatar and SetAvatarFrame store the chosen sprite and move the highlight.
 */
using System.Collections.Generic;
using Com.BriroRex.Titan.Save;
using UnityEngine;
using UnityEngine.UI;

namespace Com.BriroRex.Titan.UI
{
    public class AvatarSkinTab : CardTab
    {
        #region Variables

        #region Serializable

        [SerializeField] private List<CardSlot> _borderCollection;
        [SerializeField] private List<CardSlot> _avatarSkin;

        #endregion

        #endregion

        #region Methods

        #region Monobehaviours

        protected override void Start()
        {
            SetUpCollection(_borderCollection, SaveManager.Instance.avatarFrames);
            SetUpCollection(_avatarSkin, SaveManager.Instance.avatars);
        }

        public void SetAvatar(int pIndex)
        {
            // pIndex indexes both the save list and the slot list, which line up because slot i
            // was given sprite i.
            SaveManager.Instance.SelectedAvatar = SaveManager.Instance.avatars[pIndex];

            ReloadSelectedSlot(_avatarSkin);
            _avatarSkin[pIndex].SetSelected(true);
        }

        public void SetAvatarFrame(int pIndex)
        {
            SaveManager.Instance.SelectedAvatarFrame = SaveManager.Instance.avatarFrames[pIndex];

            ReloadSelectedSlot(_borderCollection);
            _borderCollection[pIndex].SetSelected(true);
        }

        #endregion

        #endregion
    }
}
