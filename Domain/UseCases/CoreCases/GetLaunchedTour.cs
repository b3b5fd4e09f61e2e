/*
 * Passes through the launch-status holder's observable, so callers can follow the states that
 * LaunchTour and StopLaunchedTour record.
 */
using System;
using Domain.Contracts;
using Domain.Entities;

namespace Domain.UseCases.CoreCases
{
    public class GetLaunchedTour
    {
        private readonly ITourLaunchStatusHolder statusRepo;

        public GetLaunchedTour(ITourLaunchStatusHolder statusRepo)
        {
            this.statusRepo = statusRepo;
        }

        public IObservable<TourLaunchStatus> Observe()
        {
            return statusRepo.Observe();
        }
    }
}
