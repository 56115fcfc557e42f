/*
 * Keeps the camera's resting position and replays shakes from it. Each Shake stops the previous
 * shake, puts the camera back on basePosition, starts a new position shake and sets basePosition
 * again when the shake completes. basePosition is read from the transform in Awake and is public,
 * so other code can move the resting point between shakes.
 */
using DG.Tweening;
using UnityEngine;

namespace Com.BriroRex.Titan.Utils.Ease
{
    /// <summary>
    /// On the main camera: shakes it around basePosition, where the level managers place it, and
    /// leaves it there.
    /// </summary>
    public class ShakeInstance : MonoBehaviour
    {
        #region Variables

        public static ShakeInstance Instance { get; private set; }

        /// <summary>
        /// Other code must update this after moving the camera, or the next Shake snaps the camera
        /// back to the old spot.
        /// </summary>
        [HideInInspector] public Vector3 basePosition;

        private Tweener _shake;

        #endregion

        #region Methods

        private void Awake()
        {
            Instance = this;
            basePosition = transform.position;
        }

        public void Shake(float pDuration, float pStrength, int pVibrato, float pRandomness, bool pFadeOut, DG.Tweening.Ease pEase)
        {
            // Killing without completing leaves the camera at the offset where the shake stopped.
            // The next line puts it back, so shakes started in quick succession do not drift away.
            _shake?.Kill();
            transform.position = basePosition;
            // Snapping is passed as false, so offsets stay fractional. The OnComplete resets the
            // camera to basePosition in case the shake ended anywhere else.
            _shake = transform.DOShakePosition(pDuration, pStrength, pVibrato, pRandomness, false, pFadeOut).SetEase(pEase)
                .OnComplete(() => transform.position = basePosition);
        }

        private void OnDestroy()
        {
            if (Instance == this)
            {
                Instance = null;
            }
        }

        #endregion
    }
}
