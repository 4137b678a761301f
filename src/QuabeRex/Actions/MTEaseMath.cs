/*
 * Stateless easing curves that map progress 0 to 0 and 1 to 1, for positive rates where there is
 * one.
 */
using UnityEngine;

namespace QuabeRex.Actions
{
    /// Easing curves: progress 0..1 in, eased progress out.
    public static class MTEaseMath
    {
        public static float SineIn(float time)
        {
            return 1f - Mathf.Cos(time * Mathf.PI / 2f);
        }

        public static float SineOut(float time)
        {
            return Mathf.Sin(time * Mathf.PI / 2f);
        }

        public static float SineInOut(float time)
        {
            return -0.5f * (Mathf.Cos(Mathf.PI * time) - 1f);
        }

        public static float ExponentialOut(float time)
        {
            // The cap is needed because 1 - 2^-10 is about 0.999 and never reaches 1; at 0.5 the
            // result is 0.96875.
            return time >= 1f ? 1f : 1f - Mathf.Pow(2f, -10f * time);
        }

        public static float In(float time, float rate)
        {
            return Mathf.Pow(time, rate);
        }

        public static float Out(float time, float rate)
        {
            // With rate 2, a quarter of the time gives half the progress, so it starts fast.
            return Mathf.Pow(time, 1f / rate);
        }
    }
}
