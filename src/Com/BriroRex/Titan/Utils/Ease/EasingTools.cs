/*
 * Stateless static curves that turn a progress value into an eased value, ranging from plain
 * powers and sine through overshooting back and elastic shapes, plus Elu.
 */
using UnityEngine;

namespace Com.BriroRex.Titan.Utils.Ease
{
	/// <summary>
	/// The curves take progress x in [0, 1] and return 0 at 0 and 1 at 1; Elu is the
	/// exception.
	/// </summary>
	public static class EasingTools
	{
        public static float EaseInQuad(float x)
        {
            return x * x;
        }

        public static float EaseInExpo(float x)
        {
            // Without this case, x = 0 would give 2^-10, about 0.000977, instead of exactly 0; x =
            // 1 gives 2^0 = 1.
            return x == 0 ? 0 : Mathf.Pow(2, 10 * (x - 1));
        }

        public static float EaseInOutSine(float x)
        {
            return -(Mathf.Cos(Mathf.PI * x) - 1) / 2;
        }

        public static float EaseInSine(float x)
        {
            return 1 - Mathf.Cos((x * Mathf.PI) / 2);
        }

        public static float EaseInOutQuad(float x)
        {
            // Both halves meet at x = 0.5: 2 * 0.25 = 0.5 and 1 - 1^2 / 2 = 0.5, so the curve is
            // continuous. The cubic and quartic versions split the same way.
            return x < 0.5 ? 2 * x * x : 1 - Mathf.Pow(-2 * x + 2, 2) / 2;
        }

        public static float EaseInOutCubic(float x)
        {
            return x < 0.5 ? 4 * x * x * x : 1 - Mathf.Pow((-2) * x + 2, 3) / 2;
        }

        public static float EaseInOutQuart(float x)
        {
            return x < 0.5 ? 8 * x * x * x * x : 1 - Mathf.Pow((-2) * x + 2, 4) / 2;
        }

        public static float EaseInBack(float x)
        {
            const float c1 = 1.70158f;

            // The negative c1 term makes the curve dip below 0 before rising. For example, x = 0.5
            // gives 0.3377 - 0.4254, about -0.088.
            return (c1 + 1) * x * x * x - c1 * x * x;
        }

        public static float EaseInOutBack(float x)
        {
            const float c1 = 1.70158f;
            const float c2 = c1 * 1.525f;

            return (x < 0.5) ? (Mathf.Pow(2 * x, 2) * ((c2 + 1) * 2 * x - c2)) / 2 : (Mathf.Pow(2 * x - 2, 2) * ((c2 + 1) * (x * 2 - 2) + c2) + 2) / 2;
        }

        public static float EaseInCubic(float x)
        {
            return x * x * x;
        }

        public static float EaseInOutElastic(float x)
        {
            const float c5 = (2 * Mathf.PI) / 4.5f;

            // Both ends are returned exactly because the exponential-sine formula does not land on
            // 0 and 1 at x = 0 and x = 1.
            return x == 0
              ? 0
              : x == 1
              ? 1
              : x < 0.5
              ? -(Mathf.Pow(2, 20 * x - 10) * Mathf.Sin((20 * x - 11.125f) * c5)) / 2
              : Mathf.Pow(2, -20 * x + 10) * Mathf.Sin((20 * x - 11.125f) * c5) / 2 + 1;
        }

        public static float EaseOutBack(float x)
        {
            const float c1 = 1.70158f;
            const float c3 = c1 + 1;

            // At x = 0 this gives 1 - 2.70158 + 1.70158 = 0, and at x = 1 it gives 1. In between,
            // it rises above 1 before settling.
            return 1 + c3 * Mathf.Pow(x - 1, 3) + c1 * Mathf.Pow(x - 1, 2);
        }

        public static float EaseOutCubic(float x)
        {
            return 1 - Mathf.Pow(1 - x, 3);
        }
        public static float Elu(float x)
        {
            // Negative inputs map to e^x - 1, so Elu(-1) is about -0.632 and very negative inputs
            // approach -1. Both branches give 0 at x = 0, so the curve is continuous there.
            return x >= 0f ? x : Mathf.Exp(x) - 1f;
        }

        public static float EaseInQuint(float x)
        {
            return x * x * x * x * x;
        }
    }
}
