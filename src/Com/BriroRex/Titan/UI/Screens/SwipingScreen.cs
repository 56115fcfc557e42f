/*
 * Describes one swipe page: its name, selector icon and top container, exposed read-only for
 * SwipingMenu. SwipeToThis raises the static OnSwipe event with this GameObject, so SwipingMenu
 * switches to it, and plays the slide sound.
 */
using UnityEngine;
using UnityEngine.Events;

namespace Com.BriroRex.Titan.UI.Screens
{
    public class SwipingScreen : MonoBehaviour
    {
        /// <summary>
        /// Static, so one event serves every SwipingScreen; Shop calls SwipeToThis when a buy
        /// button is clicked.
        /// </summary>
        public static UnityEvent<GameObject> OnSwipe { get; private set; } = new UnityEvent<GameObject>();

        [SerializeField]
        private string _ScreenName;

        [SerializeField]
        private Sprite _SelectorIcon;

        [SerializeField]
        private GameObject _TopContainer;

        public GameObject TopContainer
        {
            get { return _TopContainer; }
            private set { }
        }

        public string Name
        {
            get { return _ScreenName; }
            private set { }
        }

        public Sprite SelectorIcon
        {
            get { return _SelectorIcon; }
            private set { }
        }

        public void SwipeToThis()
        {
            OnSwipe.Invoke(gameObject);
            AudioManager.instance.PlaySfx(AudioManager.instance.sfxList.WhooshUISlide,1f,1f,0.05f,false);
        }
    }
}
