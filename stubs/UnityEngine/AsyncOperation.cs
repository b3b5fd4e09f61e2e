// Stand-in for UnityEngine.AsyncOperation: completes once, raising `completed` on the loop.
using System;

namespace UnityEngine
{
    public class AsyncOperation
    {
        private Action<AsyncOperation> completedHandlers;

        public bool isDone { get; private set; }
        public float progress { get; protected set; }

        public event Action<AsyncOperation> completed
        {
            add
            {
                if (isDone) value(this);
                else completedHandlers += value;
            }
            remove => completedHandlers -= value;
        }

        protected internal void Complete()
        {
            progress = 1f;
            isDone = true;
            var handlers = completedHandlers;
            completedHandlers = null;
            handlers?.Invoke(this);
        }
    }
}
