/*
 * World tooltip counterpart of the screen tooltip presenter. Intents go to the interactor, and its
 * status stream alone sets state, so a tour reset and a view request follow the same path. The
 * empty state is set first, so State.Value is non-null in ChangeWorldTooltip.
 */
using System;
using UiKit.Base;
using UniRx;
using Zenject;
using Observable = UniRx.Observable;

namespace UiKit.Overlay.OverlayTooltip.World
{
    public class OverlayTooltipWorldPresenter
        : Presenter<OverlayTooltipWorldState, OverlayTooltipWorldIntent, IOverlayTooltipWorldInteractor>
    {
        public OverlayTooltipWorldPresenter(
            IOverlayTooltipWorldInteractor interactor) : base(interactor)
        {
        }

        protected override void Bind()
        {
            SetState(OverlayTooltipWorldState.CreateEmptyState());

            interactor
                .TooltipWorldAsObservable()
                .Subscribe(ChangeWorldTooltip);

            intents
                .Where(intent => intent is OverlayTooltipWorldIntent.ShowWorldTooltip)
                .Select(intent => (OverlayTooltipWorldIntent.ShowWorldTooltip)intent)
                .Subscribe(ShowWorldTooltip);

            intents
                .Where(intent => intent is OverlayTooltipWorldIntent.HideWorldTooltip)
                .Select(intent => (OverlayTooltipWorldIntent.HideWorldTooltip)intent)
                .Subscribe(HideWorldTooltip);
        }

        /// <summary>
        /// A hide clears only on null or empty text, or on text equal to the current text. A show
        /// updates state when the text, the position or the normal differs. Example: with "A" shown
        /// at (1,0,0), show("A", (2,0,0), same normal) yields new state, and the view then moves;
        /// show("A", (1,0,0), same normal) yields none.
        /// </summary>
        void ChangeWorldTooltip(WorldStatus obj)
        {
            if (!obj.IsShow)
            {
                if (string.IsNullOrEmpty(obj.Text) || State.Value.TextWorld == obj.Text)
                {
                    SetState(OverlayTooltipWorldState.CreateEmptyState());
                    return;
                }
            }

            if (obj.IsShow)
            {
                if (State.Value.TextWorld != obj.Text ||
                    State.Value.PositionWorld != obj.Position ||
                    State.Value.Normal != obj.Normal)
                {
                    SetState(OverlayTooltipWorldState.ChangeStateWorld(obj.Text, obj.Position, obj.Normal));
                }
            }
        }

        void HideWorldTooltip(OverlayTooltipWorldIntent.HideWorldTooltip obj)
        {
            interactor.HideWorldTooltip(obj.Text);
        }

        void ShowWorldTooltip(OverlayTooltipWorldIntent.ShowWorldTooltip obj)
        {
            interactor.ShowWorldTooltip(obj.Text, obj.Position, obj.Normal);
        }
    }
}
