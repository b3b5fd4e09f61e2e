// Stand-in for the engine's scene model: coroutines and the yield instructions they wait on.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class YieldInstruction
    {
    }

    /// <summary>Resumes the coroutine once Time.time has moved on by the given seconds.</summary>
    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds) => this.seconds = seconds;
    }

    /// <summary>Resumes the coroutine at the end of the frame, after LateUpdate.</summary>
    public sealed class WaitForEndOfFrame : YieldInstruction
    {
    }

    /// <summary>
    /// A running routine owned by a MonoBehaviour. A yielded null (or unknown value) waits a frame; a nested
    /// IEnumerator runs in place; a Coroutine or AsyncOperation is waited for; WaitForSeconds and WaitForEndOfFrame as named.
    /// </summary>
    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour owner;
        internal readonly IEnumerator routine;
        private readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        private object waitingOn;
        private float resumeAt;
        private int steppedFrame;
        private List<Action> doneCallbacks;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            this.owner = owner;
            this.routine = routine;
            stack.Push(routine);
        }

        internal bool IsDone { get; private set; }

        internal void WhenDone(Action callback)
        {
            if (IsDone) callback();
            else (doneCallbacks ??= new List<Action>()).Add(callback);
        }

        internal bool Ready(bool endOfFrame)
        {
            if (IsDone) return false;
            if (waitingOn is WaitForEndOfFrame) return endOfFrame;
            if (endOfFrame || steppedFrame >= Time.frameCount) return false;
            switch (waitingOn)
            {
                case WaitForSeconds _:
                    return Time.time >= resumeAt;
                case Coroutine other:
                    return other.IsDone;
                case AsyncOperation operation:
                    return operation.isDone;
                default:
                    return true;
            }
        }

        internal void Step()
        {
            steppedFrame = Time.frameCount;
            waitingOn = null;
            try
            {
                while (!IsDone && stack.Count > 0)
                {
                    var top = stack.Peek();
                    if (!top.MoveNext())
                    {
                        stack.Pop();
                        continue;
                    }
                    if (IsDone) return;
                    var yielded = top.Current;
                    if (yielded is IEnumerator nested)
                    {
                        stack.Push(nested);
                        continue;
                    }
                    if (yielded is WaitForSeconds wait) resumeAt = Time.time + wait.seconds;
                    waitingOn = yielded;
                    return;
                }
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
            Finish();
        }

        internal void Finish()
        {
            if (IsDone) return;
            IsDone = true;
            stack.Clear();
            var callbacks = doneCallbacks;
            doneCallbacks = null;
            if (callbacks == null) return;
            foreach (var callback in callbacks)
            {
                try
                {
                    callback();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                }
            }
        }
    }
}
