using Com.BriroRex.Titan.UI;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using static Com.BriroRex.Titan.Host.Build;

namespace Com.BriroRex.Titan.Host.Scenes
{
    /// <summary>
    /// The match scene and its prefabs.
    /// </summary>
    public static class GameScene
    {
        #region Prefabs

        private static GameObject _profile;

        /// <summary>The player's profile in the HUD: avatar, frame and name.</summary>
        public static GameObject Profile => _profile ??= MakeProfile();

        private static GameObject MakeProfile()
        {
            GameObject lProfile = Prefab("Profile", typeof(RectTransform), typeof(ProfileInGame));
            ProfileInGame lComponent = lProfile.GetComponent<ProfileInGame>();
            Set(lComponent, "_avatar", Child(lProfile, "Avatar", typeof(Image)).GetComponent<Image>());
            Set(lComponent, "_avatarFrame", Child(lProfile, "AvatarFrame", typeof(Image)).GetComponent<Image>());
            Set(lComponent, "_avatarName", Child(lProfile, "Name", typeof(TextMeshProUGUI)).GetComponent<TextMeshProUGUI>());
            return lProfile;
        }

        internal static void Reset()
        {
            _profile = null;
        }

        #endregion
    }
}
