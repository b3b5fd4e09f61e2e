/*
 * Shows the notice text on an object pinned to the camera's central eye, and hides it again after
 * five seconds. Show reparents the object and renders each presenter state. A non-empty text shows
 * the object and starts the timer. When the timer runs out, the view dispatches a null text
 * through the presenter, and the resulting empty state hides the object.
 */
using UiKit.Base;
using UiKit.Utils;
using UniRx;
using UnityEngine;
using Zenject;

namespace App.Ui.Notice
{
    public class NoticeView : BaseView
    {
        [SerializeField] private Transform attachToCamera;
        [SerializeField] private TMPro.TextMeshProUGUI text;
        readonly CompositeDisposable disposable = new CompositeDisposable();
        
        [Inject] private NoticePresenter noticePresenter;
        [Inject] private CameraMarker cameraMarker;

        private const float maxTime = 5;
        /// <summary>
        /// A value of -1 means no countdown is running.
        /// </summary>
        private float timer = -1;
        
        public override void ClickClose()
        {
        }

        public override void Hide()
        {
            // Hide clears the notice for the other subscribers too, then returns the pinned object
            // under this view.
            noticePresenter.Dispatch(new NoticeIntent.NoticeText(null));
            attachToCamera.SetParent(transform);
            disposable.Clear();
        }

        public override void Show()
        {
            attachToCamera.SetParent(cameraMarker.CentralEyePosition);
            attachToCamera.localPosition = Vector3.zero;
            attachToCamera.localRotation = Quaternion.identity;
            noticePresenter.State.Subscribe(Render).AddTo(disposable);
        }

        private void Render(NoticeState state)
        {
            if (state == null || string.IsNullOrEmpty(state.Text))
            {
                timer = -1;
                attachToCamera.gameObject.SetActive(false);
                return;
            }

            // Every new text restarts the full five seconds.
            timer = maxTime;
            attachToCamera.gameObject.SetActive(true);
            text.text = state.Text;
        }

        private void Update()
        {
            if (timer > 0)
            {
                timer -= Time.deltaTime;
                // Example: 0.02 seconds left with a 0.03 second frame gives -0.01. The timer is
                // reset to -1 and a null text is dispatched, and the next render hides the object.
                if (timer < 0)
                {
                    timer = -1;
                    noticePresenter.Dispatch(new NoticeIntent.NoticeText(null));
                }
            }
        }
    }
}
