// Stand-in for DOTween's DG.Tweening.DOTween and DOVirtual (DOTween plugin, not rebuilt), with the tween
// manager that plays every tween once a frame (UnityStandIn.Engine.LateTick) in game time.
using System;
using System.Collections.Generic;
using DG.Tweening.Core;
using UnityEngine;
using UnityStandIn;

namespace DG.Tweening.Core
{
    /// <summary>The active tweens (not those nested in a Sequence), played after every Update of a frame.</summary>
    internal static class TweenManager
    {
        private static readonly List<Tween> tweens = new List<Tween>();

        static TweenManager()
        {
            Engine.LateTick += Update;
            Engine.SceneUnloading += Clear;
        }

        internal static T Add<T>(T t) where T : Tween
        {
            tweens.Add(t);
            return t;
        }

        internal static void RemoveFromActive(Tween t) => tweens.Remove(t);

        private static void Update()
        {
            foreach (var t in tweens.ToArray())
            {
                if (!t.active || t.isSequenced) continue;
                try
                {
                    t.Update(t.ignoreTimeScale ? Time.unscaledDeltaTime : Time.deltaTime);
                }
                catch (Exception e)
                {
                    // DOTween's safe mode: a tween whose getter or setter fails is killed.
                    Debug.LogWarning($"DOTween: a tween failed and was killed ({e.Message})");
                    Despawn(t, true);
                }
            }
            tweens.RemoveAll(t => !t.active || t.isSequenced);
        }

        /// <summary>Kills a tween (complete: jump to the end first, firing OnComplete); OnKill fires.</summary>
        internal static void Kill(Tween t, bool complete)
        {
            if (t == null || !t.active || t.isSequenced) return;
            if (complete && !t.Infinite && !t.isComplete)
            {
                t.CompleteNow();
                if (!t.active) return;
            }
            Despawn(t, true);
        }

        private static void Despawn(Tween t, bool callbacks)
        {
            if (!t.active) return;
            t.Deactivate();
            if (callbacks) Tween.Fire(t.onKill);
        }

        internal static int KillWhere(Func<Tween, bool> match, bool complete)
        {
            int count = 0;
            foreach (var t in tweens.ToArray())
            {
                if (!t.active || t.isSequenced || !match(t)) continue;
                Kill(t, complete);
                count++;
            }
            return count;
        }

        /// <summary>The scene is unloading: every tween stops, without callbacks.</summary>
        private static void Clear()
        {
            foreach (var t in tweens.ToArray()) t.Deactivate();
            tweens.Clear();
        }
    }

    /// <summary>What Tween.WaitForCompletion() yields: waits while the tween is alive and not complete.</summary>
    internal sealed class TweenCompletionWait : YieldInstruction
    {
        private readonly Tween tween;

        internal TweenCompletionWait(Tween tween)
        {
            this.tween = tween;
        }

        internal override bool KeepWaiting => tween != null && tween.active && !tween.isComplete;
    }
}

namespace DG.Tweening
{
    public static class DOTween
    {
        public static Sequence Sequence() => TweenManager.Add(new Sequence());

        /// <summary>Kills the tweens whose target is the one given; answers how many.</summary>
        public static int Kill(object targetOrId, bool complete = false)
        {
            if (targetOrId == null) return 0;
            return TweenManager.KillWhere(t => ReferenceEquals(t.target, targetOrId), complete);
        }
    }

    public static class DOVirtual
    {
        /// <summary>Calls back after a delay (by default in unscaled time, as DOTween does).</summary>
        public static Tween DelayedCall(float delay, TweenCallback callback, bool ignoreTimeScale = true)
        {
            Sequence s = DOTween.Sequence();
            s.DoAppendInterval(delay);
            s.onStepComplete = callback;
            s.ignoreTimeScale = ignoreTimeScale;
            return s;
        }
    }
}
