/*
 * A selector button that, when clicked, raises the static onClick event with its MenuScreen and
 * plays the click sound. SwipingMenu instantiates these, sets Icon, Text and MenuScreen, and
 * listens to switch to that screen.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Com.BriroRex.Titan.UI.Screens
{
    public class SelectorButton : MonoBehaviour
    {
        /// <summary>
        /// Static and shared by every SelectorButton; SwipingMenu clears all of its listeners on
        /// destroy.
        /// </summary>
        public static UnityEvent<GameObject> onClick = new UnityEvent<GameObject>();

        public GameObject MenuScreen;

        [SerializeField]
        private Image _Image;

        [SerializeField]
        private Text _Text;

        private void Start()
        {
            GetComponent<Button>().onClick.AddListener(() =>
            {
                onClick.Invoke(MenuScreen);
                AudioManager.instance.PlaySfx(AudioManager.instance.sfxList.ClicButton,1f,1f,0.05f,false);
            });
        }

        public Sprite Icon
        {
            get { return _Image.sprite; }
            set { _Image.sprite = value; }
        }

        public string Text
        {
            get { return _Text.text; }
            set { _Text.text = value; }
        }

        private void OnDestroy()
        {
            GetComponent<Button>().onClick.RemoveAllListeners();
        }
    }
}
