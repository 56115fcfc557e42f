using Com.BriroRex.Titan.Save;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Com.BriroRex.Titan.UI
{
    public class ProfileInGame : MonoBehaviour
    {
		#region Variables

		#region Serializable

		[SerializeField] private Image _avatar;
		[SerializeField] private Image _avatarFrame;
		[SerializeField] private TextMeshProUGUI _avatarName;

		#endregion
		#endregion

		// Start is called once before the first execution of Update after the MonoBehaviour is created
		void Start()
        {
            _avatar.sprite = SaveManager.Instance.SelectedAvatar;
            _avatarFrame.sprite = SaveManager.Instance.SelectedAvatarFrame;
            _avatarName.text = SaveManager.Instance.SelectName;
		}
    }
}
