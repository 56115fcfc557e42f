/*
 * Keeps one full-screen image alive across scenes and fades its alpha to black with StartIn or
 * back to clear with StartOut. Each call first kills any fade still running on the image. The new
 * fade therefore starts from whatever alpha the interrupted one had reached, and the two never
 * fight over the colour.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace Com.BriroRex.Titan.UI
{
    /// <summary>
    /// Persistent full-screen black image: StartIn fades the screen to black, StartOut back.
    /// </summary>
    public class FonduNoir : MonoBehaviour
    {
        #region Variables

        public static FonduNoir Instance { get; private set; }

        [SerializeField] private Image _image;
        [SerializeField] private float _inDuration = 0.5f;
        [SerializeField] private float _outDuration = 0.5f;

        #endregion

        #region Methods

        private void Awake()
        {
            // A duplicate from a reloaded scene removes itself, so only the first image ever
            // fades.
            if (Instance != null)
            {
                Destroy(gameObject);
                return;
            }
            Instance = this;
            DontDestroyOnLoad(gameObject);
        }

        public void StartIn()
        {
            // Without this kill, a StartOut called during a StartIn would leave two tweens writing
            // the image colour each frame.
            _image.DOKill();
            _image.DOFade(1f, _inDuration);
        }

        public void StartOut()
        {
            _image.DOKill();
            _image.DOFade(0f, _outDuration);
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
