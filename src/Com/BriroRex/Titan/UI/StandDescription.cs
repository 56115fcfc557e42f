/*
 * Text popup for a stand that plays its disappear animation when pressed anywhere on it.
 */
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Com.BriroRex.Titan.UI
{
    public class StandDescription : MonoBehaviour, IPointerDownHandler
    {
        #region Variables

        #region Serializable

        [SerializeField] private TextMeshProUGUI _standDescriptionTextMesh;
        [SerializeField] private Animator _animator;

        /// <summary>
        /// Must match a trigger name in the Animator controller.
        /// </summary>
        const string TRIGGER_DISAPPEAR = "Disappear";

        #endregion

        private bool _down = false;

        #endregion

        #region Methods

        public void SetText(string pText)
        {
            _standDescriptionTextMesh.text = pText;
        }

        public void SetDisappear()
        {
            _animator.SetTrigger(TRIGGER_DISAPPEAR);
        }

        public void CallDestroy()
        {
            Destroy(gameObject);
        }

        public void OnPointerDown(PointerEventData pEventData)
        {
            // A press only starts the animation; the object stays until CallDestroy is invoked,
            // which this class never does on its own.
            SetDisappear();
        }

        #endregion
    }
}
