/*
 * Intents a volume slider can dispatch; the only case carries the chosen integer volume.
 */
using System;
using UiKit.Base;

namespace UiKit.Action.Video
{
    public abstract class VolumeSliderIntent : IIntent
    {
        public class VolumeValue : VolumeSliderIntent
        {
            public readonly int Value;

            public VolumeValue(int value)
            {
                Value = value;
            }
        }
    }
}
