/*
 * Bind sets an empty state, then wires each intent type to one interactor call and each interactor
 * stream to one state field. The tour and lobby intents are the only ones that do both, telling
 * the interactor first and then rewriting the layout flags in the state.
 */
using UiKit.Base;
using UniRx;

namespace App.Ui.ButtonsBar
{
    /// <summary>
    /// Turns the bar's intents into interactor calls; the state follows the interactor's streams,
    /// and the tour or lobby layout follows ToToursPlayer and ToLobby.
    /// </summary>
    public class ButtonsBarPresenter : Presenter<ButtonsBarState, ButtonsBarIntent, IButtonsBarInteractor>
    {
        public ButtonsBarPresenter(IButtonsBarInteractor interactor) : base(interactor)
        {
        }

        protected override void Bind()
        {
            // Must come first: the stream subscriptions below read State.Value, and a stream such
            // as the volume one can emit as soon as it is subscribed.
            SetState(ButtonsBarState.CreateEmptyState());

            intents.Where(intent => intent is ButtonsBarIntent.UpdateHasHeadset)
                .Subscribe(_ => interactor.UpdateHasHeadset());

            // The Where guarantees that the cast below succeeds.
            intents.Where(intent => intent is ButtonsBarIntent.ToToursPlayer)
                .Select(intent => (ButtonsBarIntent.ToToursPlayer)intent)
                .Subscribe(ToToursPlayer);

            intents.Where(intent => intent is ButtonsBarIntent.ToLobby)
                .Subscribe(_ => ToLobby());

            intents.Where(intent => intent is ButtonsBarIntent.TVVRValue)
                .Subscribe(_ => interactor.SwitchDisplayMode());

            intents.Where(intent => intent is ButtonsBarIntent.FullscreenValue)
                .Subscribe(_ => interactor.SwitchFullscreen());

            intents.Where(intent => intent is ButtonsBarIntent.DollhouseValue)
                .Subscribe(_ => interactor.SwitchDollhouse());

            intents.Where(intent => intent is ButtonsBarIntent.VolumeValue)
                .Select(intent => (ButtonsBarIntent.VolumeValue)intent)
                .Subscribe(intent => interactor.SetVolume(intent.Value));

            // Each value rewrites one field of the latest state; e.g. a volume of 40 gives a copy
            // with Volume 40 and everything else kept.
            interactor.DisplayModeAsObservable().Subscribe(mode => SetState(State.Value.ChangeDisplayMode(mode)));
            interactor.HasHeadsetAsObservable().Subscribe(value => SetState(State.Value.ChangeHasHeadset(value)));
            interactor.FullscreenAsObservable().Subscribe(value => SetState(State.Value.ChangeFullscreen(value)));
            interactor.IsInDollhouseAsObservable().Subscribe(value => SetState(State.Value.ChangeIsInDollhouse(value)));
            interactor.VolumeAsObservable().Subscribe(value => SetState(State.Value.ChangeVolume(value)));
        }

        /// <summary>
        /// The interactor goes first so the dollhouse stream follows this tour's module; the audio
        /// and dollhouse flags come from the intent.
        /// </summary>
        private void ToToursPlayer(ButtonsBarIntent.ToToursPlayer intent)
        {
            interactor.ToToursPlayer(intent.TourObject);
            SetState(State.Value.ToToursPlayer(intent.HasAudio, intent.HasDollhouse));
        }

        private void ToLobby()
        {
            // IsInDollhouse is left to the interactor's stream, which turns false once the module
            // is cleared.
            interactor.ToLobby();
            SetState(State.Value.ToLobby());
        }
    }
}
