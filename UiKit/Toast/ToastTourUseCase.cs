/*
 * Subscribes to the launched-tour status in its constructor and pushes each resulting error toast
 * into a plain Subject. That Subject keeps no history, so toasts emitted before anyone subscribes
 * are lost. Per-tour error subscriptions are collected in one CompositeDisposable and dropped
 * together.
 */
using System;
using Domain.Entities;
using Domain.UseCases.CoreCases;
using UniRx;

namespace UiKit.Toast
{
	/// <summary>
	/// Converts tour errors into error toasts for as long as a tour is playing, and a launch that
	/// failed into one.
	/// </summary>
	public class ToastTourUseCase
	{
		private CompositeDisposable disposable = new CompositeDisposable();
		private Subject<Toast> toastSubject = new Subject<Toast>();

		public ToastTourUseCase
		(
			GetLaunchedTour getLaunchedTour
		)
		{
			getLaunchedTour.Observe().Subscribe(HandleTourStatus);
		}

		public IObservable<Toast> Observe()
		{
			return toastSubject;
		}

		private void HandleTourStatus(TourLaunchStatus status)
		{
			switch (status)
			{
				// Other status types leave the current error subscriptions untouched.
				case TourLaunchStatus.Playing playing:
					// Each Playing status adds one more error subscription, and earlier ones stay
					// until a NothingIsHappening status clears them.
					HandlePlayingTourStatus(playing);
					break;
				case TourLaunchStatus.NothingIsHappening nothingIsHappening:
					HandleStoppingTourStatus();
					break;
				// This BadInternet pattern has to precede the plain MetaNotFound case below, which
				// would otherwise match first and make it unreachable.
				case TourLaunchStatus.MetaNotFound {errorMessage: TourLaunchStatus.MetaNotFound.ErrorMessage.BadInternet}:
					toastSubject.OnNext(Toast.ErrorToast(Localization.Localized(R.CHECK_INTERNET)));
					break;
				case TourLaunchStatus.MetaNotFound _:
				case TourLaunchStatus.UnableToReadMeta _:
				case TourLaunchStatus.FailedToLaunchTour _:
					toastSubject.OnNext(Toast.ErrorToast(Localization.Localized(R.SOMETHING_GOES_WRONG_FOR_DISPLAY_TOURS)));
					break;
			}
		}

		private void HandleStoppingTourStatus()
		{
			disposable.Clear();
		}

		private void HandlePlayingTourStatus(TourLaunchStatus.Playing playing)
		{
			playing.TourObject.ErrorObservable.Subscribe(exception =>
			{
				// The exception's message becomes the toast text, shown for the short default of 2
				// seconds.
				var toast = Toast.ErrorToast(exception.Message);
				toastSubject.OnNext(toast);
			}).AddTo(disposable);
		}
		
	}
}
