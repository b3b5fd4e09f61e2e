// Stand-in for the Unity player loop: the host (or a test) calls RunFrame once per frame.
// Work posted to the loop (async continuations, frame waits) runs on the loop thread, as in Unity; then the scene's
// Start, Update, Invoke, coroutines, LateUpdate, end-of-frame waits and destroys, in the engine's order.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Threading;

namespace UnityEngine
{
    public static class EngineLoop
    {
        private static readonly ConcurrentQueue<Action> posted = new ConcurrentQueue<Action>();
        private static readonly List<Action> frameCallbacks = new List<Action>();
        private static readonly LoopContext context = new LoopContext();

        public static event Action Update;
        public static event Action LateUpdate;

        /// <summary>Runs an action on the loop at the start of the next frame.</summary>
        public static void Post(Action action) => posted.Enqueue(action);

        /// <summary>Makes the calling thread the loop thread: async continuations come back to it.</summary>
        public static void Install() => SynchronizationContext.SetSynchronizationContext(context);

        public static void RunFrame(float deltaTime = 1f / 60f)
        {
            Install();
            Time.Advance(deltaTime);
            var count = posted.Count;
            for (var i = 0; i < count && posted.TryDequeue(out var action); i++)
                Run(action);
            SceneLoop.RunStarts();
            SceneLoop.RunUpdates("Update");
            Update?.Invoke();
            SceneLoop.RunInvokes();
            SceneLoop.RunCoroutines(false);
            SceneLoop.RunUpdates("LateUpdate");
            LateUpdate?.Invoke();
            SceneLoop.RunCoroutines(true);
            SceneLoop.RunDestroys();
        }

        /// <summary>Runs frames until the condition holds or the wall-clock timeout passes.</summary>
        public static bool RunUntil(Func<bool> condition, int timeoutMs = 10000)
        {
            var deadline = DateTime.UtcNow.AddMilliseconds(timeoutMs);
            while (!condition())
            {
                if (DateTime.UtcNow > deadline) return false;
                RunFrame();
                if (posted.IsEmpty) Thread.Sleep(1);
            }
            return true;
        }

        private static void Run(Action action)
        {
            try
            {
                action();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
        }

        private class LoopContext : SynchronizationContext
        {
            public override void Post(SendOrPostCallback d, object state) => posted.Enqueue(() => d(state));
            public override void Send(SendOrPostCallback d, object state) => d(state);
            public override SynchronizationContext CreateCopy() => this;
        }
    }
}
