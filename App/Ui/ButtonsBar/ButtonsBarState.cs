/*
 * Every change method copies the current instance field by field and applies one edit to the copy,
 * so a state already published never changes. Only CreateEmptyState builds one from scratch.
 */
using System;
using UiKit.Base;
using UiKit.VR;

namespace App.Ui.ButtonsBar
{
    /// <summary>
    /// Immutable snapshot of the buttons bar; each change returns a copy with one part changed.
    /// It starts in the lobby, on the flat screen, windowed.
    /// </summary>
    public class ButtonsBarState : IState
    {
        /// <summary>
        /// The only non-default start value; the flags start false and Volume at 0 until the
        /// streams fill them.
        /// </summary>
        public DisplayMode DisplayMode { get; private set; } = DisplayMode.TvMode;
        public bool HasHeadset { get; private set; }
        public bool IsFullscreen { get; private set; }
        public bool InTour { get; private set; }
        public bool HasAudio { get; private set; }
        public bool HasDollhouse { get; private set; }
        public bool IsInDollhouse { get; private set; }
        public int Volume { get; private set; }

        /// <summary>
        /// Private so new states come only from CreateEmptyState or from a copy.
        /// </summary>
        private ButtonsBarState()
        {
        }

        public static ButtonsBarState CreateEmptyState()
        {
            return new ButtonsBarState();
        }

        public ButtonsBarState ToToursPlayer(bool hasAudio, bool hasDollhouse) => Change(state =>
        {
            state.InTour = true;
            state.HasAudio = hasAudio;
            state.HasDollhouse = hasDollhouse;
        });

        /// <summary>
        /// IsInDollhouse is left as it was; it changes only through ChangeIsInDollhouse.
        /// </summary>
        public ButtonsBarState ToLobby() => Change(state =>
        {
            state.InTour = false;
            state.HasAudio = false;
            state.HasDollhouse = false;
        });

        public ButtonsBarState ChangeDisplayMode(DisplayMode displayMode) => Change(state => state.DisplayMode = displayMode);

        public ButtonsBarState ChangeHasHeadset(bool hasHeadset) => Change(state => state.HasHeadset = hasHeadset);

        public ButtonsBarState ChangeFullscreen(bool isFullscreen) => Change(state => state.IsFullscreen = isFullscreen);

        public ButtonsBarState ChangeIsInDollhouse(bool isInDollhouse) => Change(state => state.IsInDollhouse = isInDollhouse);

        public ButtonsBarState ChangeVolume(int volume) => Change(state => state.Volume = volume);

        private ButtonsBarState Change(Action<ButtonsBarState> change)
        {
            // A shallow copy is enough here: every property is an enum, bool or int, so the copy
            // shares nothing with the original.
            var state = (ButtonsBarState)MemberwiseClone();
            change(state);
            return state;
        }
    }
}
