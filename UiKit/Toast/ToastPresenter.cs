/*
 * Feeds toasts from two sources into ToastState: ShowToast intents from the view, including the
 * null ones it uses to clear the state, and tour toasts from the interactor. Both overloads wrap
 * the toast in a new state unchanged.
 */
using System.Linq;
using UiKit.Base;
using UniRx;
using UnityEngine;

namespace UiKit.Toast
{
	public class ToastPresenter : Presenter<ToastState, ToastIntent, IToastInteractor>
	{
		public ToastPresenter(IToastInteractor interactor) : base(interactor)
		{
		}

		protected override void Bind()
		{
			intents.Where(intent => intent is ToastIntent.ShowToast)
				.Select(intent => (ToastIntent.ShowToast) intent)
				.Subscribe(ShowToast);

			interactor.Observe()
				.Subscribe(ShowToast);
		}

		private void ShowToast(Toast obj)
		{
			SetState(new ToastState(obj));
		}

		private void ShowToast(ToastIntent.ShowToast obj)
		{
			SetState(new ToastState(obj.Toast));
		}
	}
}
