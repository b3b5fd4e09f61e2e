/*
 * Connects a UI slider to the presenter: renders volume states while shown and dispatches the
 * user's slider changes.
 */
using UiKit.Base;
using UniRx;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace UiKit.Action.Video
{
    public class VolumeSliderView : BaseView
    {
        [SerializeField]
        private Slider slider;

        [Inject]
        private VolumeSliderPresenter actionVolumeSliderPresenter;
        private readonly CompositeDisposable disposable = new CompositeDisposable();

        /// <summary>
        /// -1 is outside the slider's range, so the first state received is always applied.
        /// </summary>
        private int lastVolume = -1;

        public override void Show()
        {
            actionVolumeSliderPresenter.State.Subscribe(Render).AddTo(disposable);
        }

        public override void Hide()
        {
            disposable.Clear();
        }

        public override void ClickClose()
        {
        }

        private void Render(VolumeSliderState state)
        {
            // Skipping equal volumes stops the echo of the user's own change from rewriting the
            // slider.
            if (lastVolume != state.Volume)
            {
                lastVolume = state.Volume;
                slider.value = lastVolume;
            }
        }

        public void ChangeValue(float value)
        {
            // Recorded before dispatch, so the matching state that comes back is ignored.
            lastVolume = (int)value;
            actionVolumeSliderPresenter.Dispatch(new VolumeSliderIntent.VolumeValue(lastVolume));
        }
    }
}
