/*
 * Supplies the align base's position target, rotation source and forward offset from serialized
 * inspector fields, so this object's own transform follows them.
 */
using UnityEngine;

namespace App.Ui.VrUtils.DumbTransform
{
    public class DumbTransformAlign : DumbTransformAlignBase
    {
        
        [SerializeField] private Transform positionTarget;
        [SerializeField] private Transform rotationTarget;
        [SerializeField] private float forwardValue;

        protected override Transform posTarget => positionTarget;

        protected override Transform rotTarget => rotationTarget;
        protected override float forward => forwardValue;

    }
}
