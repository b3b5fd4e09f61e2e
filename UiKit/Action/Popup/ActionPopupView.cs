/*
 * Displays the action popup. Show points the VR canvas at the camera, pins the camera-bound
 * transform to the central eye and subscribes to presenter state. Each state then goes to every
 * configured popup entry, which shows itself only in the display modes it is set to play in. Hide
 * closes the popup, drops the subscription and the cached previews, and puts the transform back
 * under this view, so Show and Hide are meant to alternate.
 */
using Core.TourModules.ActionModule;
using Cysharp.Threading.Tasks;
using SharedGateways.PreviewImage;
using System;
using UiKit.Base;
using UiKit.Utils;
using UiKit.VR;
using UniRx;
using UnityEngine;
using Zenject;

namespace UiKit.Action.Popup
{
    public class ActionPopupView:BaseView, IPreviewUser
    {
        [Serializable]
        public class PopupObj
        {
            /// <summary>
            /// Chooses the display modes this entry appears in: a state in VR mode checks
            /// playVrMode, and every other mode checks playTvMode.
            /// </summary>
            [SerializeField] private bool playTvMode;
            [SerializeField] private bool playVrMode;
            [SerializeField] private Popup popup;
            [SerializeField] private GameObject parent;

            /// <summary>
            /// Shows the parent object only when the state is marked isShow and its display mode is
            /// one this entry plays in.
            /// </summary>
            public void Render(ActionPopupState state, Func<Uri, bool, UniTask<Sprite>> getTextureFunc)
            {
                if ((state != null) && state.isShow && (state.displayMode == DisplayMode.VrMode ? playVrMode : playTvMode))
                {
                    parent.SetActive(true);
                    popup.Render(state, getTextureFunc);
                }
                else
                {
                    parent.SetActive(false);
                }
            }
        }

        [SerializeField] PopupObj[] popups;
        [SerializeField] Transform attachToCamera;
        [SerializeField] Canvas vrCanvas;
        [Inject]
        private ActionPopupPresenter actionPopupPresenter;
        [Inject]
        private CameraMarker cameraMarker;
        [Inject]
        private GetPreviewImageUseCase getPreviewImageUseCase;
        private CompositeDisposable disposable = new ();
        
        public override async void ClickClose()
        {
            // The Close intent is sent only after the current frame has finished.
            await UniTask.WaitForEndOfFrame();
            actionPopupPresenter.Dispatch(new ActionPopupIntent.Close());
        }

        public override void Hide()
        {
            actionPopupPresenter.Dispatch(new ActionPopupIntent.Close());
            disposable.Clear();
            // Releases the previews requested through GetPreview, which passes this view as the
            // user.
            getPreviewImageUseCase.ClearCache(this);
            if (attachToCamera != null)
            {
                attachToCamera.SetParent(transform);
            }
        }

        public override void Show()
        {
            if (vrCanvas != null)
            {
                vrCanvas.worldCamera = cameraMarker.Camera;
            }
            if (attachToCamera != null)
            {
                attachToCamera.SetParent(cameraMarker.CentralEyePosition);
                // A zeroed local pose makes the transform sit exactly at the eye.
                attachToCamera.localPosition = Vector3.zero;
                attachToCamera.localRotation = Quaternion.identity;
            }
            
            actionPopupPresenter.State
                .Subscribe(Render).AddTo(disposable);
        }

        private void Render(ActionPopupState state)
        {
            foreach (PopupObj popupObj in popups)
            {
                popupObj.Render(state, GetPreview);
            }
        }


        public async UniTask<Sprite> GetPreview(Uri uri, bool canBeNull)
        {
            return await getPreviewImageUseCase.GetPreview(this, uri, canBeNull);
        }
    }
}
