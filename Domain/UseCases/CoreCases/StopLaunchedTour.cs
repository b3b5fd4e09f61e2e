/*
 * Stops a playing tour in order: mark the status as Stopping with the tour's meta, resolution and
 * object, await the launcher's stop, then reset to NothingIsHappening so LaunchTour accepts a new
 * launch.
 */
using Domain.Contracts;
using Domain.Entities;

namespace Domain.UseCases.CoreCases
{
    public class StopLaunchedTour
    {
        private readonly ITourLauncher tourLauncher;
        private readonly ITourLaunchStatusHolder statusRepo;

        public StopLaunchedTour(ITourLauncher tourLauncher, ITourLaunchStatusHolder statusRepo)
        {
            this.tourLauncher = tourLauncher;
            this.statusRepo = statusRepo;
        }

        public async void Execute()
        {
            if (statusRepo.Get() is TourLaunchStatus.NothingIsHappening) return;
            // Only a Playing state can be stopped. Launching, Stopping or trouble states return
            // without touching the launcher.
            if (!(statusRepo.Get() is TourLaunchStatus.Playing playing)) return;
            statusRepo.Set(new TourLaunchStatus.Stopping(playing.Meta, playing.Resolution, playing.TourObject));
            await tourLauncher.Stop();
            statusRepo.Set(new TourLaunchStatus.NothingIsHappening());
        }
    }
}
