/*
 * Loading overlay that fades its canvas group from transparent to opaque when the first instance
 * wakes. On StartOut it fades back to transparent and destroys itself once that fade completes.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

namespace Com.BriroRex.Titan.UI
{
	public class MatchLoadingAnimation : MonoBehaviour
	{
		public static MatchLoadingAnimation Instance { get; private set; }

		#region Variables

		#region Serializable

		[SerializeField] private CanvasGroup _canvasGroup;
		[SerializeField] private float _inDuration;
		[SerializeField] private float _outDuration;

		#endregion
		#endregion

		#region Methods

		#region Monobehaviours

		private void Awake()
        {
            if (Instance == null)
            {
                Instance = this;
                _canvasGroup.alpha = 0;
                StartIn();
            }
        }

        public void StartIn()
        {
            _canvasGroup.DOFade(1, _inDuration);
        }
        public void StartOut()
        {
            _canvasGroup.DOFade(0, _outDuration).OnComplete(Despawn);
        }

        private void Despawn()
        {
            Destroy(gameObject);
        }

        private void OnDestroy()
		{
			// Clearing the static reference lets the next overlay created register itself and fade
			// in.
			Instance = null;
		}
		#endregion
		#endregion

	}
}
