/*
 * Turns show and hide intents into interactor calls, then builds state from the interactor's
 * status stream. Intents therefore do not change state directly: they round-trip through the
 * interactor subject, which tour-status hides also feed.
 */
using System;
using UiKit.Base;
using UniRx;
using Zenject;
using Observable = UniRx.Observable;


namespace UiKit.Overlay.OverlayTooltip.UI
{
    public class OverlayTooltipUIPresenter
        : Presenter<OverlayTooltipUIState, OverlayTooltipUIIntent, IOverlayTooltipUIInteractor>
    {
        public OverlayTooltipUIPresenter(IOverlayTooltipUIInteractor interactor) : base(interactor)
        {
        }

        protected override void Bind()
        {
            // The empty state is set first, so ChangeUITooltip can read State.Value.TextUI without
            // a null check.
            SetState(OverlayTooltipUIState.CreateEmptyState());

            interactor
                .TooltipUIAsObservable()
                .Subscribe(ChangeUITooltip);


            intents
                .Where(intent => intent is OverlayTooltipUIIntent.ShowUITooltip)
                .Select(intent => (OverlayTooltipUIIntent.ShowUITooltip)intent)
                .Subscribe(ShowUITooltip);

            intents
                .Where(intent => intent is OverlayTooltipUIIntent.HideUITooltip)
                .Select(intent => (OverlayTooltipUIIntent.HideUITooltip)intent)
                .Subscribe(HideUITooltip);
        }

        void HideUITooltip(OverlayTooltipUIIntent.HideUITooltip obj)
        {
            interactor.HideUITooltip(obj.Text);
        }

        void ShowUITooltip(OverlayTooltipUIIntent.ShowUITooltip obj)
        {
            interactor.ShowUITooltip(obj.Text);
        }

        /// <summary>
        /// A hide clears the tooltip only if its text is null, empty or equal to the current text.
        /// Example: with "A" shown, hide("B") is ignored, while hide("A") or hide(null) clears it.
        /// A show sets state only when the text differs, so repeated shows of "A" emit nothing new.
        /// </summary>
        void ChangeUITooltip(UIStatus obj)
        {
            if (!obj.IsShow)
            {
                if (string.IsNullOrEmpty(obj.Text) || State.Value.TextUI == obj.Text)
                {
                    SetState(OverlayTooltipUIState.CreateEmptyState());
                    return;
                }
            }

            if (obj.IsShow)
            {
                if (State.Value.TextUI != obj.Text)
                {
                    SetState(OverlayTooltipUIState.ChangeUIState(obj.Text));
                }
            }
        }
    }
}
