/*
 * Plays the open trigger on start and routes its close button to UIManager.ClosePopup with the
 * cancel sound. On destroy it unhooks the button and removes its GameObject from
 * UIManager.CurrentPopups.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Com.BriroRex.Titan.UI.Popups
{
    public class Popup : MonoBehaviour
    {
        public Animator Animator { get; private set; }

        [SerializeField]
        private Button _CloseButton;

        private void Start()
        {
            // Animator is cached here, so it reads null until Start has run.
            Animator = GetComponent<Animator>();
            Animator.SetTrigger(UIManager.OPEN_TRIGGER);
            _CloseButton.onClick.AddListener(Close);
        }

        public void Close()
        {
            UIManager.ClosePopup(gameObject);
            AudioManager.instance.PlaySfx(AudioManager.instance.sfxList.CancelButton,1f,1f,0.05f,false);
        }

        private void OnDestroy()
        {
            _CloseButton.onClick.RemoveAllListeners();
            UIManager.CurrentPopups.Remove(gameObject);
        }
    }
}
