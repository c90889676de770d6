// Stand-in for DOTween's DG.Tweening.Tween, Tweener, TweenCallback and DG.Tweening.Core.ABSSequentiable
// (DOTween plugin, not rebuilt): the timing of one tween (delay, duration, loops, callbacks).
using System;
using DG.Tweening.Core;
using UnityStandIn;

namespace DG.Tweening.Core
{
    /// <summary>Anything a Sequence can hold: a tween or a callback, at a position on its timeline.</summary>
    public abstract class ABSSequentiable
    {
        internal double sequencedPosition;
        internal double sequencedEndPosition;

        internal ABSSequentiable()
        {
        }
    }

    /// <summary>A callback placed on a Sequence's timeline (AppendCallback).</summary>
    internal sealed class SequenceCallback : ABSSequentiable
    {
        internal readonly TweenCallback callback;
        internal bool fired;

        internal SequenceCallback(double position, TweenCallback callback)
        {
            sequencedPosition = position;
            sequencedEndPosition = position;
            this.callback = callback;
        }
    }
}

namespace DG.Tweening
{
    public delegate void TweenCallback();

    public abstract class Tween : ABSSequentiable
    {
        internal double duration;
        internal double delay;
        internal double elapsedDelay;
        internal double elapsed;
        internal int loops = 1;
        internal int completedLoops;
        internal LoopType loopType = LoopType.Restart;
        internal Ease ease = Ease.Unset;
        internal bool ignoreTimeScale;
        internal bool autoKill = true;
        internal object target;

        internal TweenCallback onUpdate;
        internal TweenCallback onStepComplete;
        internal TweenCallback onComplete;
        internal TweenCallback onKill;

        internal bool active = true;
        internal bool playing = true;
        internal bool isSequenced;
        internal bool startupDone;
        internal bool isComplete;
        internal bool failed;

        internal Tween()
        {
        }

        /// <summary>Reads the start values (a shortcut reads them when it starts playing, after its delay).</summary>
        internal abstract void Startup();

        /// <summary>Shows the tween at a position inside one loop (already mirrored for a yoyo's way back).</summary>
        internal abstract void ApplyPosition(double position, bool backwards, bool fireCallbacks);

        /// <summary>Called when a loop ends and the next one begins.</summary>
        internal virtual void OnLoopRestart()
        {
        }

        /// <summary>Rewinds a nested tween so that its Sequence can play it again (Restart loops).</summary>
        internal virtual void ResetForReplay()
        {
            elapsed = 0;
            completedLoops = 0;
            isComplete = false;
        }

        /// <summary>Stops the tween for good (and the tweens nested in it), without callbacks.</summary>
        internal virtual void Deactivate()
        {
            active = false;
            playing = false;
        }

        internal bool TargetLost => target is UnityEngine.Object o && o == null;

        internal bool Infinite => loops < 0;

        internal int TotalLoops => loops < 0 ? int.MaxValue : Math.Max(1, loops);

        internal double FullDuration => loops < 0 ? double.PositiveInfinity : duration * TotalLoops;

        /// <summary>Runs a callback; what it throws is logged and does not stop the tweens.</summary>
        internal static void Fire(TweenCallback callback)
        {
            if (callback == null) return;
            try
            {
                callback();
            }
            catch (Exception e)
            {
                Engine.Report(e);
            }
        }

        /// <summary>One frame for a tween in the global list (not nested in a Sequence).</summary>
        internal void Update(double dt)
        {
            if (!active || !playing || isComplete) return;
            if (TargetLost)
            {
                TweenManager.Kill(this, false);
                return;
            }
            if (elapsedDelay < delay)
            {
                elapsedDelay += dt;
                if (elapsedDelay < delay) return;
                dt = elapsedDelay - delay;
                elapsedDelay = delay;
            }
            Goto(elapsed + dt, true);
        }

        /// <summary>Plays forward to time t (after the delay, across loops); fires the callbacks passed.</summary>
        internal void Goto(double t, bool fireCallbacks)
        {
            if (!active || failed) return;
            if (TargetLost)
            {
                if (isSequenced) failed = true;
                else TweenManager.Kill(this, false);
                return;
            }
            if (!startupDone)
            {
                startupDone = true;
                Startup();
            }
            int total = TotalLoops;
            double full = FullDuration;
            if (t > full) t = full;
            if (t < elapsed) t = elapsed;
            elapsed = t;
            while (true)
            {
                double loopStart = completedLoops * duration;
                bool lastLoop = completedLoops >= total - 1;
                if (lastLoop || t < loopStart + duration)
                {
                    Apply(Math.Min(Math.Max(t - loopStart, 0), duration), completedLoops, fireCallbacks);
                    break;
                }
                Apply(duration, completedLoops, fireCallbacks);
                if (!active) return;
                completedLoops++;
                Fire(onStepComplete);
                if (!active) return;
                OnLoopRestart();
                if (duration <= 0 && Infinite)
                {
                    // An endless loop of length zero plays one lap a frame.
                    elapsed = completedLoops * duration;
                    Fire(onUpdate);
                    return;
                }
            }
            if (!active) return;
            Fire(onUpdate);
            if (!active) return;
            if (!Infinite && t >= full && !isComplete)
            {
                isComplete = true;
                if (!isSequenced) playing = false;
                Fire(onStepComplete);
                if (!active) return;
                Fire(onComplete);
                if (!isSequenced && autoKill && active) TweenManager.Kill(this, false);
            }
        }

        /// <summary>Plays a nested tween backwards to time t (its Sequence is on a yoyo's way back).</summary>
        internal void GotoBackward(double t, bool fireCallbacks)
        {
            if (!active || failed || !startupDone) return;
            if (TargetLost)
            {
                failed = true;
                return;
            }
            int total = TotalLoops;
            double full = duration * total;
            t = Math.Min(Math.Max(t, 0), full);
            int index = duration > 0 ? Math.Min((int)(t / duration), total - 1) : total - 1;
            Apply(t - index * duration, index, fireCallbacks);
            elapsed = t;
            completedLoops = index;
            isComplete = t >= full;
            Fire(onUpdate);
        }

        private void Apply(double position, int loopIndex, bool fireCallbacks)
        {
            bool back = loopType == LoopType.Yoyo && (loopIndex & 1) == 1;
            ApplyPosition(back ? duration - position : position, back, fireCallbacks);
        }

        /// <summary>Jumps to the end (finite loops only); Sequence callbacks on the way are skipped, OnComplete fires.</summary>
        internal void CompleteNow()
        {
            if (!active || isComplete || Infinite) return;
            elapsedDelay = delay;
            Goto(FullDuration, false);
        }
    }

    /// <summary>A tween that changes one value (what the shortcuts such as DOMove return).</summary>
    public abstract class Tweener : Tween
    {
        internal Tweener()
        {
        }
    }
}

namespace DG.Tweening.Core
{
    /// <summary>A Tweener made of two closures: read the start values, show an eased fraction.</summary>
    internal sealed class ActionTweener : Tweener
    {
        private readonly Action startup;
        private readonly Action<float> apply;

        internal ActionTweener(object target, float duration, Action startup, Action<float> apply)
        {
            this.target = target;
            this.duration = Math.Max(0f, duration);
            this.startup = startup;
            this.apply = apply;
        }

        internal override void Startup() => startup?.Invoke();

        internal override void ApplyPosition(double position, bool backwards, bool fireCallbacks)
        {
            double f = duration > 0 ? position / duration : (backwards ? 0 : 1);
            apply(EaseCurves.Evaluate(ease, f));
        }
    }
}
