// Stand-in for DOTween's DG.Tweening.Sequence (DOTween plugin, not rebuilt): a timeline of tweens and
// callbacks played as one tween; a tween put into a Sequence plays only inside it.
using System;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening.Core;
using UnityEngine;

namespace DG.Tweening
{
    public sealed class Sequence : Tween
    {
        internal readonly List<ABSSequentiable> items = new List<ABSSequentiable>();
        internal double lastTweenInsertTime;
        private List<ABSSequentiable> ordered;

        internal Sequence()
        {
            ease = Ease.Linear;
        }

        /// <summary>Puts a tween on the timeline at a position (its delay shifts it further).</summary>
        internal void DoInsert(double atPosition, Tween t)
        {
            if (t == null || !t.active || t.isSequenced || t == this) return;
            TweenManager.RemoveFromActive(t);
            atPosition += t.delay;
            t.delay = 0;
            t.elapsedDelay = 0;
            // A nested tween with endless loops plays a single loop here, as in DOTween, but
            // DOTween also logs a warning when it makes this change, and this stub logs nothing.
            if (t.loops < 0) t.loops = 1;
            t.isSequenced = true;
            t.autoKill = false;
            t.sequencedPosition = atPosition;
            t.sequencedEndPosition = atPosition + t.duration * t.TotalLoops;
            lastTweenInsertTime = atPosition;
            items.Add(t);
            ordered = null;
            if (t.sequencedEndPosition > duration) duration = t.sequencedEndPosition;
        }

        internal void DoInsertCallback(double atPosition, TweenCallback callback)
        {
            lastTweenInsertTime = atPosition;
            items.Add(new SequenceCallback(atPosition, callback));
            ordered = null;
            if (atPosition > duration) duration = atPosition;
        }

        internal void DoAppendInterval(double interval)
        {
            lastTweenInsertTime = duration;
            duration += Math.Max(0, interval);
        }

        private List<ABSSequentiable> Ordered()
        {
            if (ordered == null) ordered = items.OrderBy(i => i.sequencedPosition).ToList();
            return ordered;
        }

        internal override void Startup()
        {
        }

        internal override void ApplyPosition(double position, bool backwards, bool fireCallbacks)
        {
            var list = Ordered();
            if (!backwards)
            {
                foreach (var item in list)
                {
                    if (!active) return;
                    if (item.sequencedPosition > position) break;
                    if (item is SequenceCallback cb)
                    {
                        if (cb.fired) continue;
                        cb.fired = true;
                        if (fireCallbacks) Fire(cb.callback);
                    }
                    else if (item is Tween t && !t.isComplete && !t.failed)
                    {
                        Nested(t, () => t.Goto(position - t.sequencedPosition, fireCallbacks));
                    }
                }
                return;
            }
            for (int i = list.Count - 1; i >= 0; i--)
            {
                if (!active) return;
                var item = list[i];
                if (item.sequencedEndPosition < position) continue;
                if (item is SequenceCallback cb)
                {
                    if (cb.fired) continue;
                    cb.fired = true;
                    if (fireCallbacks) Fire(cb.callback);
                }
                else if (item is Tween t && !t.failed)
                {
                    Nested(t, () => t.GotoBackward(position - t.sequencedPosition, fireCallbacks));
                }
            }
        }

        /// <summary>A nested tween that fails (its target gone, a setter throwing) is dropped; the Sequence goes on.</summary>
        private static void Nested(Tween t, Action play)
        {
            try
            {
                play();
            }
            catch (Exception e)
            {
                t.failed = true;
                Debug.LogWarning($"DOTween: a tween nested in a Sequence failed and was skipped ({e.Message})");
            }
        }

        internal override void OnLoopRestart()
        {
            foreach (var item in items)
            {
                if (item is SequenceCallback cb) cb.fired = false;
                else if (loopType == LoopType.Restart && item is Tween t) t.ResetForReplay();
            }
        }

        internal override void ResetForReplay()
        {
            base.ResetForReplay();
            foreach (var item in items)
            {
                if (item is SequenceCallback cb) cb.fired = false;
                else if (item is Tween t) t.ResetForReplay();
            }
        }

        internal override void Deactivate()
        {
            base.Deactivate();
            foreach (var item in items)
            {
                if (item is Tween t) t.Deactivate();
            }
        }
    }
}
