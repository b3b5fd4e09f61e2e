/*
 * Exposes the tour toast stream to the presenter unchanged; it holds no state and adds no logic.
 */
using System;
using UiKit.Base;
using UniRx;

namespace UiKit.Toast
{
	public class ToastInteractor : IToastInteractor
	{
		private readonly ToastTourUseCase toastTourUseCase;

		public ToastInteractor(ToastTourUseCase toastTourUseCase)
		{
			this.toastTourUseCase = toastTourUseCase;
		}

		public IObservable<Toast> Observe()
		{
			return toastTourUseCase.Observe();
		}

		
	}
}
