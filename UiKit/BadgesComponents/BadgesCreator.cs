/*
 * Hands out and takes back badge views of one prefab through a lazily created SimplePool.
 * Controllers compare creators to decide whether existing views can be reused.
 */
using UnityEngine;

namespace UiKit.BadgesComponents
{
    public class BadgesCreator : MonoBehaviour
    {
        [SerializeField] private BadgeView prefab;

        private SimplePool<BadgeView> pool;

        private SimplePool<BadgeView> Pool
        {
            get
            {
                if (pool == null)
                {
                    pool = new SimplePool<BadgeView>(prefab);
                }

                return pool;
            }
        }

        public BadgeView Pop()
        {
            return Pool.Pop();
        }

        public void Push(BadgeView badge)
        {
            Pool.Push(badge);
        }
    }
}
