/*
 * Turns toast states into on-screen elements stacked by a VerticalSorter. Each element fades
 * itself out and reports back through onHide, which removes and destroys it. After each toast is
 * shown, the view dispatches a null toast so the state no longer holds it.
 */
using System;
using System.Collections.Generic;
using UiKit.Base;
using UniRx;
using UnityEngine;
using Zenject;

namespace UiKit.Toast
{
	public class ToastView : BaseView
	{
		private readonly CompositeDisposable disposable = new CompositeDisposable();
		private readonly List<ToastViewElement> toasts = new List<ToastViewElement>();

		[SerializeField] 
		private ToastViewElement toastPrefab;

		[SerializeField] 
		private VerticalSorter toastSorter;
		
		[Inject] private ToastPresenter toastPresenter;

		public override void Show()
		{
			Subscribe(toastPresenter.State);
		}

		public override void Hide()
		{
			toasts.ForEach(element =>
			{
				// Each element is torn down here the same way OnHideToast does it. The list is
				// cleared once after the loop, because removing items inside ForEach would change
				// the list it is walking.
				element.onHide -= OnHideToast;
				element.ImmediatelyHide();
				toastSorter.Remove(element);
				Destroy(element.gameObject);
			});
			toasts.Clear();
			Unsubscribe();
			
			// Leaves the state without a toast, so a later Show starts with nothing to render.
			toastPresenter.Dispatch(new ToastIntent.ShowToast(null));
		}

		public override void ClickClose()
		{
			
		}

		protected void Subscribe(IObservable<ToastState> obs)
		{
			obs.Subscribe(Render).AddTo(disposable);
		}

		protected void Unsubscribe()
		{
			disposable.Clear();
		}

		protected void Render(ToastState state)
		{
			if (state == null || state.Toast == null)
				return;
			
			ShowToast(state.Toast);
			// Clearing the state right after showing keeps this toast from being rendered twice;
			// Render then returns early on the null toast.
			toastPresenter.Dispatch(new ToastIntent.ShowToast(null));
		}

		private void ShowToast(Toast toast)
		{
			var element = Instantiate(toastPrefab, toastSorter.transform);
			element.Set(toast);
			// Set must run first because it zeroes the alpha that Show fades in.
			element.Show(toast.durationInSeconds);
			toasts.Add(element);
			// Adding the element to the sorter snaps it to the bottom and sends older toasts
			// upward.
			toastSorter.Add(element);
				
			element.onHide += OnHideToast;

		}

		private void OnHideToast(ToastViewElement element)
		{
			toastSorter.Remove(element);
			element.onHide -= OnHideToast;
			toasts.Remove(element);
			Destroy(element.gameObject);
		}
	}
}
