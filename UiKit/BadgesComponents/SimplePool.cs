/*
 * Keeps inactive instances of one prefab on a stack with no size limit. Pop reuses and reactivates
 * the most recently pushed object, or instantiates a new copy when the stack is empty. Push
 * deactivates an object and stores it.
 */
using System.Collections.Generic;
using JetBrains.Annotations;
using UnityEngine;

namespace UiKit.BadgesComponents
{
    public class SimplePool<T> where T : Component
    {
        [NotNull] private readonly Stack<T> pool = new Stack<T>();

        private T prefab;

        public SimplePool(T prefab)
        {
            this.prefab = prefab;
        }

        public T Pop()
        {
            if (pool.Count == 0)
            {
                return Object.Instantiate(prefab);
            }
            
            var obj = pool.Pop();
            obj.gameObject.SetActive(true);
            return obj;
        }

        public void Push(T obj)
        {
            obj.gameObject.SetActive(false);
            pool.Push(obj);
        }
    }
}
