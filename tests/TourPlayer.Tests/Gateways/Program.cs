using System;
using System.Collections.Generic;
using System.IO;
using CompositionRoot;
using Domain.Entities;
using Domain.UseCases;
using Domain.UseCases.AuthCases;
using Domain.UseCases.CachingCases;
using Domain.UseCases.EstateCases;
using Domain.UseCases.TourCases;
using SharedGateways;
using SharedGateways.Cache;
using SharedGateways.Migrator;
using TourServer;
using UniRx;
using UnityEngine;

namespace TourPlayer.Tests.Gateways
{
    /// <summary>
    /// The storage, server and lobby use cases joined as the project's installer joins them,
    /// against a server stand-in on a free loopback port with its own copy of the sample data.
    /// </summary>
    internal sealed class Program : IDisposable
    {
        public readonly Server Server;
        public readonly string DataDir = Path.Combine(TestEnvironment.Root, "server-" + Guid.NewGuid().ToString("N"));
        public readonly SharedGateways.Database.Database Database = new SharedGateways.Database.Database();
        public readonly CredentialsRepositoryImpl Credentials;
        public readonly ToursRepositoryImpl Tours;
        public readonly HierarchyRepositoryImpl Hierarchy = new HierarchyRepositoryImpl();
        public readonly GetCredentials GetCredentials;
        public readonly GetTourBadgeChanges BadgeChanges;
        public readonly Login Login;
        public readonly Logout Logout;
        public readonly GetPortfolioEstates PortfolioEstates;
        public readonly GetUserEstates UserEstates;
        public readonly GetToursOfEstate ToursOfEstate;
        public readonly RefreshDataRenameMePlease Refresh;
        public readonly DownloadTour Download;
        public readonly CancelTourDownloading Cancel;
        public readonly DeleteTour Delete;
        public readonly AppUpdateUseCase AppUpdate;

        public Program(string cacheFolder = null, bool keepPrefs = false)
        {
            EngineLoop.Install();
            CopyDirectory(Path.Combine(TestEnvironment.RepoRoot, "stubs", "TourServer", "data"), DataDir);
            Server = Server.Start(DataDir);
            Server.Log = null;
            if (!keepPrefs)
            {
                Directory.CreateDirectory(AppPath.Local);
                File.Delete(Path.Combine(AppPath.Local, "playerprefs.json"));
                PlayerPrefs.Reload();
            }

            Localization.Init();
            Configuration.Load(new JsonConverter<Dictionary<Cfg, object>>(), new JsonSerializer());
            Cfg.ApiDomain.Set(Server.ApiUri.AbsoluteUri);
            Cfg.AppDomain.Set(Server.BaseUri.AbsoluteUri);
            Cfg.FilesDomain.Set(cacheFolder ?? Path.Combine(TestEnvironment.Root, "cache-" + Guid.NewGuid().ToString("N")));
            CacheMigrator.Execute();
            Database.Open(new Uri(AppPath.Cache + "/", UriKind.Absolute));

            var imaginaryDatabase = new ImaginaryDatabase(new TourMetaCache(Database), Database);
            var estates = new EstatesRepositoryImpl(imaginaryDatabase);
            var hierarchy = Hierarchy;
            var serverApi = new ServerApiImpl(Cfg.ApiDomain.Value<string>(), "windowsplayer", Application.version, "2.0", Cfg.Lang.Value<string>());
            Tours = new ToursRepositoryImpl(imaginaryDatabase);
            Credentials = new CredentialsRepositoryImpl();
            GetCredentials = new GetCredentials(Credentials);
            Refresh = new RefreshDataRenameMePlease(Tours, estates, hierarchy, serverApi, Credentials);
            Login = new Login(serverApi, Credentials);
            Logout = new Logout(Credentials, hierarchy, Tours);
            BadgeChanges = new GetTourBadgeChanges(hierarchy, Tours);
            Cancel = new CancelTourDownloading(Tours);
            Delete = new DeleteTour(Tours, Database, Database, Database);
            var actualDownloading = new ActualDownloading(new TourPersistenceHandleImpl(Database, new BinaryCache(Database), Tours),
                serverApi, new TourMetaRepository(imaginaryDatabase), Tours, BadgeChanges, GetCredentials);
            Download = new DownloadTour(new ScheduleSystemImpl(), Tours, actualDownloading, Delete);
            PortfolioEstates = new GetPortfolioEstates(estates, hierarchy);
            UserEstates = new GetUserEstates(estates, hierarchy, Credentials);
            ToursOfEstate = new GetToursOfEstate(Tours, hierarchy);
            AppUpdate = new AppUpdateUseCase(new UpdateInfoRepository(serverApi));
        }

        public static bool RunUntil(Func<bool> condition, int timeoutMs = 10000) => EngineLoop.RunUntil(condition, timeoutMs);

        public TourBadge Badge(int tourId)
        {
            TourBadge badge = default;
            Tours.GetTour(tourId).Subscribe(either => either.TryGetRight(out badge)).Dispose();
            return badge;
        }

        public void Dispose()
        {
            Database.Close();
            Server.Dispose();
        }

        private static void CopyDirectory(string from, string to)
        {
            foreach (var file in Directory.GetFiles(from, "*", SearchOption.AllDirectories))
            {
                var target = Path.Combine(to, Path.GetRelativePath(from, file));
                Directory.CreateDirectory(Path.GetDirectoryName(target));
                File.Copy(file, target);
            }
        }
    }
}
