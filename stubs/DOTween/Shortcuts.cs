// Stand-in for DOTween's shortcut extensions (DG.Tweening.ShortcutExtensions, DOTweenModuleUI,
// DOTweenModuleSprite; DOTween plugin, not rebuilt): each shortcut tweens one property of its component,
// reading the start value when it starts playing, and records the component as the tween's target.
using System;
using DG.Tweening.Core;
using UnityEngine;

namespace DG.Tweening
{
    public static class ShortcutExtensions
    {
        /// <summary>
        /// Unlike DOTween, where DOMove and DOMoveY also take an optional snapping flag that rounds
        /// the tweened values to whole numbers, the move shortcuts in this stub have no such
        /// parameter and never snap.
        /// </summary>
        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration)
        {
            Vector3 start = default;
            return Make(target, duration, () => start = target.position, f => target.position = Lerp(start, endValue, f));
        }

        public static Tweener DOMoveY(this Transform target, float endValue, float duration)
        {
            float start = 0f;
            return Make(target, duration, () => start = target.position.y, f =>
            {
                Vector3 p = target.position;
                target.position = new Vector3(p.x, start + (endValue - start) * f, p.z);
            });
        }

        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
        {
            Vector3 start = default;
            return Make(target, duration, () => start = target.localScale, f => target.localScale = Lerp(start, endValue, f));
        }

        public static Tweener DOScale(this Transform target, float endValue, float duration)
        {
            return target.DOScale(new Vector3(endValue, endValue, endValue), duration);
        }

        /// <summary>Rotates (world) to the Euler angles given, by the shortest way.</summary>
        public static Tweener DORotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
        {
            return RotateTo(target, endValue, duration, () => target.rotation, r => target.rotation = r);
        }

        /// <summary>Rotates (local) to the Euler angles given, by the shortest way.</summary>
        public static Tweener DOLocalRotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
        {
            return RotateTo(target, endValue, duration, () => target.localRotation, r => target.localRotation = r);
        }

        /// <summary>Scale bounces around its start (decaying) and ends back on it.</summary>
        public static Tweener DOPunchScale(this Transform target, Vector3 punch, float duration, int vibrato = 10, float elasticity = 1f)
        {
            Vector3 start = default;
            return Make(target, duration, () => start = target.localScale,
                f => target.localScale = Add(start, punch, PunchWave(f, vibrato, elasticity, duration)));
        }

        /// <summary>Local rotation bounces around its start (decaying) and ends back on it.</summary>
        public static Tweener DOPunchRotation(this Transform target, Vector3 punch, float duration, int vibrato = 10, float elasticity = 1f)
        {
            Vector3 start = default;
            Quaternion startRotation = default;
            return Make(target, duration, () =>
            {
                startRotation = target.localRotation;
                start = startRotation.eulerAngles;
            }, f =>
            {
                float w = PunchWave(f, vibrato, elasticity, duration);
                target.localRotation = w == 0f ? startRotation : Quaternion.Euler(Add(start, punch, w));
            });
        }

        /// <summary>Kills the tweens whose target is this component; answers how many.</summary>
        public static int DOKill(this Component target, bool complete = false) => DOTween.Kill(target, complete);

        internal static Tweener Make(object target, float duration, Action startup, Action<float> apply)
        {
            return TweenManager.Add(new ActionTweener(target, duration, startup, apply));
        }

        private static Tweener RotateTo(Transform target, Vector3 endValue, float duration, Func<Quaternion> get, Action<Quaternion> set)
        {
            Vector3 start = default;
            Vector3 change = default;
            return Make(target, duration, () =>
            {
                start = get().eulerAngles;
                change = ShortestChange(start, endValue);
            }, f => set(f >= 1f ? Quaternion.Euler(endValue) : Quaternion.Euler(Add(start, change, f))));
        }

        internal static float Lerp(float a, float b, float f) => a + (b - a) * f;

        private static Vector3 Lerp(Vector3 a, Vector3 b, float f)
        {
            return f >= 1f ? b : new Vector3(Lerp(a.x, b.x, f), Lerp(a.y, b.y, f), Lerp(a.z, b.z, f));
        }

        private static Vector3 Add(Vector3 a, Vector3 change, float f)
        {
            return new Vector3(a.x + change.x * f, a.y + change.y * f, a.z + change.z * f);
        }

        private static Vector3 ShortestChange(Vector3 from, Vector3 to)
        {
            return new Vector3(ShortestAngle(from.x, to.x), ShortestAngle(from.y, to.y), ShortestAngle(from.z, to.z));
        }

        private static float ShortestAngle(float from, float to)
        {
            float d = (to - from) % 360f;
            if (d > 180f) d -= 360f;
            else if (d < -180f) d += 360f;
            return d;
        }

        /// <summary>A decaying wave: 0 at both ends, peaks toward the punch, the other way scaled by elasticity.</summary>
        private static float PunchWave(float f, int vibrato, float elasticity, float duration)
        {
            if (f <= 0f || f >= 1f) return 0f;
            int halfWaves = Math.Max(2, (int)(vibrato * duration));
            float w = (float)Math.Sin(Math.PI * halfWaves * f) * (1f - f);
            if (w < 0f) w *= Math.Max(0f, Math.Min(1f, elasticity));
            return w;
        }
    }

    public static class DOTweenModuleUI
    {
        public static Tweener DOFade(this CanvasGroup target, float endValue, float duration)
        {
            float start = 0f;
            return ShortcutExtensions.Make(target, duration, () => start = target.alpha,
                f => target.alpha = f >= 1f ? endValue : ShortcutExtensions.Lerp(start, endValue, f));
        }
    }

    public static class DOTweenModuleSprite
    {
        public static Tweener DOColor(this SpriteRenderer target, Color endValue, float duration)
        {
            Color start = default;
            return ShortcutExtensions.Make(target, duration, () => start = target.color, f => target.color = f >= 1f
                ? endValue
                : new Color(
                    ShortcutExtensions.Lerp(start.r, endValue.r, f),
                    ShortcutExtensions.Lerp(start.g, endValue.g, f),
                    ShortcutExtensions.Lerp(start.b, endValue.b, f),
                    ShortcutExtensions.Lerp(start.a, endValue.a, f)));
        }
    }
}
