/*
 * Turns presses and releases of the exit control into a boolean stream, which the presenter turns
 * into state, and ends the running tour through StopLaunchedTour.
 */
using System;
using Domain.UseCases.CoreCases;
using UiKit.Base;
using UniRx;

namespace UiKit.ExitTour
{
    public class ExitTourInteractor : IExitTourInteractor
    {
        private readonly StopLaunchedTour stopLaunchedTour;
        /// <summary>
        /// A plain Subject does not replay, so subscribers see only values pushed after they
        /// subscribe.
        /// </summary>
        private readonly Subject<bool> isButtonDownSubject = new Subject<bool>();

        public ExitTourInteractor(StopLaunchedTour stopLaunchedTour)
        {
            this.stopLaunchedTour = stopLaunchedTour;
        }

        public void ExitButtonDown()
        {
            isButtonDownSubject.OnNext(true);
        }

        public void ExitButtonUp()
        {
            isButtonDownSubject.OnNext(false);
        }

        public void ExitTour()
        {
            // Pushes false before stopping the tour, so observers see the control released even
            // though no ExitButtonUp arrives.
            isButtonDownSubject.OnNext(false);
            stopLaunchedTour.Execute();
        }
        
        public IObservable<bool> GetEscapeAsObservable()
        {
            return isButtonDownSubject;
        }
    }
}
