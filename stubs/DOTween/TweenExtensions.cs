// Stand-in for DOTween's DG.Tweening.TweenSettingsExtensions and TweenExtensions (DOTween plugin, not
// rebuilt): the chained settings (SetEase, SetLoops, OnComplete...), Sequence building and tween control.
using System;
using DG.Tweening.Core;
using UnityEngine;

namespace DG.Tweening
{
    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T t, Ease ease) where T : Tween => Set(t, x => x.ease = ease);

        public static T SetLoops<T>(this T t, int loops) where T : Tween
        {
            if (t == null || !t.active || t.startupDone) return t;
            if (loops < -1) loops = -1;
            else if (loops == 0) loops = 1;
            t.loops = loops;
            return t;
        }

        public static T SetLoops<T>(this T t, int loops, LoopType loopType) where T : Tween
        {
            if (t == null || !t.active || t.startupDone) return t;
            t.SetLoops(loops);
            t.loopType = loopType;
            return t;
        }

        public static T OnUpdate<T>(this T t, TweenCallback action) where T : Tween => Set(t, x => x.onUpdate = action);

        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween => Set(t, x => x.onComplete = action);

        public static T OnKill<T>(this T t, TweenCallback action) where T : Tween => Set(t, x => x.onKill = action);

        public static T SetTarget<T>(this T t, object target) where T : Tween => Set(t, x => x.target = target);

        /// <summary>Changes a setting of a live tween; answers the tween, for chaining.</summary>
        private static T Set<T>(T t, Action<T> change) where T : Tween
        {
            if (t != null && t.active) change(t);
            return t;
        }

        /// <summary>Adds a tween at the end of the Sequence.</summary>
        public static Sequence Append(this Sequence s, Tween t) => Build(s, () => s.DoInsert(s.duration, t));

        /// <summary>Adds a tween at the same time as the last one appended or inserted.</summary>
        public static Sequence Join(this Sequence s, Tween t) => Build(s, () => s.DoInsert(s.lastTweenInsertTime, t));

        public static Sequence AppendInterval(this Sequence s, float interval) => Build(s, () => s.DoAppendInterval(interval));

        public static Sequence AppendCallback(this Sequence s, TweenCallback callback)
        {
            return callback == null ? s : Build(s, () => s.DoInsertCallback(s.duration, callback));
        }

        /// <summary>Adds to a live Sequence that has not started playing yet; answers the Sequence, for chaining.</summary>
        private static Sequence Build(Sequence s, Action add)
        {
            if (s != null && s.active && !s.startupDone) add();
            return s;
        }
    }

    public static class TweenExtensions
    {
        /// <summary>Kills the tween; complete: first jumps to its end values and fires OnComplete.</summary>
        public static void Kill(this Tween t, bool complete = false)
        {
            if (t == null || !t.active) return;
            if (t.isSequenced) return; // DOTween refuses to kill a tween nested in a Sequence
            TweenManager.Kill(t, complete);
        }

        public static bool IsActive(this Tween t) => t != null && t.active;

        /// <summary>For a coroutine: yield return tween.WaitForCompletion() waits until it completes or is killed.</summary>
        public static YieldInstruction WaitForCompletion(this Tween t) => new TweenCompletionWait(t);
    }
}
