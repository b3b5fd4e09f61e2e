/*
 * Headset presence exposed as a stream, a direct check and a refresh call.
 */
using System;

namespace UiKit.VR
{
    public interface IHasHeadset
    {
        IObservable<bool> HasHeadsetAsObservable();
        bool HasHeadset();
        void UpdateHasHeadset();
    }
}
