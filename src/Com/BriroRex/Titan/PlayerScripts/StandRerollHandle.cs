/*
 * Runs a clickable 3D handle for rerolling stands during the gambling phase. A click only raises
 * OnReroll. The animation, sounds and cooldown start when Player.OnPlayerStandsReroll fires. The
 * collider stays off for m_rerollDuration, and then EnableCollider clears m_rolling and refreshes
 * the price text. When the gambling phase ends, the Disappear trigger is set. Disappear destroys
 * the object, and OnDestroy removes both static subscriptions.
 */
using System;
using Com.BriroRex.Titan.LevelManager;
using DG.Tweening;
using TMPro;
using UnityEngine;

namespace Com.BriroRex.Titan.PlayerScripts
{
    public class StandRerollHandle : MonoBehaviour
    {
        #region Variables
        protected static string TRIGGER_IN = "In";
        protected static string TRIGGER_OUT = "Out";
        private const string TRIGGER_DISAPPEAR = "Disappear";

        public static System.Action OnReroll;
        /// <summary>
        /// DialogManager subscribes to this to move to its next dialog part.
        /// </summary>
        public static System.Action TaskCompleted;

        [SerializeField] protected Animator m_animator;
        [SerializeField] protected Animator m_stickAnimator;
        [SerializeField] protected TextMeshPro m_textMesh;
        [SerializeField] protected SphereCollider m_sphereCollider;

        [SerializeField] protected float m_rerollDuration = 0.5f;
        [SerializeField] protected Vector3 m_pos;

        /// <summary>
        /// Once set, EnableCollider no longer turns the collider back on.
        /// </summary>
        protected bool _disabled;
        /// <summary>
        /// Blocks new clicks while a reroll is in progress.
        /// </summary>
        protected bool m_rolling;
        #endregion

        #region Getters & Setters
        #endregion

        #region Methods Unity

        private void Start()
        {
            // The position is forced to m_pos on start, whatever the scene placed it at.
            transform.position = m_pos;
            Player.OnPlayerStandsReroll += OnPlayerRerollStand;
            NetLevelManager.OnGamblingPhaseEnd += TriggerDisappear;
            // The label shows the current reroll price. It is read again after each reroll.
            m_textMesh.text = GamblingManager.standsRerollPrice.ToString();
        }

        #endregion

        #region Methods

        protected virtual void OnMouseDown()
        {
            // OnMouseDown needs an enabled collider. Clicks are therefore also blocked while the
            // collider is off.
            if (!m_rolling)OnReroll?.Invoke();    
        }

        protected virtual void OnPlayerRerollStand()
        {
            m_rolling = true;
            m_sphereCollider.enabled = false;
            m_stickAnimator.SetTrigger(TRIGGER_OUT);
            
            // EnableCollider runs after the reroll duration. For example, with 0.5 s the handle
            // becomes clickable again half a second after the reroll.
            DOVirtual.DelayedCall(m_rerollDuration, EnableCollider);
            AudioManager.instance.PlaySfx(AudioManager.instance.sfxList.RerollStand, 0.7f, 1f, 0.05f);
            
            // The end sound uses a fixed 0.5 s delay, independent of m_rerollDuration.
            DOVirtual.DelayedCall(0.5f, () =>
            {
                AudioManager.instance.PlaySfx(AudioManager.instance.sfxList.RerollEnd, 0.5f, 1f, 0.05f);
            });   
        }

        protected void SetTriggerOut()
        {
            m_animator.SetTrigger(TRIGGER_OUT);
        }
        
        public void DisableCollider()
        {
            _disabled = true;
            m_sphereCollider.enabled = false;
        }

        public void EnableCollider()
        {
            // When _disabled is set, the collider stays off, but the rolling flag and price are
            // still updated.
            if (!_disabled) m_sphereCollider.enabled = true;
            m_rolling = false;
            m_textMesh.text = GamblingManager.standsRerollPrice.ToString();
        }

        protected void TriggerDisappear()
        {
            m_animator.SetTrigger(TRIGGER_DISAPPEAR);
        }

        public void Disappear()
        {
            // Destroying the object runs OnDestroy, which removes the static subscriptions.
            Destroy(gameObject);
        }

        private void OnDestroy()
        {
            Player.OnPlayerStandsReroll -= OnPlayerRerollStand;
            NetLevelManager.OnGamblingPhaseEnd -= TriggerDisappear;
        }

        #endregion
    }
}
