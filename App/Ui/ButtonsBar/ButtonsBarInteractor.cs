using System;
using App.Presentation;
using Core;
using Core.TourModules.DollhouseModule;
using Domain.Entities;
using UiKit.Settings;
using UiKit.VR;
using UniRx;
using UnityEngine;

namespace App.Ui.ButtonsBar
{
    public class ButtonsBarInteractor : IButtonsBarInteractor
    {
        private readonly IDisplayModeRepository displayModeRepository;
        private readonly IHasHeadset hasHeadset;
        private readonly UltimateUiController ultimateUiController;
        private readonly SettingsUseCase settingsUseCase;

        /// <summary>
        /// The dollhouse of the tour the bar was set up for; null in the lobby or for a tour
        /// without one.
        /// </summary>
        private readonly BehaviorSubject<DollhouseModule> dollhouse = new BehaviorSubject<DollhouseModule>(null);

        public ButtonsBarInteractor(IDisplayModeRepository displayModeRepository, IHasHeadset hasHeadset,
            UltimateUiController ultimateUiController, SettingsUseCase settingsUseCase)
        {
            this.displayModeRepository = displayModeRepository;
            this.hasHeadset = hasHeadset;
            this.ultimateUiController = ultimateUiController;
            this.settingsUseCase = settingsUseCase;
        }

        public IObservable<DisplayMode> DisplayModeAsObservable()
        {
            return displayModeRepository.DisplayModeAsObservable();
        }

        public IObservable<bool> HasHeadsetAsObservable()
        {
            return hasHeadset.HasHeadsetAsObservable();
        }

        /// <summary>
        /// Without a UI controller in the scene the app stays windowed.
        /// </summary>
        public IObservable<bool> FullscreenAsObservable()
        {
            return ultimateUiController == null
                ? Observable.Return(false)
                : ultimateUiController.FullscreenAsObservable();
        }

        public IObservable<bool> IsInDollhouseAsObservable()
        {
            return dollhouse.Select(module => module == null
                    ? Observable.Return(false)
                    : module.IsInDollhouseAsObservable)
                .Switch();
        }

        /// <summary>
        /// The stored volume at once, then again after every settings change.
        /// </summary>
        public IObservable<int> VolumeAsObservable()
        {
            return Observable.Merge(settingsUseCase
                    .ChangedSettingsAsObservable()
                    .Select(value => Configuration.Value<int>(Cfg.Volume)),
                Observable.Return(Configuration.Value<int>(Cfg.Volume)));
        }

        public void UpdateHasHeadset()
        {
            hasHeadset.UpdateHasHeadset();
        }

        public void ToToursPlayer(ITourObject tourObject)
        {
            tourObject.TryGetModule<DollhouseModule>(out var module);
            dollhouse.OnNext(module);
        }

        public void ToLobby()
        {
            dollhouse.OnNext(null);
        }

        /// <summary>
        /// VR goes back to the flat screen; the flat screen goes to VR only with a headset.
        /// </summary>
        public void SwitchDisplayMode()
        {
            if (displayModeRepository.Get() == DisplayMode.VrMode)
                displayModeRepository.Set(DisplayMode.TvMode);
            else if (hasHeadset.HasHeadset())
                displayModeRepository.Set(DisplayMode.VrMode);
        }

        public void SwitchFullscreen()
        {
            if (ultimateUiController != null)
                ultimateUiController.SetFullscreen(!ultimateUiController.IsFullscreen);
        }

        public void SwitchDollhouse()
        {
            dollhouse.Value?.Toggle();
        }

        public void SetVolume(int value)
        {
            // Settings store 0..100; the listener takes 0..1.
            AudioListener.volume = (float)value / 100;
            settingsUseCase.SettingsSave(Cfg.Volume, value);
        }
    }
}
