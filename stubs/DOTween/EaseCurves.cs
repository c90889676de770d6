// Stand-in for DOTween's easing equations (DG.Tweening.Core.Easing.EaseManager; DOTween plugin, not rebuilt).
using System;

namespace DG.Tweening.Core
{
    internal static class EaseCurves
    {
        /// <summary>DOTween's default ease for tweeners (DOTween.defaultEaseType).</summary>
        internal const Ease Default = Ease.OutQuad;

        /// <summary>Eased fraction for a linear fraction t in [0, 1].</summary>
        internal static float Evaluate(Ease ease, double t)
        {
            if (t <= 0) return 0f;
            if (t >= 1) return 1f;
            switch (ease == Ease.Unset ? Default : ease)
            {
                case Ease.InSine:
                    return (float)(1 - Math.Cos(t * Math.PI / 2));
                case Ease.OutSine:
                    return (float)Math.Sin(t * Math.PI / 2);
                case Ease.InOutSine:
                    return (float)(-0.5 * (Math.Cos(Math.PI * t) - 1));
                case Ease.InQuad:
                    return (float)(t * t);
                case Ease.OutQuad:
                    return (float)(-t * (t - 2));
                case Ease.InOutQuad:
                    return (float)(t < 0.5 ? 2 * t * t : -1 + (4 - 2 * t) * t);
                case Ease.InCubic:
                    return (float)(t * t * t);
                case Ease.OutCubic:
                {
                    double u = t - 1;
                    return (float)(u * u * u + 1);
                }
                default:
                    return (float)t;
            }
        }
    }
}
