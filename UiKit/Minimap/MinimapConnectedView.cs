/*
 * Connected view for the minimap whose Show points its canvas at the injected marker's camera when
 * both are set, and whose ClickClose has no effect.
 */
using UiKit.Connected;
using UiKit.Utils;
using UnityEngine;
using Zenject;

namespace UiKit.Minimap
{
    public class MinimapConnectedView : ConnectedView
    {
        [SerializeField]
        private Canvas canvas;
        
        [Inject]
        private CameraMarker cameraMarker;
        
        public override void ClickClose()
        {
        }
        
        public override void Show()
        {
            base.Show();
            if (canvas != null && cameraMarker != null)
                canvas.worldCamera = cameraMarker.Camera;
        }
    }
}
