/*
 * Align variant whose targets are the transforms of the injected marker components, and which
 * moves a separate serialized object instead of itself. Zenject fills both markers, and LateUpdate
 * reads their transforms, so both must be bound before that first LateUpdate.
 */
using UiKit.Utils.DumbTransform;
using UiKit.Zenject;
using UnityEngine;
using Zenject;

namespace App.Ui.VrUtils.DumbTransform
{
    public class DumbTransformAlignSpecial : DumbTransformAlignBase, INeedInjectBeforeUse
    {
        [Inject]
        private DumbTransformAlignMarkerPosition markerPosition;
        
        [Inject]
        private DumbTransformAlignMarkerRotation markerRotation;
        
        [SerializeField] 
        private float forwardValue;
        
        [SerializeField] 
        private Transform objectChanger;
        
        protected override Transform posTarget => markerPosition.transform;
        
        protected override Transform rotTarget => markerRotation.transform;
        protected override float forward => forwardValue;
        
        protected override Transform self => objectChanger;
        
    }
}
