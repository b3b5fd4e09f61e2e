/*
 * Turns slider intents into saved volume changes and turns volume changes from the interactor into
 * new slider states.
 */
using System;
using UiKit.Base;
using Domain.Entities;
using UniRx;

namespace UiKit.Action.Video
{
    public class VolumeSliderPresenter : Presenter<VolumeSliderState, VolumeSliderIntent, IVolumeInteractor>
    {
        public VolumeSliderPresenter(IVolumeInteractor interactor) : base(interactor)
        {
        }

        protected override void Bind()
        {
            // Publishes the stored volume before any subscription, so a view shows a value at
            // once.
            SetState(VolumeSliderState.ChangeVolumeValue(Configuration.Value<int>(Cfg.Volume)));
            intents.Where(intent => intent is VolumeSliderIntent.VolumeValue)
                .Select(intent => (VolumeSliderIntent.VolumeValue)intent)
                .Subscribe(ChangeVolumeValueIntent);
            // Saving through SetVolume raises a settings change, which comes back here as a new
            // state; the view drops it when the volume equals its own.
            interactor.VolumeAsObservable().Subscribe(ChangeVolume);
        }

        private void ChangeVolume(int volume)
        {
            SetState(VolumeSliderState.ChangeVolumeValue(volume));
        }

        private void ChangeVolumeValueIntent(VolumeSliderIntent.VolumeValue obj)
        {
            interactor.SetVolume(obj.Value);
        }
    }
}
