/*
 * Streams title strings to player control subscribers.
 */
using System;
using UiKit.Base;

namespace UiKit.ControlPlayer
{
    public interface IControlPlayerInteractor: IInteractor
    {
        IObservable<string> TitleAsObservable();
    }
}
