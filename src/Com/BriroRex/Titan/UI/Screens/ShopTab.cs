/*
 * A tab button that raises the static OnClick event with itself, so listeners such as Shop can
 * scroll to the Section GameObject it holds.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Com.BriroRex.Titan.UI.Screens
{
    public class ShopTab : MonoBehaviour
    {
        public static UnityEvent<ShopTab> OnClick = new UnityEvent<ShopTab>();

        [SerializeField]
        private GameObject _Section;

        public GameObject Section
        {
            get { return _Section; }
            private set { }
        }

        private void Start()
        {
            GetComponent<Button>().onClick.AddListener(() => { OnClick.Invoke(this); });
        }
    }
}
