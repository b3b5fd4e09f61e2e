using System;
using Core;
using UiKit.Base;
using UiKit.VR;

namespace App.Ui.ButtonsBar
{
    /// <summary>
    /// What the buttons bar switches: display mode (VR only with a headset), full screen, the
    /// playing tour's dollhouse and the volume in percent.
    /// </summary>
    public interface IButtonsBarInteractor : IInteractor
    {
        IObservable<DisplayMode> DisplayModeAsObservable();
        IObservable<bool> HasHeadsetAsObservable();
        IObservable<bool> FullscreenAsObservable();
        IObservable<bool> IsInDollhouseAsObservable();
        IObservable<int> VolumeAsObservable();
        void UpdateHasHeadset();
        void ToToursPlayer(ITourObject tourObject);
        void ToLobby();
        void SwitchDisplayMode();
        void SwitchFullscreen();
        void SwitchDollhouse();
        void SetVolume(int value);
    }
}
