/*
 * Hands the control player use case's title stream straight to the presenter, adding no filtering
 * or state of its own.
 */
using System;
using UiKit.Base;

namespace UiKit.ControlPlayer
{
    public class ControlPlayerInteractor : IControlPlayerInteractor
    {
        private readonly ControlPlayerUseCase controlPlayerUseCase;

        public ControlPlayerInteractor(ControlPlayerUseCase controlPlayerUseCase)
        {
            this.controlPlayerUseCase = controlPlayerUseCase;
        }

        public IObservable<string> TitleAsObservable()
        {
            return controlPlayerUseCase.TitleAsObservable();
        }
    }
}
