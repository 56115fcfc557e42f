/*
 * Round counter display that listens to the level manager's static phase events: each gambling
 * phase start increments and shows the round number, and SetJauge sets the fill of the round gauge
 * image.
 */
using System;
using Com.BriroRex.Titan.LevelManager;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Com.BriroRex.Titan.UI
{
    public class RoundHUD : MonoBehaviour
    {
		#region Variables

		#region Serializable

		[SerializeField] private Image _roundCounterImage;
		[SerializeField] private Animator _animator;

		[SerializeField] private TMPro.TextMeshProUGUI _roundNumberTextMesh;

		#endregion

		private int _roundNumber;

		private const string TRIGGER_IN = "In";
        private const string TRIGGER_OUT = "Out";

		#endregion

		#region Methods

		#region Monobehaviours

		private void Awake()
		{
            if (Instance == null)
                Instance = this;

			NetLevelManager.OnReflexionPhaseEnd += OnReflexionPhaseEnd;
            NetLevelManager.OnGamblingPhaseStart += OnGamblingPhaseStart;

            // _roundNumber starts at 0, so 0 shows until the first gambling phase, which shows 1
            // because the increment happens before display.
            _roundNumberTextMesh.text = _roundNumber.ToString();
		}

		public void SetJauge(float pRatio)
        {
			_roundCounterImage.fillAmount = pRatio;
        }

        private void OnReflexionPhaseEnd()
        {
		}

        private void OnGamblingPhaseStart()
        {
            _roundNumberTextMesh.text = (++_roundNumber).ToString();
        }

        private void OnDestroy()
		{
			Instance = null;
			// Unsubscribing matters because the events are static and would otherwise keep calling
			// a destroyed component.
			NetLevelManager.OnReflexionPhaseEnd -= OnReflexionPhaseEnd;
			NetLevelManager.OnGamblingPhaseStart -= OnGamblingPhaseStart;
        }
		#endregion
		#endregion

		public static RoundHUD Instance;
	}
}
