/*
 * Each method is an extension on CPath that adds one timed step through CPath.Ease, passing a
 * curve that maps the step's progress p (0 to 1) to a fraction of the way from from to to. Ease
 * turns that into from + (to - from) * curve(p), and gives exactly to once p reaches 1. Each
 * method returns the same path, so steps chain in order. With a null action the step still takes
 * its time but calls nothing.
 */
using System;

namespace ZalmeNo.Path
{
    /// <summary>
    /// Eased steps for a path: each calls action every frame for time seconds with a value going
    /// from from to to along its curve, ending exactly on to, and returns the path.
    /// </summary>
    public static class EasingPath
    {
        public static CPath EasingLinear(this CPath path, float time, float from = 0f, float to = 1f, Action<float> action = null)
        {
            return path.Ease(time, from, to, action, p => p);
        }

        public static CPath EasingCubicEaseIn(this CPath path, float time, float from = 0f, float to = 1f, Action<float> action = null)
        {
            return path.Ease(time, from, to, action, p => p * p * p);
        }

        public static CPath EasingCubicEaseOut(this CPath path, float time, float from = 0f, float to = 1f, Action<float> action = null)
        {
            // For p = 0.5 the curve gives (-0.5)^3 + 1 = 0.875, so an ease from 0 to 10 is at 8.75
            // halfway through.
            return path.Ease(time, from, to, action, p => (p - 1f) * (p - 1f) * (p - 1f) + 1f);
        }

        public static CPath EasingCubicEaseInOut(this CPath path, float time, float from = 0f, float to = 1f, Action<float> action = null)
        {
            // Both halves meet at p = 0.5, where each gives 0.5; at p = 0.25 the first half gives
            // 4 * 0.015625 = 0.0625.
            return path.Ease(time, from, to, action, p => p < 0.5f ? 4f * p * p * p : 4f * (p - 1f) * (p - 1f) * (p - 1f) + 1f);
        }

        public static CPath EasingCircEaseIn(this CPath path, float time, float from = 0f, float to = 1f, Action<float> action = null)
        {
            // For p in 0 to 1 the root's argument stays between 0 and 1; at p = 0.6 this gives 1 -
            // 0.8 = 0.2.
            return path.Ease(time, from, to, action, p => 1f - MathF.Sqrt(1f - p * p));
        }

        public static CPath EasingCircEaseOut(this CPath path, float time, float from = 0f, float to = 1f, Action<float> action = null)
        {
            // (2 - p) * p equals 1 - (1 - p)^2; at p = 0.2 it is 0.36, so the curve gives 0.6.
            return path.Ease(time, from, to, action, p => MathF.Sqrt((2f - p) * p));
        }

        public static CPath EasingCircEaseInOut(this CPath path, float time, float from = 0f, float to = 1f, Action<float> action = null)
        {
            return path.Ease(time, from, to, action, p => p < 0.5f
                ? 0.5f * (1f - MathF.Sqrt(1f - 4f * p * p))
                : 0.5f * (MathF.Sqrt((3f - 2f * p) * (2f * p - 1f)) + 1f));
        }
    }
}
