using System;
using System.Collections.Generic;
using App.Gateways.TourLauncher;
using Core;
using Core.TourModules.ActionModule;
using Core.TourModules.OverlayModule;
using Core.TourModules.ShadowModule;
using Domain.Entities;
using Domain.UseCases.CoreCases;
using SharedGateways;
using SharedGateways.Cache;
using SharedGateways.Core;
using SharedGateways.TourLaunch;
using TourPlayer.Tests.Gateways;
using UiKit.VR;
using UniRx;
using UnityEngine;
using Xunit;

namespace TourPlayer.Tests.Core
{
    /// <summary>
    /// The sample tour 501 launched through LaunchTour with the launcher the installer builds; what
    /// the installer builds on the same objects before any launch is built by beforeLaunch.
    /// </summary>
    internal sealed class Player : IDisposable
    {
        public readonly Program Program = new Program();
        public readonly TextureCache Textures;
        public readonly BinaryCache Binaries;
        public readonly OverlayController Overlays = new OverlayController();
        public readonly ActionController Actions = new ActionController();
        public readonly ShadowController Shadows = new ShadowController();
        public readonly DisplayModeRepository DisplayMode = new DisplayModeRepository();
        public readonly TourLaunchStatusHolder Status = new TourLaunchStatusHolder();
        public readonly GetLaunchedTour Launched;
        public readonly ServerApiImpl ServerApi;
        public readonly List<string> Statuses = new List<string>();
        public readonly List<bool> Interruptions = new List<bool>();
        public readonly Transform Root = new GameObject("Root").transform;
        public readonly StopLaunchedTour Stop;
        public ITourObject Tour;

        public Player(Action<Player> beforeLaunch = null)
        {
            Cfg.Teleport.Set(true);
            Cfg.TeleportDistance.Set(8f);
            Textures = new TextureCache(Program.Database);
            Binaries = new BinaryCache(Program.Database);
            var launcher = new CacheSupportTourLauncher(
                new CacheSupportAssetAccessor(Textures, Binaries, new StringCache(Program.Database)),
                Root, new GameObject("Left eye").transform, new GameObject("Right eye").transform, 40f,
                DisplayMode, DisplayMode, Overlays, Actions, Shadows);
            ServerApi = new ServerApiImpl(Cfg.ApiDomain.Value<string>(), "windowsplayer", Application.version, "2.0", "en");
            var metaRepository = new TourMetaRepository(new ImaginaryDatabase(new TourMetaCache(Program.Database), Program.Database));
            var launch = new LaunchTour(launcher, metaRepository, Status, ServerApi, Program.Credentials);
            Launched = new GetLaunchedTour(Status);
            Stop = new StopLaunchedTour(launcher, Status);
            Status.Observe().Subscribe(status => Statuses.Add(status.GetType().Name));
            launcher.InterruptionObservable.Subscribe(Interruptions.Add);
            beforeLaunch?.Invoke(this);

            launch.Execute(501, 1000);
            Assert.True(Program.RunUntil(() => Status.Get() is TourLaunchStatus.Playing));
            Tour = ((TourLaunchStatus.Playing) Status.Get()).TourObject;
        }

        public Vector3 Position(int pointId) => MetaTests.Sample().Points[pointId].Position;

        public void Dispose() => Program.Dispose();
    }
}
