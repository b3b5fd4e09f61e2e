/*
 * Checks that ToastTourUseCase turns each launch trouble set on the status holder into a toast
 * text, in the order the troubles were set.
 */
using System;
using System.Collections.Generic;
using Domain.Entities;
using Domain.UseCases.CoreCases;
using SharedGateways.TourLaunch;
using UiKit.Toast;
using UniRx;
using Xunit;

namespace TourPlayer.Tests.UiKit
{
    public class LaunchFailureTests
    {
        [Fact]
        public void AFailedLaunchShowsAnErrorToast()
        {
            // Localization is loaded before the expected strings are built, so both sides use the
            // same texts.
            Localization.Init();
            Localization.LoadDefault();
            var status = new TourLaunchStatusHolder();
            var toasts = new List<string>();
            new ToastTourUseCase(new GetLaunchedTour(status)).Observe().Subscribe(toast => toasts.Add(toast.text));

            status.SetAsTrouble(new TourLaunchStatus.MetaNotFound(101, TourLaunchStatus.MetaNotFound.ErrorMessage.BadInternet));
            status.SetAsTrouble(new TourLaunchStatus.UnableToReadMeta(new Exception("not a tour")));

            // MetaNotFound with BadInternet maps to CHECK_INTERNET, and UnableToReadMeta maps to
            // the generic tours message.
            Assert.Equal(new[] {R.CHECK_INTERNET.Localized(), R.SOMETHING_GOES_WRONG_FOR_DISPLAY_TOURS.Localized()}, toasts);
        }
    }
}
