/*
 * Pulls this object back along the world z axis and widens the main camera's orthographic size
 * while a gambling phase runs, then tweens both back when the phase ends. Start subscribes the two
 * movement methods to the gambling start and end events of both NetLevelManager and
 * FTUELevelManager, and OnDestroy removes the same four handlers. The position tween moves this
 * component's transform, while the size tween always targets Camera.main.
 */
using Com.BriroRex.Titan.LevelManager;
using DG.Tweening;
using UnityEngine;
using Com.BriroRex.Titan.FTUE;

namespace Com.BriroRex.PlayerScripts
{
    public class GameCamera : MonoBehaviour
    {
        /// <summary>
        /// Set by the first GameCamera whose Start runs; OnDestroy clears it.
        /// </summary>
        public static GameCamera Instance;

        [SerializeField][Header("Gambling Polish")] private float _moveInDuration;
        [SerializeField] public float _moveOutDuration;
        [SerializeField] public float _camSizeDivisor;
        [SerializeField] public float _camDezoomBonus;

        [SerializeField] private Ease _moveInEase;
        [SerializeField] private Ease _moveOutEase;

        [HideInInspector] public Vector3 startPos;
        [HideInInspector] public float startSize;

        void Start()
        {
            if (Instance == null)
            {
                Instance = this;

            }

            NetLevelManager.OnGamblingPhaseStart += MoveToGamblingPos;
            NetLevelManager.OnGamblingPhaseEnd += MoveToNormalPos;
            FTUELevelManager.OnGamblingPhaseStart += MoveToGamblingPos;
            FTUELevelManager.OnGamblingPhaseEnd += MoveToNormalPos;
        }

        private void MoveToGamblingPos()
        {
            // Captured before any tween starts so that MoveToNormalPos can return to the position
            // and size from before the gambling phase.
            startPos = transform.position;
            startSize = Camera.main.orthographicSize;
            // The pull-back distance is the world x of the screen's top-right corner divided by
            // _camSizeDivisor. For example, a corner at x 10 with a divisor of 2 moves the object
            // 5 units toward negative z.
            Vector3 topRightCornerWorldPosition = Camera.main.ScreenToWorldPoint(new Vector3(Screen.width , Screen.height , Camera.main.transform.position.z));
            transform.DOMove(transform.position + (Vector3.back * topRightCornerWorldPosition.x / _camSizeDivisor), _moveInDuration).SetEase(_moveInEase);
            // Zooms out by _camDezoomBonus over the same duration; unlike the move, this tween has
            // no ease set.
            Camera.main.DOOrthoSize(startSize + _camDezoomBonus, _moveInDuration);
        }
        private void MoveToNormalPos()
        {
            transform.DOMove(startPos, _moveOutDuration).SetEase(_moveOutEase);
            Camera.main.DOOrthoSize(startSize, _moveOutDuration);
        }

        void OnDestroy()
        {
            Instance = null;

            NetLevelManager.OnGamblingPhaseStart -= MoveToGamblingPos;
            NetLevelManager.OnGamblingPhaseEnd -= MoveToNormalPos;
            FTUELevelManager.OnGamblingPhaseStart -= MoveToGamblingPos;
            FTUELevelManager.OnGamblingPhaseEnd -= MoveToNormalPos;
        }

    }
}
