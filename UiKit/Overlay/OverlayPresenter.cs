/*
 * Turns overlay intents into interactor calls and folds three interactor streams, the overlay
 * dictionary, the visibility flag and a settings-changed signal, into OverlayState. Bind sets the
 * first state before it subscribes to anything, and each stream handler builds the next state from
 * State.Value. Intents only flow out to the interactor, and state changes only come back through
 * the interactor's streams, so no intent handler touches state itself.
 */
using UiKit.Base;
using UiKit.Settings;
using UniRx;
using Zenject;
using Core.TourModules.OverlayModule;
using Domain.Entities;
using System.Collections.Generic;
using Core.Utils;

namespace UiKit.Overlay
{
    /// <summary>
    /// Routes overlay intents to the interactor and folds overlay data, visibility and language
    /// into OverlayState.
    /// </summary>
    public class OverlayPresenter : Presenter<OverlayState, OverlayIntent, IOverlayInteractor>
    {
        public OverlayPresenter(IOverlayInteractor interactor) : base(interactor)
        {
        }

        /// <summary>
        /// Setting the empty state before the subscriptions gives the handlers a State.Value to
        /// build on if a stream emits as soon as it is subscribed.
        /// </summary>
        protected override void Bind()
        {
            // The initial state has no overlays, is visible, and uses the configured default
            // language.
            SetState(OverlayState.CreateEmptyState(Configuration.Value<string>(Cfg.Lang)));
            // Each intent type is filtered by its runtime type and cast, and an intent of any
            // other type gets no handler here.
            intents.Where(intent => intent is OverlayIntent.Reset).Select(intent => intent as OverlayIntent.Reset).Subscribe(Reset);
            intents.Where(intent => intent is OverlayIntent.Action)
                 .Select(intent => intent as OverlayIntent.Action)
                 .Subscribe(ExecuteAction);
            intents.Where(intent => intent is OverlayIntent.NoAction)
                 .Select(intent => intent as OverlayIntent.NoAction)
                 .Subscribe(NoAction);
            intents.Where(intent => intent is OverlayIntent.ChangeOverlayElements)
                .Select(intent => intent as OverlayIntent.ChangeOverlayElements)
                .Subscribe(ChangeOverlayElements);
            // These three streams are the only source of state updates after the initial state.
            interactor.OverlaysAsObservable().Subscribe(ChangeOverlays);
            interactor.ShowAsObservable().Subscribe(ChangeShow);
            interactor.ChangedSettingsAsObservable().Subscribe(ChangedSettings);
        }

        private void NoAction(OverlayIntent.NoAction intent)
        {
            interactor.ClickNoAction(intent.position);
        }

        private void ChangeOverlayElements(OverlayIntent.ChangeOverlayElements intent)
        {
            this.interactor.ChangeOverlayElements(intent.Elements);
        }

        private void ChangedSettings(Unit obj)
        {
            // Settings changes re-read the default language; state is replaced only if it differs.
            SetState(OverlayState.GetState(this.State.Value, Configuration.Value<string>(Cfg.Lang)));
        }

        private void ChangeShow(bool isShow)
        {
            // The next state is built from the current one with the new flag.
            SetState(OverlayState.GetState(this.State.Value, isShow));
        }

        private void ChangeOverlays(Dictionary<string, Core.TourModules.OverlayModule.Overlay> overlays)
        {
            // The dictionary reference is passed on unchanged, and OverlayView rebuilds its
            // elements only when it receives a different reference.
            SetState(OverlayState.GetState(this.State.Value, overlays));
        }

        private void Reset(OverlayIntent.Reset intent)
        {
            // State changes here only if the interactor then emits on one of its streams.
            this.interactor.ResetOverlays();
        }

        private void ExecuteAction(OverlayIntent.Action intent)
        {
            this.interactor.ExecuteAction(intent.actions, intent.position);
        }
    }
}
