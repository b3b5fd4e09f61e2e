/*
 * Reports pointer presses on a world-space minimap image as positions normalized to the image,
 * computed from the world point of the press raycast.
 */
using System;
using UniRx;
using UniRx.Triggers;
using UnityEngine;

namespace UiKit.MinimapMarker.Input
{
    public class RaycastInput : MinimapInput
    {
        private readonly Subject<Vector2> click = new Subject<Vector2>();

        public override IObservable<Vector2> Click => click;
        
        [SerializeField]
        private ObservablePointerDownTrigger trigger;

        [SerializeField]
        private Transform minimapImageTransform;
        
        [SerializeField]
        private float canvasScale;

        private Vector2 GetLocalClickPosition(Vector3 position3D)
        {
            // Projecting the offset onto the image's unit right and up axes gives in-plane
            // distances from the pivot in world units and discards any depth component.
            var clickVector = position3D - minimapImageTransform.position;
            
            var xPosition = Vector3.Dot(clickVector, minimapImageTransform.right);
            var yPosition = Vector3.Dot(clickVector, minimapImageTransform.up);

            return new Vector2(xPosition, yPosition);
        }

        /// <summary>
        /// Adding the pivot moves the origin to the image's corner, so the result runs 0..1, as the
        /// screen input's does.
        /// </summary>
        private Vector2 NormalizeLocal(Vector2 localClick)
        {
            return localClick / NormalizeVector2Factor + ((RectTransform) minimapImageTransform).pivot;
        }

        /// <summary>
        /// Layout size in world units, so canvasScale must match the canvas's world scale;
        /// sizeDelta (200, 100) at 0.01 gives (2, 1), so a hit 0.5 right of and 0.25 above a
        /// centered pivot maps to (0.75, 0.75).
        /// </summary>
        private Vector2 NormalizeVector2Factor => ((RectTransform) minimapImageTransform).sizeDelta * canvasScale;

        private void Start()
        {
            trigger.OnPointerDownAsObservable().Select(data =>
            {
                var localUv = GetLocalClickPosition(data.pointerPressRaycast.worldPosition);
                return NormalizeLocal(localUv);
            }).Subscribe(click).AddTo(this);
        }
    }
}
