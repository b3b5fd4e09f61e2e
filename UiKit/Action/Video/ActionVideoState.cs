/*
 * Holds one immutable snapshot of the video popup: display mode, video path or URL, its position
 * and the current tour object. Each CreateState overload copies the previous snapshot and replaces
 * one part. Changing the display mode also clears the video and position, so a mode switch always
 * closes the player.
 */
using UiKit.Base;
using UiKit.VR;
using UnityEngine;
using Core;

namespace UiKit.Action.Video
{
    public class ActionVideoState : IState
    {
        #region Fields

        /// <summary>
        /// Read by the view to choose which video surfaces can play.
        /// </summary>
        public readonly DisplayMode displayMode;
        public readonly string Video;
        public readonly ITourObject TourObject;
        public readonly Vector3 Position;

        #endregion

        #region Protected

        #endregion

        #region Public

        #endregion

        #region ProtectedMethods

        /// <summary>
        /// Private, so states come only from the factory methods below, which always start from an
        /// existing state.
        /// </summary>
        private ActionVideoState(DisplayMode displayMode, string video, Vector3 position, ITourObject tourObject)
        {
            this.displayMode = displayMode;
            Video = video;
            Position = position;
            TourObject = tourObject;
        }

        #endregion

        #region PublicMethods

        public static ActionVideoState CreateEmptyState()
        {
            // The starting state has no video or tour, TvMode and a zero position.
            return new ActionVideoState(DisplayMode.TvMode, null, Vector3.zero, null);
        }

        public static ActionVideoState CreateState(string video, Vector3 position, ActionVideoState value)
        {
            return new ActionVideoState(value.displayMode, video, position, value.TourObject);
        }
        
        public static ActionVideoState CreateState(ITourObject tourObject, ActionVideoState value)
        {
            return new ActionVideoState(value.displayMode, value.Video, value.Position, tourObject);
        }

        public static ActionVideoState CreateState(DisplayMode displayMode, ActionVideoState value)
        {
            // The video and position are dropped on a mode change, so the view sees an empty video
            // and stops playback.
            return new ActionVideoState(displayMode, null, Vector3.zero, value.TourObject);
        }

        #endregion

        #region PrivateMethods

        #endregion
    }
}
