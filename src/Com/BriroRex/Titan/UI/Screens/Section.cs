/*
 * Holds a shop section's title Text and item container, both assigned in the inspector and exposed
 * read-only. Shop sets Title after instantiating the section prefab.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Com.BriroRex.Titan.UI.Screens
{
    public class Section : MonoBehaviour
    {
        [SerializeField]
        private Text _Title;

        public Text Title
        {
            get { return _Title; }
            private set { }
        }

        [SerializeField]
        private GameObject _ItemsContainer;

        public GameObject ItemsContainer
        {
            get { return _ItemsContainer; }
            private set { }
        }
    }
}
