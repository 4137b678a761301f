// Stand-in for Unity's Coroutine (UnityEngine): a running coroutine, stepped by the engine loop.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour owner;
        internal readonly IEnumerator routine;
        internal readonly string methodName;
        private readonly Stack<IEnumerator> _stack = new Stack<IEnumerator>();
        private Func<bool> _waitUntil;
        internal bool waitingEndOfFrame;
        internal Coroutine waitingOn;
        internal bool finished;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            this.owner = owner;
            this.routine = routine;
            this.methodName = methodName;
            _stack.Push(routine);
        }

        internal bool IsReady
        {
            get { return _waitUntil == null || _waitUntil(); }
        }

        // Runs the coroutine until its next yield.
        internal void Advance()
        {
            _waitUntil = null;
            waitingOn = null;
            waitingEndOfFrame = false;
            while (!finished)
            {
                if (!ReferenceEquals(owner, null) && !owner)
                {
                    finished = true;
                    return;
                }
                IEnumerator top = _stack.Peek();
                if (!top.MoveNext())
                {
                    _stack.Pop();
                    if (_stack.Count == 0)
                        finished = true;
                    continue;
                }
                object current = top.Current;
                if (current == null)
                {
                    int frame = Time.frameCount;
                    _waitUntil = () => Time.frameCount > frame;
                    return;
                }
                if (current is WaitForSeconds wfs)
                {
                    float until = Time.time + wfs.m_Seconds;
                    _waitUntil = () => Time.time >= until;
                    return;
                }
                if (current is WaitForEndOfFrame)
                {
                    waitingEndOfFrame = true;
                    return;
                }
                if (current is Coroutine other)
                {
                    waitingOn = other;
                    _waitUntil = () => other.finished;
                    return;
                }
                if (current is AsyncOperation op)
                {
                    _waitUntil = () => op.isDone;
                    return;
                }
                if (current is IEnumerator nested)
                {
                    _stack.Push(nested);
                    continue;
                }
                // Any other value waits one frame here; Unity resumes a WaitForFixedUpdate only
                // after the next physics step.
                int f = Time.frameCount;
                _waitUntil = () => Time.frameCount > f;
                return;
            }
        }
    }
}
