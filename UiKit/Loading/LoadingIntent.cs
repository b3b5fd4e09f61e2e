/*
 * Empty intent base: the loading presenter is driven by the interactor and subscribes to no
 * intents.
 */
using UiKit.Base;

namespace UiKit.Loading
{
    public abstract class LoadingIntent : IIntent
    {
        
    }
}
