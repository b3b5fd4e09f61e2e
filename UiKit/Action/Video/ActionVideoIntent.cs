/*
 * Intent type for the video action screen; Close is its only case and carries no data.
 */
using UiKit.Base;

namespace UiKit.Action.Video
{
    public abstract class ActionVideoIntent : IIntent
    {
        public class Close : ActionVideoIntent
        {
            
        }
    }
}
