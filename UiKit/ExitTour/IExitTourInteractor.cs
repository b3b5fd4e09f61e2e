/*
 * Separate exit button down and up calls, an ExitTour call and a boolean escape stream.
 */
using System;
using UiKit.Base;

namespace UiKit.ExitTour
{
    public interface IExitTourInteractor : IInteractor
    {
        IObservable<bool> GetEscapeAsObservable();

        void ExitButtonDown();
        void ExitButtonUp();

        void ExitTour();
    }
}
