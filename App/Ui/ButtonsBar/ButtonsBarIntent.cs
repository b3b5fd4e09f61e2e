/*
 * Defines the intents that the buttons bar sends to its presenter, each as a nested subclass of
 * one abstract base so that a handler can tell them apart by type. Only two of them carry data:
 * the tour to open with its options, and a volume value.
 */
using Core;
using UiKit.Base;

namespace App.Ui.ButtonsBar
{
    public abstract class ButtonsBarIntent : IIntent
    {
        public class UpdateHasHeadset : ButtonsBarIntent
        {
        }

        public class ToLobby : ButtonsBarIntent
        {
        }

        /// <summary>
        /// Carries the tour object plus the audio flag, the dollhouse flag and the title, all fixed
        /// at construction.
        /// </summary>
        public class ToToursPlayer : ButtonsBarIntent
        {
            public readonly ITourObject TourObject;
            public readonly bool HasAudio;
            public readonly bool HasDollhouse;
            public readonly string Title;

            public ToToursPlayer(ITourObject tourObject, bool hasAudio, bool hasDollhouse, string title)
            {
                TourObject = tourObject;
                HasAudio = hasAudio;
                HasDollhouse = hasDollhouse;
                Title = title;
            }
        }

        public class TVVRValue : ButtonsBarIntent
        {
        }

        public class FullscreenValue : ButtonsBarIntent
        {
        }

        public class DollhouseValue : ButtonsBarIntent
        {
        }
        /// <summary>
        /// Carries the new volume as an integer; no range is checked here.
        /// </summary>
        public class VolumeValue : ButtonsBarIntent
        {
            public readonly int Value;

            public VolumeValue(int value)
            {
                Value = value;
            }
        }
    }
}
