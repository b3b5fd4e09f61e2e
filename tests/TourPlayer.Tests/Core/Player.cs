using System;
using System.Collections.Generic;
using Core;
using Domain.Entities;
using Domain.UseCases.CoreCases;
using TourPlayer.Tests.Gateways;
using UiKit.Loading;
using UniRx;
using UnityEngine;
using Xunit;

namespace TourPlayer.Tests.Core
{
    /// <summary>
    /// The sample tour 501 launched through the program's LaunchTour; what the program makes with the scene
    /// before any launch (the views' presenters) is resolved by beforeLaunch.
    /// </summary>
    internal sealed class Player : IDisposable
    {
        public readonly Program Program = new Program();
        public readonly List<string> Statuses = new List<string>();
        public readonly List<bool> Interruptions = new List<bool>();
        public TourLaunchStatus Status { get; private set; }
        public ITourObject Tour;

        public Player(Action<Player> beforeLaunch = null)
        {
            Resolve<GetLaunchedTour>().Observe().Subscribe(status =>
            {
                Status = status;
                Statuses.Add(status.GetType().Name);
            });
            Resolve<ILoadingInteractor>().InterruptionObservable().Subscribe(Interruptions.Add);
            beforeLaunch?.Invoke(this);

            Resolve<LaunchTour>().Execute(501, 1000);
            Assert.True(Program.RunUntil(() => Status is TourLaunchStatus.Playing));
            Tour = ((TourLaunchStatus.Playing) Status).TourObject;
        }

        public T Resolve<T>() => Program.Resolve<T>();

        /// <summary>Whether the program's cache holds the file of this address.</summary>
        public bool Cached(Uri uri) => Program.Database.GetRecord(uri.AbsoluteUri) != null;

        public Vector3 Position(int pointId) => MetaTests.Sample().Points[pointId].Position;

        public void Dispose() => Program.Dispose();
    }
}
