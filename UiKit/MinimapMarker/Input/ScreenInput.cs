/*
 * Reports clicks on a screen-space minimap image as positions normalized to the image. A fresh
 * observable is built on each read of Click, so every subscriber hooks the trigger separately.
 */
using System;
using UniRx;
using UniRx.Triggers;
using UnityEngine;

namespace UiKit.MinimapMarker.Input
{
    public class ScreenInput : MinimapInput
    {
        [SerializeField, Tooltip("Триггер на миникарте")]
        private ObservablePointerClickTrigger trigger;
        
        [SerializeField]
        private RectTransform minimapImageTransform;

        public override IObservable<Vector2> Click => trigger.OnPointerClickAsObservable().Select(data =>
        {
            return GetLocalNormalPosition2(data.position, minimapImageTransform);
        });

        private static Vector2 GetLocalNormalPosition
        (
            Vector2 screenPosition,
            RectTransform rect,
            Camera eventCam
        )
        {
            var size = rect.sizeDelta;
            RectTransformUtility.ScreenPointToLocalPointInRectangle
            (
                rect,
                screenPosition,
                eventCam,
                out var result
            );
            return result / size + rect.pivot;
        }

        /// <summary>
        /// Treats the image as flush with the right and bottom screen edges; with width 1920, size
        /// (400, 300) and pivot zero, a click at (1720, 150) gives (0.5, 0.5).
        /// </summary>
        private static Vector2 GetLocalNormalPosition2(Vector2 p, RectTransform rect)
        {
            var size = rect.sizeDelta;
            var w = Screen.width;
            var x = p.x - (w - size.x);
            var y = p.y;
            var result = new Vector2(x, y);
            return result / size + rect.pivot;
        }
    }
}
