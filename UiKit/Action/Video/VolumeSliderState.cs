/*
 * Immutable snapshot of the slider, built only through ChangeVolumeValue, carrying the volume to
 * render.
 */
using Core.TourModules.AudioModule;
using UiKit.Base;

namespace UiKit.Action.Video
{
    public class VolumeSliderState : IState
    {
        public readonly AudioModule AudioModule;
        public readonly int Volume;

        private VolumeSliderState(int volume)
        {
            Volume = volume;
        }

        public static VolumeSliderState ChangeVolumeValue(int volumeValue) => new VolumeSliderState(volumeValue);
    }
}
