/*
 * Renders the presenter's state as a playing or stopped video. When a new, non-empty video differs
 * from the one already loaded, it registers itself as an extra audio source on the tour's audio
 * module and prepares the player. It then starts playback on every surface that can play the
 * current display mode and activates the controller. When the state's video becomes empty while
 * one is loaded, it reverses all of this. Show subscribes to the state and attaches the UI to the
 * camera, and Hide dispatches Close and drops that subscription.
 */
using Core.TourModules.AudioModule;
using Cysharp.Threading.Tasks;
using UiKit.Base;
using UiKit.Utils;
using UiKit.VR;
using UniRx;
using UnityEngine;
using UnityEngine.Video;
using Zenject;

namespace UiKit.Action.Video
{
    public class ActionVideoView : BaseView, AudioModule.IAnotherSource
    {
        public enum PlayStatus
        {
            Play,
            Prepared,
            Stop,
        }

        #region Fields

        [SerializeField] private ActionVideoBase[] videoView;
        [SerializeField] private ActionVideoViewController controller;
        [SerializeField] private VideoPlayer videoPlayer;
        [SerializeField] private AudioSource audioSource;
        [SerializeField] private Transform attachToCamera;
        [SerializeField] private Canvas vrCanvas;
        [Inject] private ActionVideoPresenter actionVideoPresenter;
        [Inject] private CameraMarker cameraMarker;
        private readonly CompositeDisposable disposable = new CompositeDisposable();
        private AudioModule audioModule;
        private PlayStatus playStatus = PlayStatus.Stop;
        /// <summary>
        /// Path or URL of the loaded video, compared against each state so a repeated value does
        /// not restart playback; null when closed.
        /// </summary>
        private string uri;

        #endregion

        #region Protected

        #endregion

        #region Public

        /// <summary>
        /// Does nothing when no video is loaded; otherwise it waits for the end of the frame before
        /// dispatching Close.
        /// </summary>
        public override async void ClickClose()
        {
            if (!string.IsNullOrEmpty(uri))
            {
                await UniTask.WaitForEndOfFrame();
                actionVideoPresenter.Dispatch(new ActionVideoIntent.Close());
            }
        }

        public void SetStatus(PlayStatus status)
        {
            playStatus = status;
        }

        public override void Hide()
        {
            // Close is dispatched on every Hide, even with no video loaded, and then the state
            // subscription is disposed.
            actionVideoPresenter.Dispatch(new ActionVideoIntent.Close());
            disposable.Clear();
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
                // Parents the UI to the central eye with zero local offset and rotation, so it
                // follows the camera until Hide moves it back under this view.
                attachToCamera.SetParent(cameraMarker.CentralEyePosition);
                attachToCamera.localPosition = Vector3.zero;
                attachToCamera.localRotation = Quaternion.identity;
            }
            actionVideoPresenter.State.Subscribe(Render).AddTo(disposable);
        }

        #endregion

        #region ProtectedMethods

        private async void Render(ActionVideoState state)
        {
            // The audio module is looked up again on every render, so it follows the current tour
            // and is null without one.
            if (state != null && state.TourObject != null)
            {
                state.TourObject.TryGetModule(out audioModule);
            }
            else
            {
                audioModule = null;
            }

            //1. Start and update video
            if (!string.IsNullOrEmpty(state?.Video) && state.Video != uri)
            {
                audioModule?.AddAnotherSource(this);
                uri = state.Video;
                // Cancels a PlayVideo still waiting on preparation for an earlier video before the
                // new one starts.
                StopAllCoroutines();
                await StartCoroutine(PlayVideo(uri, state.displayMode));
            }

            //2. Close video
            if (string.IsNullOrEmpty(state?.Video) && !string.IsNullOrEmpty(uri))
            {
                //Stop and clear all
                StopAllCoroutines();
                videoPlayer.Pause();
                audioSource.Pause(); 
                // Clearing uri lets the same video start again the next time the state carries it.
                uri = null;
                audioModule?.RemoveAnotherSource(this);

                //Clear status
                SetStatus(PlayStatus.Stop);
                foreach (ActionVideoBase video in videoView)
                {
                    video.Stop();
                    video.gameObject.SetActive(false);
                }

                //Deactivate Controller
                if (controller != null)
                {
                    controller.Deactivate();
                }
            }
        }

        #endregion

        #region PublicMethods

        #endregion

        #region PrivateMethods

        /// <summary>
        /// The uri parameter shadows the field. Audio track 0 is routed to audioSource, and the
        /// loop polls once per frame until preparation finishes, so the surfaces and controller
        /// start only once the length and texture are known.
        /// </summary>
        private System.Collections.IEnumerator PlayVideo(string uri, DisplayMode displayMode)
        {
            SetStatus(PlayStatus.Prepared);
            videoPlayer.source = VideoSource.Url;
            videoPlayer.url = uri;
            videoPlayer.audioOutputMode = VideoAudioOutputMode.AudioSource;
            videoPlayer.EnableAudioTrack(0, true);
            videoPlayer.SetTargetAudioSource(0, audioSource);
            videoPlayer.Prepare();
            
            while (!videoPlayer.isPrepared)
            {
                yield return null;
            }
            
            SetStatus(PlayStatus.Play);
            videoPlayer.Play();
            audioSource.Play();

            foreach (ActionVideoBase video in videoView)
            {
                // Only surfaces that accept the display mode are shown; the others stay inactive
                // from the last close.
                if (video.CanPlay(displayMode))
                {
                    video.gameObject.SetActive(true);
                    video.Play();
                }
            }

            if (controller != null)
            {
                controller.Activate();
            }
        }

        #endregion
    }
}
