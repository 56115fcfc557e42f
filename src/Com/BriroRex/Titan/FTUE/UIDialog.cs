/*
 * Dialog that animates in on Awake: after a delay, a screenshot slides from an offset back to its
 * placed position while fading in, and an optional background image fades to _bgMaxAlpha.
 */
using Com.BriroRex.PlayerScripts;
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using static Com.BriroRex.Titan.FTUE.UIDialog;

namespace Com.BriroRex.Titan.FTUE
{
    public class UIDialog : Dialog
    {
        [Header("Screenshot Polish")]
        [SerializeField] private Transform _screenShot;
        [SerializeField] private Image _screenShotImage;
        [SerializeField] private float _screenShotInDuration;
        [SerializeField] private float _screenShotDelay;
        [SerializeField] private Vector3 _startScreenShotPos;
        [SerializeField] private Ease _screenShotEase;

        [Header("Background")]
        [SerializeField] private bool _bgAnim = true;
        [SerializeField] private float _bgInDuration;
        [SerializeField] private float _bgMaxAlpha;
        [SerializeField] private Image _bgImage;



        private Vector3 _screenShotInitialPos;


        protected override void Awake()
        {
            base.Awake();

            // The placed position is stored before the offset is applied, so the tween returns to
            // where the screenshot was laid out.
            _screenShotInitialPos = _screenShot.position;
            _screenShot.position += _startScreenShotPos;
            // Only alpha is zeroed, so the image keeps its tint for the fade.
            _screenShotImage.color = new Color(_screenShotImage.color.r, _screenShotImage.color.g, _screenShotImage.color.b, 0);
            _screenShot.DOMove(_screenShotInitialPos, _screenShotInDuration).SetDelay(_screenShotDelay).SetEase(_screenShotEase);
            _screenShotImage.DOFade(1, _screenShotInDuration).SetDelay(_screenShotDelay).SetEase(_screenShotEase);

            if (_bgAnim)
            {
                _bgImage.DOFade(_bgMaxAlpha, _bgInDuration);
            }
        }
    }
}
