/*
 * Each frame turns this object so its forward axis points away from target, with world up kept up.
 */
namespace SharedGateways.VrStuff
{
    using UnityEngine;

    public class Billboard : MonoBehaviour
    {
        public Transform target;

        private Transform self;

        private void Awake()
        {
            self = transform;
        }

        /// <summary>
        /// Runs after all Update calls, so it uses the frame's final positions.
        /// </summary>
        private void LateUpdate()
        {
            if (target == null)
            {
                return;
            }

            self.rotation = Quaternion.LookRotation(self.position - target.position,
                Vector3.up);
            
        }
    }
}
