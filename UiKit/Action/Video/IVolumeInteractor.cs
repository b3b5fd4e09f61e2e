using System;
using UiKit.Base;

namespace UiKit.Action.Video
{
    /// <summary>
    /// The sound volume as a percent: the stored value and its changes, and setting a new one.
    /// </summary>
    public interface IVolumeInteractor : IInteractor
    {
        IObservable<int> VolumeAsObservable();
        void SetVolume(int value);
    }
}
