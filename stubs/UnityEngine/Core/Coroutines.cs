// Stand-in for Unity's coroutine types (Unity engine, not rebuilt): Coroutine, YieldInstruction,
// CustomYieldInstruction, WaitForSeconds, WaitUntil. The frame loop in UnityStandIn.Engine resumes them.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityStandIn;

namespace UnityEngine
{
    public class YieldInstruction
    {
        internal virtual bool KeepWaiting => false;
    }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }

        public object Current => null;

        public bool MoveNext() => keepWaiting;

        public void Reset()
        {
        }
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    public sealed class WaitUntil : CustomYieldInstruction
    {
        private readonly Func<bool> predicate;

        public WaitUntil(Func<bool> predicate)
        {
            this.predicate = predicate;
        }

        public override bool keepWaiting => !predicate();
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour owner;
        private readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        private object waitingFor;
        private float resumeTime;
        private int yieldFrame;
        internal bool done;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            this.owner = owner;
            stack.Push(routine);
        }

        internal override bool KeepWaiting => !done;

        internal void Stop() => done = true;

        internal bool Ready()
        {
            if (done) return false;
            switch (waitingFor)
            {
                case WaitForSeconds _:
                    return Time.time >= resumeTime;
                case YieldInstruction y:
                    return !y.KeepWaiting;
                default:
                    return Time.frameCount > yieldFrame;
            }
        }

        internal void Step()
        {
            while (!done && stack.Count > 0)
            {
                var top = stack.Peek();
                bool moved;
                try
                {
                    moved = top.MoveNext();
                }
                catch (Exception e)
                {
                    Engine.Report(e);
                    done = true;
                    return;
                }
                if (!moved)
                {
                    stack.Pop();
                    continue;
                }
                var current = top.Current;
                if (current is IEnumerator nested)
                {
                    stack.Push(nested);
                    continue;
                }
                waitingFor = current;
                yieldFrame = Time.frameCount;
                if (current is WaitForSeconds w) resumeTime = Time.time + w.seconds;
                return;
            }
            done = true;
        }
    }
}
