// Stand-in for DOTween (DG.Tweening): the ease curves (Penner's equations).
using System;

namespace DG.Tweening
{
    public enum Ease
    {
        Unset, Linear, InSine, OutSine, InOutSine, InQuad, OutQuad, InOutQuad, InCubic, OutCubic, InOutCubic,
        InQuart, OutQuart, InOutQuart, InQuint, OutQuint, InOutQuint, InExpo, OutExpo, InOutExpo,
        InCirc, OutCirc, InOutCirc, InElastic, OutElastic, InOutElastic, InBack, OutBack, InOutBack,
        InBounce, OutBounce, InOutBounce, Flash, InFlash, OutFlash, InOutFlash
    }

    internal static class EaseManager
    {
        const float HalfPi = (float)(Math.PI / 2), TwoPi = (float)(Math.PI * 2);

        /// <summary>The eased share (0 at the start, 1 at the end) of a position in a tween of that duration.</summary>
        internal static float Evaluate(Ease ease, float time, float duration, float overshoot, float period)
        {
            if (duration <= 0f) return 1f;
            float t = Math.Min(Math.Max(time / duration, 0f), 1f);
            switch (ease)
            {
                case Ease.InSine: return 1f - (float)Math.Cos(t * HalfPi);
                case Ease.OutSine: return (float)Math.Sin(t * HalfPi);
                case Ease.InOutSine: return -0.5f * ((float)Math.Cos(Math.PI * t) - 1f);
                case Ease.InQuad: return t * t;
                case Ease.OutQuad: return -t * (t - 2f);
                case Ease.InOutQuad: return t < 0.5f ? 2f * t * t : -1f + (4f - 2f * t) * t;
                case Ease.InCubic: return t * t * t;
                case Ease.OutCubic: { float u = t - 1f; return u * u * u + 1f; }
                case Ease.InOutCubic: return t < 0.5f ? 4f * t * t * t : (t - 1f) * (2f * t - 2f) * (2f * t - 2f) + 1f;
                case Ease.InQuart: return t * t * t * t;
                case Ease.OutQuart: { float u = t - 1f; return 1f - u * u * u * u; }
                case Ease.InOutQuart: { if (t < 0.5f) return 8f * t * t * t * t; float u = t - 1f; return 1f - 8f * u * u * u * u; }
                case Ease.InQuint: return t * t * t * t * t;
                case Ease.OutQuint: { float u = t - 1f; return 1f + u * u * u * u * u; }
                case Ease.InOutQuint: { if (t < 0.5f) return 16f * t * t * t * t * t; float u = t - 1f; return 1f + 16f * u * u * u * u * u; }
                case Ease.InExpo: return t == 0f ? 0f : (float)Math.Pow(2, 10 * (t - 1f));
                case Ease.OutExpo: return t == 1f ? 1f : 1f - (float)Math.Pow(2, -10 * t);
                case Ease.InOutExpo:
                    if (t == 0f || t == 1f) return t;
                    return t < 0.5f ? 0.5f * (float)Math.Pow(2, 20 * t - 10) : 1f - 0.5f * (float)Math.Pow(2, -20 * t + 10);
                case Ease.InCirc: return 1f - (float)Math.Sqrt(1f - t * t);
                case Ease.OutCirc: { float u = t - 1f; return (float)Math.Sqrt(1f - u * u); }
                case Ease.InOutCirc:
                    return t < 0.5f ? 0.5f * (1f - (float)Math.Sqrt(1f - 4f * t * t)) : 0.5f * ((float)Math.Sqrt(1f - (2f * t - 2f) * (2f * t - 2f)) + 1f);
                case Ease.InBack: return t * t * ((overshoot + 1f) * t - overshoot);
                case Ease.OutBack: { float u = t - 1f; return u * u * ((overshoot + 1f) * u + overshoot) + 1f; }
                case Ease.InOutBack:
                    {
                        float s = overshoot * 1.525f, u = t * 2f;
                        if (u < 1f) return 0.5f * (u * u * ((s + 1f) * u - s));
                        u -= 2f;
                        return 0.5f * (u * u * ((s + 1f) * u + s) + 2f);
                    }
                case Ease.InElastic: return 1f - Elastic(1f - t, overshoot, period);
                case Ease.OutElastic: return Elastic(t, overshoot, period);
                case Ease.InOutElastic:
                    return t < 0.5f ? 0.5f * (1f - Elastic(1f - 2f * t, overshoot, period)) : 0.5f + 0.5f * Elastic(2f * t - 1f, overshoot, period);
                case Ease.InBounce: return 1f - Bounce(1f - t);
                case Ease.OutBounce: return Bounce(t);
                case Ease.InOutBounce: return t < 0.5f ? 0.5f * (1f - Bounce(1f - 2f * t)) : 0.5f * Bounce(2f * t - 1f) + 0.5f;
                // The Flash, InFlash, OutFlash and InOutFlash eases reach this default and run
                // linear in this stub, unlike DOTween, which gives them a flashing curve.
                default: return t;
            }
        }

        static float Elastic(float t, float amplitude, float period)
        {
            if (t <= 0f || t >= 1f) return t <= 0f ? 0f : 1f;
            if (period <= 0f) period = 0.3f;
            float s;
            if (amplitude < 1f) { amplitude = 1f; s = period / 4f; }
            else s = period / TwoPi * (float)Math.Asin(1f / amplitude);
            return amplitude * (float)Math.Pow(2, -10 * t) * (float)Math.Sin((t - s) * TwoPi / period) + 1f;
        }

        static float Bounce(float t)
        {
            if (t < 1f / 2.75f) return 7.5625f * t * t;
            if (t < 2f / 2.75f) { t -= 1.5f / 2.75f; return 7.5625f * t * t + 0.75f; }
            if (t < 2.5f / 2.75f) { t -= 2.25f / 2.75f; return 7.5625f * t * t + 0.9375f; }
            t -= 2.625f / 2.75f;
            return 7.5625f * t * t + 0.984375f;
        }
    }
}
