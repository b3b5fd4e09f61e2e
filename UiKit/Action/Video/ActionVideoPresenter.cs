/*
 * Folds each input into a new immutable ActionVideoState built from the previous one. The inputs
 * are the video and position from the interactor, the tour object, the Close intent and the
 * display mode. Video and tour changes keep the other parts of the state. A display mode change
 * drops the current video, so switching modes closes the player.
 */
using UiKit.Base;
using UiKit.VR;
using UniRx;
using UnityEngine;

namespace UiKit.Action.Video
{
    public class ActionVideoPresenter : Presenter<ActionVideoState, ActionVideoIntent, IActionVideoInteractor>
    {
        #region Fields

        #endregion

        #region Protected

        #endregion

        #region Public

        public ActionVideoPresenter(IActionVideoInteractor interactor, IDisplayModeRepository changeModeInteractor) : base(interactor)
        {
            changeModeInteractor.DisplayModeAsObservable().Subscribe(ChangeMode);
            // Applies the current mode right away instead of waiting for the next change.
            ChangeMode(changeModeInteractor.Get());
        }

        #endregion

        #region ProtectedMethods

        protected override void Bind()
        {
            // An empty state is set first, because every CreateState helper copies parts of
            // State.Value.
            SetState(ActionVideoState.CreateEmptyState());
            interactor.ActionVideoAsObservable().Subscribe(ChangeVideo);
            interactor.TourObjectAsObservable().Subscribe(ChangeTour);
            intents.Where(intent => intent is ActionVideoIntent.Close)
                .Select(intent => (ActionVideoIntent.Close) intent)
                .Subscribe(ClosePopup);
        }

        #endregion

        #region PublicMethods

        #endregion

        #region PrivateMethods

        private void ChangeTour(Core.ITourObject tourObject)
        {
            SetState(ActionVideoState.CreateState(tourObject, State.Value));
        }

        private void ClosePopup(ActionVideoIntent.Close intent)
        {
            // Closing clears the video and position but keeps the tour object and display mode.
            SetState(ActionVideoState.CreateState(null, Vector3.zero, State.Value));
        }

        private void ChangeVideo((string video, Vector3 position) action)
        {
            // A null video from the interactor passes straight through and closes the player the
            // same way the Close intent does.
            SetState(ActionVideoState.CreateState(action.video, action.position, State.Value));
        }

        private void ChangeMode(DisplayMode displayMode)
        {
            SetState(ActionVideoState.CreateState(displayMode, State.Value));
        }

        #endregion
    }
}
