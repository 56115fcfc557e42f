/*
 * Tutorial version of the stand reroll handle. It ignores clicks while FTUEDisableCollider's flag
 * is set or a roll is running. FTUEActivateCollider re-enables clicks and spawns a pointing hand
 * over the ball. When the tutorial player's reroll event fires, the hand is destroyed and
 * TaskCompleted is raised, and OnDestroy removes the subscriptions and any leftover hand.
 */
using Com.BriroRex.Titan.FTUE;
using System;
using UnityEngine;

namespace Com.BriroRex.Titan.PlayerScripts
{
    public class FTUERerollStand : StandRerollHandle
    {
        [SerializeField] private GameObject _handTuto;
        [SerializeField] private int _zIndex = 9;
        [SerializeField] private float _angle = 23;
        [SerializeField] protected Transform m_ball;

        [HideInInspector] public Transform canvas;

        private RectTransform _handTutoInstance;
        private bool _isDisabled;

        private void Start()
        {
            transform.position = m_pos;
            FTUEPlayer.OnPlayerStandsReroll += OnPlayerRerollStand;
            FTUELevelManager.OnGamblingPhaseEnd += TriggerDisappear;
            m_textMesh.text = GamblingManager.standsRerollPrice.ToString();
        }

        protected override void OnMouseDown()
        {
            if (_isDisabled || m_rolling) return;
            
            base.OnMouseDown();
        }

        public void FTUEActivateCollider()
        {
            // Clears the rolling flag and both disabled flags so a click is accepted again.
            m_rolling = false;
            _isDisabled = false;
            _disabled = false;
            m_sphereCollider.enabled = true;
            m_textMesh.text = GamblingManager.standsRerollPrice.ToString();

            _handTutoInstance = Instantiate(_handTuto, canvas).GetComponent<RectTransform>();
            // The hand is placed over the ball's x and z, with _zIndex as its world y, and is
            // tilted _angle degrees about the forward axis.
            _handTutoInstance.position = new Vector3(m_ball.position.x, _zIndex, m_ball.position.z);
            _handTutoInstance.rotation *= Quaternion.AngleAxis(_angle, Vector3.forward);
        }

        public void FTUEDisableCollider()
        {
            _isDisabled = true;
        }

        protected override void OnPlayerRerollStand()
        {
            base.OnPlayerRerollStand();

            // Only a reroll made while the hand is shown completes the tutorial task.
            if(_handTutoInstance != null)
            {
                Destroy(_handTutoInstance.gameObject);
                TaskCompleted?.Invoke();
            }
        }

        private void OnDestroy()
        {
            FTUEPlayer.OnPlayerStandsReroll -= OnPlayerRerollStand;
            FTUELevelManager.OnGamblingPhaseEnd -= TriggerDisappear;

            if(_handTutoInstance != null)
            {
                Destroy(_handTutoInstance.gameObject);
            }
        }
    }
}
