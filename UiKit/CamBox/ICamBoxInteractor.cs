/*
 * Exposes camera box state as an observable property.
 */
using System;

namespace UiKit.CamBox
{
    public interface ICamBoxInteractor
    {
        IObservable<CamBoxState> ObserveState { get; }
    }
}
