/*
 * Each LateUpdate, places a transform at the position target, pushed along the rotation target's
 * forward axis by a subclass-given distance, and copies that target's rotation.
 */
using UiKit.Utils.DumbTransform;
using UnityEngine;

namespace App.Ui.VrUtils.DumbTransform
{
    public abstract class DumbTransformAlignBase: MonoBehaviour
    {
        protected abstract Transform posTarget { get; }
        protected abstract Transform rotTarget { get; }

        protected virtual Transform self => transform;
        
        protected abstract float forward { get; }

        private void LateUpdate()
        {
            self.position = posTarget.position + rotTarget.forward * forward;
            self.rotation = rotTarget.rotation;
        }
    }
}
