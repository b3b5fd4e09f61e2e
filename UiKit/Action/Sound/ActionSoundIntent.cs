/*
 * Intents for the sound presenter; Close is the only one.
 */
using System;
using UiKit.Base;

namespace UiKit.Action.Sound
{
    public abstract class ActionSoundIntent : IIntent
    {
        public class Close : ActionSoundIntent
        {
            
        }

    }
}
