/*
 * Turns an object each frame to face the viewer while Billboard is set. Outside VR it copies the
 * regular camera's rotation; in VR it looks away from the VR camera. The display mode is read on
 * the first eligible frame, then kept current by a subscription that is released on destroy.
 */
using UiKit.Utils;
using UiKit.VR;
using UiKit.Zenject;
using UniRx;
using UnityEngine;
using Zenject;
using DisplayMode = UiKit.VR.DisplayMode;

namespace UiKit.Overlay {
    public class Billboardmode : MonoBehaviour, INeedInjectBeforeUse {
        public bool Billboard;

        [Inject] private CameraMarker cameraMarker;
        [Inject] private IDisplayModeRepository changeModeInteractor;

        /// <summary>
        /// Null until the display mode is read; while null, Update takes the VR branch.
        /// </summary>
        private bool? isVR;
        private readonly CompositeDisposable disposable = new CompositeDisposable();

        private void Update() {
            if (cameraMarker != null && Billboard) {
                if (isVR == null && changeModeInteractor != null) {
                    isVR = changeModeInteractor.Get() == DisplayMode.VrMode;
                    changeModeInteractor.DisplayModeAsObservable().Subscribe(value => {
                        isVR = value == DisplayMode.VrMode;
                    }).AddTo(disposable);
                }
                            
                if (isVR != null && !isVR.Value) {
                    transform.rotation = cameraMarker.Camera.transform.rotation;
                } else {
                    // The forward axis points along the line from the VR camera through this
                    // object, so it faces away from the viewer.
                    transform.rotation =
                        Quaternion.LookRotation(transform.position - cameraMarker.VRCamera.transform.position, Vector3.up);
                }
            }
        }

        private void OnDestroy() {
            disposable.Clear();
        }
    }
}
