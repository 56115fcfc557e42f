/*
 * Scene HUD that keeps a static reference to its first instance, creates the round HUD as a child
 * on wake, and spawns profile and coin HUD prefabs under itself on request. Enemy versions are
 * mirrored vertically so they sit on the opposite side of the screen.
 */
using UnityEngine;

namespace Com.BriroRex.Titan.UI
{
    public class HUD : MonoBehaviour
    {
		public static HUD Instance;

		#region Variables

		#region Serializable

		[SerializeField] private GameObject _coinHUD;
        [SerializeField] private GameObject _profile;
		[SerializeField] private GameObject _roundHUD;

		#endregion
		#endregion

		#region Methods

		#region Monobehaviours
		private void Awake()
		{
			if (Instance == null)
				Instance = this;

			Instantiate(_roundHUD, transform);
		}

		public void SpawnProfile(bool pIsEnemy)
        {
            GameObject lProfile = Instantiate(_profile, transform);
            RectTransform lProfileTransform = lProfile.GetComponent<RectTransform>();

            if (pIsEnemy)
            {
                float lAnchorsYDifference = lProfileTransform.anchorMax.y - lProfileTransform.anchorMin.y;

                float lAnchorMinY = lProfileTransform.anchorMin.y;

                // Same mirroring as CoinHUD.Setup: anchors 0.05 to 0.25 become 0.75 to 0.95.
                lProfileTransform.anchorMax = new Vector2(lProfileTransform.anchorMax.x, 1f - lAnchorMinY);
                lProfileTransform.anchorMin = new Vector2(lProfileTransform.anchorMin.x, 1f - lProfileTransform.anchorMin.y - lAnchorsYDifference);
            }
        }

        public CoinHUD SpawnCoinHUD(bool pIsEnemy)
        {
            GameObject lCoinHUD = Instantiate(_coinHUD, transform);
            CoinHUD lCoinHUDComponent = lCoinHUD.GetComponent<CoinHUD>();

            // Setup runs before the component is returned, so callers get an already positioned
            // HUD.
            lCoinHUDComponent.Setup(pIsEnemy);

            return lCoinHUDComponent;
        }

        private void OnDestroy()
		{
            Instance = null;
		}
		#endregion
		#endregion

	}
}
