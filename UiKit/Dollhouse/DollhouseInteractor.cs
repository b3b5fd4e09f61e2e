/*
 * Hands the dollhouse use case's in-dollhouse flag stream straight to the presenter, adding no
 * filtering or state of its own.
 */
using System;
using Domain.UseCases;
using UiKit.Base;

namespace UiKit.Dollhouse
{
    public class DollhouseInteractor : IDollhouseInteractor
    {
        private readonly DollhouseUseCase dollhouseUseCase;

        public DollhouseInteractor(DollhouseUseCase dollhouseUseCase)
        {
            this.dollhouseUseCase = dollhouseUseCase;
        }

        public IObservable<bool> IsInDollhouseAsObservable()
        {
            return dollhouseUseCase.IsInDollhouseAsObservable();
        }
    }
}
