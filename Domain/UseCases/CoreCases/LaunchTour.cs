/*
 * Starts a tour and records each stage in the launch-status holder: GettingMeta, then Launching,
 * then Playing, or a trouble status on failure. Meta is read first from the local meta repository,
 * and the server is asked only if that fails, with credentials when the credentials repository has
 * them. Both sources feed Handle, which parses the raw meta with the configured domain and
 * language, picks a texture resolution and awaits the launcher.
 */
using System;
using System.Linq;
using Core;
using Core.TourBuilder;
using Core.Utils.TourMetaDataDeserializing;
using Cysharp.Threading.Tasks;
using Domain.Contracts;
using Domain.Entities;

namespace Domain.UseCases.CoreCases
{
    public class LaunchTour
    {
        private readonly ITourLauncher tourLauncher;
        private readonly ITourMetaRepository tourMetaRepository;
        private readonly ITourLaunchStatusHolder statusRepo;
        private readonly IServerApi serverapi;
        private ICredentialsRepository credentialsRepository;

        public LaunchTour(ITourLauncher tourLauncher, ITourMetaRepository tourMetaRepository,
            ITourLaunchStatusHolder statusRepo, IServerApi serverapi, ICredentialsRepository credentialsRepository)
        {
            this.tourLauncher = tourLauncher;
            this.tourMetaRepository = tourMetaRepository;
            this.statusRepo = statusRepo;
            this.serverapi = serverapi;
            this.credentialsRepository = credentialsRepository;
        }

        public async void Execute(int tourId, int targetTexturesResolution, IStartPoint startPoint = null)
        {
            // Any current state other than NothingIsHappening makes this call a no-op, so a second
            // call during a launch is ignored.
            if (statusRepo.Get() is not TourLaunchStatus.NothingIsHappening) return;
            statusRepo.Set(new TourLaunchStatus.GettingMeta());

            // Only the first value the meta observable emits is awaited.
            var eitherMeta = await tourMetaRepository.GetMetaOfTour(tourId).ToUniTask(useFirstValue: true);
            Credentials? credentials = null;
            // A credentials failure is swallowed: credentials stays null and is passed that way to
            // the server request.
            credentialsRepository.Get().Match(exception => { }, c => credentials = c);

            eitherMeta.Match(async unable =>
            {
                var eitherMetaServer = await serverapi.GetMetaOfTour(tourId, credentials);

                eitherMetaServer.Match(unableserver =>
                {
                    // Lack of connectivity gets its own message; every other server failure is
                    // reported as GetMetaError.
                    if (unableserver.ErrorType == UnableToGetMeta.Type.NoInternet)
                    {
                        statusRepo.SetAsTrouble(new TourLaunchStatus.MetaNotFound(
                            tourId, TourLaunchStatus.MetaNotFound.ErrorMessage.BadInternet));
                        return;
                    }

                    statusRepo.SetAsTrouble(new TourLaunchStatus.MetaNotFound(
                        tourId, TourLaunchStatus.MetaNotFound.ErrorMessage.GetMetaError));
                }, tourMeta =>
                {
                    Handle(tourMeta, targetTexturesResolution, startPoint);
                });
            }, tourMeta =>
            {
                Handle(tourMeta, targetTexturesResolution, startPoint);
            });
        }

        private async void Handle(TourMeta rawMeta, int targetTexturesResolution, IStartPoint startPoint)
        {
            TourMetaData meta;
            // Config reading and parsing share one try, so an invalid app domain URI and malformed
            // meta both end as UnableToReadMeta.
            try
            {
                var appDomain = new Uri(Configuration.Value<string>(Cfg.AppDomain), UriKind.Absolute);
                var lang = Configuration.Value<string>(Cfg.Lang);
                meta = TourMetaDataDeserializer.Execute(
                    rawMeta.Value,
                    lang,
                    floor => Localization.Localized(R.Floor_f, floor),
                    appDomain);
            }
            catch (Exception e)
            {
                statusRepo.SetAsTrouble(new TourLaunchStatus.UnableToReadMeta(e));
                return;
            }

            // Picks the available resolution nearest the target. For example, target 2048 with
            // [1024, 4096] gives 1024 (distance 1024 against 2048). On a tie, the stable OrderBy
            // keeps the one listed first.
            var resolution = meta.Resolutions.OrderBy(res => Math.Abs(res - targetTexturesResolution)).First();
            statusRepo.Set(new TourLaunchStatus.Launching(meta, resolution));
            try
            {
                // Any exception from the launcher is reported as FailedToLaunchTour instead of
                // Playing.
                var tour = await tourLauncher.Launch(meta, resolution, startPoint);
                statusRepo.Set(new TourLaunchStatus.Playing(meta, resolution, tour));
            }
            catch (Exception e)
            {
                statusRepo.SetAsTrouble(new TourLaunchStatus.FailedToLaunchTour(e));
            }
        }
    }
}
