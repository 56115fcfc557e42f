// Stand-in for DOTween: real tweens, advanced each frame by a hidden DontDestroyOnLoad updater. A
// tween captures its start value when its delay ends, eases over its duration, sets the end value
// and calls OnComplete, then is killed. A tween whose target is destroyed is killed silently.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    /// <summary>
    /// The Flash eases and DOTween's internal ease values are not defined in this stub, so code
    /// that names them will not compile against it.
    /// </summary>
    public enum Ease
    {
        Unset, Linear, InSine, OutSine, InOutSine, InQuad, OutQuad, InOutQuad, InCubic, OutCubic, InOutCubic,
        InQuart, OutQuart, InOutQuart, InQuint, OutQuint, InOutQuint, InExpo, OutExpo, InOutExpo,
        InCirc, OutCirc, InOutCirc, InElastic, OutElastic, InOutElastic, InBack, OutBack, InOutBack,
        InBounce, OutBounce, InOutBounce
    }

    public enum RotateMode { Fast, FastBeyond360, WorldAxisAdd, LocalAxisAdd }

    public delegate void TweenCallback();

    public abstract class Tween
    {
        internal object target;
        internal float duration, delay, waited, elapsed, overshoot = 1.70158f;
        internal Ease ease = Ease.OutQuad;
        internal bool ignoreTimeScale, started, killed;
        internal TweenCallback onComplete;

        internal abstract void Begin();
        internal abstract void Apply(float pProgress, bool pEnd);

        public void Kill(bool complete = false)
        {
            if (killed) return;
            if (complete) Complete();
            killed = true;
        }

        void Complete()
        {
            if (!started) { started = true; Begin(); }
            killed = true;
            // As DOTween's safe mode does, an error in a tween's callback is logged and the others go on.
            try
            {
                Apply(1f, true);
                onComplete?.Invoke();
            }
            catch (Exception e) { Debug.LogException(e); }
        }

        internal void Advance(float pDelta)
        {
            if (!started)
            {
                waited += pDelta;
                if (waited < delay) return;
                pDelta = waited - delay;
                started = true;
                Begin();
            }
            elapsed += pDelta;
            if (elapsed >= duration) Complete();
            else Apply(EaseCurves.Evaluate(ease, elapsed / duration, overshoot), false);
        }
    }

    /// <summary>A tween of one value through a getter and a setter.</summary>
    public class Tweener : Tween
    {
        readonly Action _begin;
        readonly Action<float, bool> _apply;

        internal Tweener(object pTarget, float pDuration, Action pBegin, Action<float, bool> pApply)
        {
            target = pTarget; duration = pDuration; _begin = pBegin; _apply = pApply;
            DOTween.Add(this);
        }

        internal override void Begin() => _begin?.Invoke();
        internal override void Apply(float pProgress, bool pEnd) => _apply(pProgress, pEnd);
    }

    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T t, Ease ease) where T : Tween { t.ease = ease == Ease.Unset ? Ease.OutQuad : ease; return t; }
        public static T SetEase<T>(this T t, Ease ease, float overshoot) where T : Tween { t.SetEase(ease); t.overshoot = overshoot; return t; }
        public static T SetDelay<T>(this T t, float delay) where T : Tween { t.delay = delay; return t; }
        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween { t.onComplete = action; return t; }
    }

    public static class DOTween
    {
        static readonly List<Tween> s_tweens = new List<Tween>();
        static TweenUpdater s_updater;

        internal static void Add(Tween pTween)
        {
            if (!s_updater)
            {
                s_tweens.Clear();
                GameObject lObject = new GameObject("[DOTween]");
                UnityEngine.Object.DontDestroyOnLoad(lObject);
                s_updater = lObject.AddComponent<TweenUpdater>();
            }
            s_tweens.Add(pTween);
        }

        public static int Kill(object targetOrId, bool complete = false)
        {
            int lCount = 0;
            foreach (Tween lTween in s_tweens.ToArray())
                if (!lTween.killed && Equals(lTween.target, targetOrId)) { lTween.Kill(complete); lCount++; }
            return lCount;
        }

        internal static void Update()
        {
            foreach (Tween lTween in s_tweens.ToArray())
            {
                if (!lTween.killed && lTween.target is UnityEngine.Object lTarget && !lTarget) lTween.killed = true;
                if (lTween.killed) continue;
                lTween.Advance(lTween.ignoreTimeScale ? Time.unscaledDeltaTime : Time.deltaTime);
            }
            s_tweens.RemoveAll(t => t.killed);
        }

        sealed class TweenUpdater : MonoBehaviour
        {
            void Update() => DOTween.Update();
        }
    }

    public static class DOVirtual
    {
        public static Tween DelayedCall(float delay, TweenCallback callback, bool ignoreTimeScale = true) =>
            new Tweener(null, 0f, null, (p, end) => { if (end) callback(); }) { delay = delay, ignoreTimeScale = ignoreTimeScale };
    }

    internal static class EaseCurves
    {
        static float In(float x, float p) => Mathf.Pow(x, p);
        static float Out(float x, float p) => 1 - Mathf.Pow(1 - x, p);
        static float InOut(float x, float p) => x < 0.5f ? Mathf.Pow(2, p - 1) * Mathf.Pow(x, p) : 1 - Mathf.Pow(-2 * x + 2, p) / 2;

        static float OutBounce(float x)
        {
            const float n = 7.5625f, d = 2.75f;
            if (x < 1 / d) return n * x * x;
            if (x < 2 / d) return n * (x -= 1.5f / d) * x + 0.75f;
            if (x < 2.5f / d) return n * (x -= 2.25f / d) * x + 0.9375f;
            return n * (x -= 2.625f / d) * x + 0.984375f;
        }

        internal static float Evaluate(Ease pEase, float x, float s)
        {
            const float PI = Mathf.PI;
            switch (pEase)
            {
                case Ease.Linear: return x;
                case Ease.InSine: return 1 - Mathf.Cos(x * PI / 2);
                case Ease.OutSine: return Mathf.Sin(x * PI / 2);
                case Ease.InOutSine: return -(Mathf.Cos(PI * x) - 1) / 2;
                case Ease.InQuad: return In(x, 2);
                case Ease.InOutQuad: return InOut(x, 2);
                case Ease.InCubic: return In(x, 3);
                case Ease.OutCubic: return Out(x, 3);
                case Ease.InOutCubic: return InOut(x, 3);
                case Ease.InQuart: return In(x, 4);
                case Ease.OutQuart: return Out(x, 4);
                case Ease.InOutQuart: return InOut(x, 4);
                case Ease.InQuint: return In(x, 5);
                case Ease.OutQuint: return Out(x, 5);
                case Ease.InOutQuint: return InOut(x, 5);
                case Ease.InExpo: return x <= 0 ? 0 : Mathf.Pow(2, 10 * x - 10);
                case Ease.OutExpo: return x >= 1 ? 1 : 1 - Mathf.Pow(2, -10 * x);
                case Ease.InOutExpo: return x <= 0 ? 0 : x >= 1 ? 1 : x < 0.5f ? Mathf.Pow(2, 20 * x - 10) / 2 : (2 - Mathf.Pow(2, -20 * x + 10)) / 2;
                case Ease.InCirc: return 1 - Mathf.Sqrt(1 - x * x);
                case Ease.OutCirc: return Mathf.Sqrt(1 - (x - 1) * (x - 1));
                case Ease.InOutCirc: return x < 0.5f ? (1 - Mathf.Sqrt(1 - 4 * x * x)) / 2 : (Mathf.Sqrt(1 - Mathf.Pow(-2 * x + 2, 2)) + 1) / 2;
                case Ease.InElastic: return x <= 0 ? 0 : x >= 1 ? 1 : -Mathf.Pow(2, 10 * x - 10) * Mathf.Sin((x * 10 - 10.75f) * (2 * PI / 3));
                case Ease.OutElastic: return x <= 0 ? 0 : x >= 1 ? 1 : Mathf.Pow(2, -10 * x) * Mathf.Sin((x * 10 - 0.75f) * (2 * PI / 3)) + 1;
                case Ease.InOutElastic: return x <= 0 ? 0 : x >= 1 ? 1 : x < 0.5f
                    ? -(Mathf.Pow(2, 20 * x - 10) * Mathf.Sin((20 * x - 11.125f) * (2 * PI / 4.5f))) / 2
                    : Mathf.Pow(2, -20 * x + 10) * Mathf.Sin((20 * x - 11.125f) * (2 * PI / 4.5f)) / 2 + 1;
                case Ease.InBack: return (s + 1) * x * x * x - s * x * x;
                case Ease.OutBack: return 1 + (s + 1) * Mathf.Pow(x - 1, 3) + s * Mathf.Pow(x - 1, 2);
                case Ease.InOutBack:
                {
                    float s2 = s * 1.525f;
                    return x < 0.5f ? Mathf.Pow(2 * x, 2) * ((s2 + 1) * 2 * x - s2) / 2 : (Mathf.Pow(2 * x - 2, 2) * ((s2 + 1) * (x * 2 - 2) + s2) + 2) / 2;
                }
                case Ease.InBounce: return 1 - OutBounce(1 - x);
                case Ease.OutBounce: return OutBounce(x);
                case Ease.InOutBounce: return x < 0.5f ? (1 - OutBounce(1 - 2 * x)) / 2 : (1 + OutBounce(2 * x - 1)) / 2;
                default: return Out(x, 2);
            }
        }
    }

    public static class ShortcutExtensions
    {
        static Tweener To(object pTarget, float pDuration, Func<Vector3> pGet, Action<Vector3> pSet, Func<Vector3, Vector3> pEnd)
        {
            Vector3 lStart = default, lEnd = default;
            return new Tweener(pTarget, pDuration, () => { lStart = pGet(); lEnd = pEnd(lStart); },
                (p, end) => pSet(end ? lEnd : Vector3.LerpUnclamped(lStart, lEnd, p)));
        }

        static Tweener ToFloat(object pTarget, float pDuration, Func<float> pGet, Action<float> pSet, float pEnd)
        {
            float lStart = 0;
            return new Tweener(pTarget, pDuration, () => lStart = pGet(), (p, end) => pSet(end ? pEnd : lStart + (pEnd - lStart) * p));
        }

        static Tweener ToColor(object pTarget, float pDuration, Func<Color> pGet, Action<Color> pSet, Func<Color, Color> pEnd)
        {
            Color lStart = default, lEnd = default;
            return new Tweener(pTarget, pDuration, () => { lStart = pGet(); lEnd = pEnd(lStart); },
                (p, end) => pSet(end ? lEnd : lStart + (lEnd - lStart) * p));
        }

        /// <summary>
        /// In this stub, snapping is ignored. DOTween rounds the tweened values to integers when
        /// snapping is true.
        /// </summary>
        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration, bool snapping = false) =>
            To(target, duration, () => target.position, v => target.position = v, s => endValue);

        public static Tweener DOMoveY(this Transform target, float endValue, float duration, bool snapping = false) =>
            To(target, duration, () => target.position, v => target.position = v, s => new Vector3(s.x, endValue, s.z));

        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration) =>
            To(target, duration, () => target.localScale, v => target.localScale = v, s => endValue);

        public static Tweener DOScaleX(this Transform target, float endValue, float duration) =>
            To(target, duration, () => target.localScale, v => target.localScale = v, s => new Vector3(endValue, s.y, s.z));

        public static Tweener DOScaleY(this Transform target, float endValue, float duration) =>
            To(target, duration, () => target.localScale, v => target.localScale = v, s => new Vector3(s.x, endValue, s.z));

        /// <summary>
        /// In this stub, only Fast takes the shortest way. Every other mode goes straight to
        /// endValue, whereas DOTween's WorldAxisAdd and LocalAxisAdd add endValue to the current
        /// rotation.
        /// </summary>
        public static Tweener DORotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast) =>
            To(target, duration, () => target.eulerAngles, v => target.eulerAngles = v, s => mode == RotateMode.Fast
                ? s + new Vector3(Mathf.DeltaAngle(s.x, endValue.x), Mathf.DeltaAngle(s.y, endValue.y), Mathf.DeltaAngle(s.z, endValue.z))
                : endValue);

        // Punch: swings around the start value, the swings dying out, and ends on the start value.
        static float Swing(float p, int pVibrato, float pElasticity)
        {
            float lWave = Mathf.Sin(p * Mathf.PI * (1 + 2 * Mathf.Max(0, pVibrato)));
            return (lWave < 0 ? lWave * pElasticity : lWave) * (1 - p);
        }

        public static Tweener DOPunchScale(this Transform target, Vector3 punch, float duration, int vibrato = 10, float elasticity = 1) =>
            Offset(target, duration, p => punch * Swing(p, vibrato, elasticity), () => target.localScale, v => target.localScale = v);

        public static Tweener DOPunchRotation(this Transform target, Vector3 punch, float duration, int vibrato = 10, float elasticity = 1) =>
            Offset(target, duration, p => punch * Swing(p, vibrato, elasticity), () => target.localEulerAngles, v => target.localEulerAngles = v);

        /// <summary>
        /// In this stub, randomness and snapping are dropped before the shake is built. DOTween
        /// uses randomness to vary the direction of each shake and snaps positions to integers when
        /// snapping is true.
        /// </summary>
        public static Tweener DOShakePosition(this Transform target, float duration, float strength = 1, int vibrato = 10, float randomness = 90, bool snapping = false, bool fadeOut = true) =>
            target.DOShakePosition(duration, Vector3.one * strength, vibrato, randomness, snapping, fadeOut);

        public static Tweener DOShakePosition(this Transform target, float duration, Vector3 strength, int vibrato = 10, float randomness = 90, bool snapping = false, bool fadeOut = true) =>
            Shake(target, target, duration, strength, vibrato, fadeOut);

        /// <summary>
        /// The randomness argument is ignored here as well. DOTween uses it on this camera overload
        /// too.
        /// </summary>
        public static Tweener DOShakePosition(this Camera target, float duration, float strength = 3, int vibrato = 10, float randomness = 90, bool fadeOut = true) =>
            Shake(target, target.transform, duration, Vector3.one * strength, vibrato, fadeOut);

        // Shake: jumps between random offsets, vibrato times over the duration, and ends on the start position.
        static Tweener Shake(object pTarget, Transform pTransform, float pDuration, Vector3 pStrength, int pVibrato, bool pFadeOut)
        {
            Vector3[] lOffsets = new Vector3[Mathf.Max(1, pVibrato)];
            for (int i = 0; i < lOffsets.Length; i++)
                lOffsets[i] = Vector3.Scale(new Vector3(UnityEngine.Random.Range(-1f, 1f), UnityEngine.Random.Range(-1f, 1f), UnityEngine.Random.Range(-1f, 1f)), pStrength);
            return Offset(pTarget, pDuration, p => lOffsets[Mathf.Min(lOffsets.Length - 1, (int)(p * lOffsets.Length))] * (pFadeOut ? 1 - p : 1), () => pTransform.localPosition, v => pTransform.localPosition = v);
        }

        static Tweener Offset(object pTarget, float pDuration, Func<float, Vector3> pOffset, Func<Vector3> pGet, Action<Vector3> pSet)
        {
            Vector3 lStart = default;
            Tweener lTween = new Tweener(pTarget, pDuration, () => lStart = pGet(), (p, end) => pSet(end ? lStart : lStart + pOffset(p)));
            return lTween.SetEase(Ease.Linear);
        }

        public static Tweener DOOrthoSize(this Camera target, float endValue, float duration) =>
            ToFloat(target, duration, () => target.orthographicSize, v => target.orthographicSize = v, endValue);

        public static Tweener DOColor(this SpriteRenderer target, Color endValue, float duration) =>
            ToColor(target, duration, () => target.color, c => target.color = c, s => endValue);

        public static Tweener DOColor(this Material target, Color endValue, float duration) =>
            ToColor(target, duration, () => target.color, c => target.color = c, s => endValue);

        public static Tweener DOFade(this Graphic target, float endValue, float duration) =>
            ToColor(target, duration, () => target.color, c => target.color = c, s => new Color(s.r, s.g, s.b, endValue));

        public static Tweener DOFade(this CanvasGroup target, float endValue, float duration) =>
            ToFloat(target, duration, () => target.alpha, v => target.alpha = v, endValue);

        public static int DOKill(this Component target, bool complete = false) => DOTween.Kill(target, complete);
    }
}

namespace DG.Tweening.Core { internal static class Namespace { } }
namespace DG.Tweening.Plugins.Options { internal static class Namespace { } }
