using Core.TourModules.AudioModule;
using Core.TourModules.DollhouseModule;
using Domain.Entities;
using Domain.UseCases.CoreCases;
using UiKit.Base;
using UiKit.Navigator;
using UiKit.VR;
using UniRx;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace App.Ui.ButtonsBar
{
    /// <summary>
    /// The bar over the lobby and the tour: TV/VR, full screen, and while a tour plays its
    /// dollhouse, volume and the way back to the lobby. The tour's finishing variants go under
    /// finishObject.
    /// </summary>
    public class ButtonsBarView : BaseView
    {
        public GameObject finishObject;

        [SerializeField] private Toggle tvVrToggle;
        [SerializeField] private Toggle fullscreenToggle;
        [SerializeField] private Toggle dollhouseToggle;
        [SerializeField] private Slider volumeSlider;
        [SerializeField] private Button toLobbyButton;

        [Inject] private ButtonsBarPresenter buttonsBarPresenter;
        [Inject] private GetLaunchedTour getLaunchedTour;
        [Inject] private ITourPlayerNavigator tourPlayerNavigator;

        private readonly CompositeDisposable disposable = new CompositeDisposable();
        /// <summary>
        /// True while Render writes to the controls, so that the toggles' value-changed callbacks it
        /// triggers do not dispatch intents back.
        /// </summary>
        private bool render;

        public override void Show()
        {
            buttonsBarPresenter.Dispatch(new ButtonsBarIntent.UpdateHasHeadset());
            getLaunchedTour.Observe().Subscribe(HandleTourStatus).AddTo(disposable);
            buttonsBarPresenter.State.Subscribe(Render).AddTo(disposable);
        }

        public override void Hide()
        {
            disposable.Clear();
        }

        /// <summary>
        /// A headset may come or go at any time; without one the mode goes back to the flat screen.
        /// </summary>
        private void Update()
        {
            buttonsBarPresenter.Dispatch(new ButtonsBarIntent.UpdateHasHeadset());
        }

        public override void ClickClose()
        {
        }

        private void HandleTourStatus(TourLaunchStatus status)
        {
            if (status is TourLaunchStatus.Playing playing)
            {
                var tour = playing.TourObject;
                buttonsBarPresenter.Dispatch(new ButtonsBarIntent.ToToursPlayer(tour,
                    tour.TryGetModule<AudioModule>(out _), tour.TryGetModule<DollhouseModule>(out _), null));
            }
            else if (status is TourLaunchStatus.NothingIsHappening)
            {
                buttonsBarPresenter.Dispatch(new ButtonsBarIntent.ToLobby());
            }
        }

        private void Render(ButtonsBarState state)
        {
            render = true;

            tvVrToggle.isOn = state.DisplayMode == DisplayMode.VrMode;
            // The way into VR is open only with a headset; the way out always is.
            tvVrToggle.interactable = state.HasHeadset || state.DisplayMode == DisplayMode.VrMode;
            fullscreenToggle.isOn = state.IsFullscreen;
            dollhouseToggle.gameObject.SetActive(state.InTour && state.HasDollhouse);
            dollhouseToggle.isOn = state.IsInDollhouse;
            volumeSlider.gameObject.SetActive(state.InTour && state.HasAudio);
            volumeSlider.value = state.Volume;
            toLobbyButton.gameObject.SetActive(state.InTour);
            if (finishObject != null)
                finishObject.SetActive(state.InTour);

            render = false;
        }

        /// <summary>
        /// The toggles only ask for a switch; drawing the state again puts back one the
        /// interactor refused.
        /// </summary>
        private void Switch(ButtonsBarIntent intent)
        {
            if (render)
                return;

            buttonsBarPresenter.Dispatch(intent);
            Render(buttonsBarPresenter.State.Value);
        }

        public void TVVROnValueChanged(bool value)
        {
            Switch(new ButtonsBarIntent.TVVRValue());
        }

        public void FullscreenOnValueChanged(bool value)
        {
            Switch(new ButtonsBarIntent.FullscreenValue());
        }

        public void DollhouseOnValueChanged(bool value)
        {
            Switch(new ButtonsBarIntent.DollhouseValue());
        }

        /// <summary>
        /// Render setting the slider reaches here too, so the stored volume reaches the listener.
        /// </summary>
        public void VolumeOnValueChanged(float value)
        {
            buttonsBarPresenter.Dispatch(new ButtonsBarIntent.VolumeValue((int)value));
        }

        /// <summary>
        /// Stopping the tour brings the lobby back, and with it the bar's lobby layout.
        /// </summary>
        public void ClickToLobby()
        {
            tourPlayerNavigator.ToLobby();
        }
    }
}
