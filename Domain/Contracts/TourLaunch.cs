using System;
using Core;
using Core.TourBuilder;
using Core.Utils.TourMetaDataDeserializing;
using Cysharp.Threading.Tasks;
using Domain.Entities;

namespace Domain.Contracts
{
    /// <summary>
    /// Plays one tour at a time: Launch gives the tour once it shows its start point (the meta's,
    /// or the one given), Stop tears it down.
    /// </summary>
    public interface ITourLauncher
    {
        UniTask<ITourObject> Launch(TourMetaData meta, int resolution, IStartPoint startPoint = null);
        UniTask Stop();
    }

    /// <summary>
    /// The launch status shared by launching, observing and stopping; SetAsTrouble reports a
    /// failure and goes back to NothingIsHappening.
    /// </summary>
    public interface ITourLaunchStatusHolder
    {
        TourLaunchStatus Get();
        void Set(TourLaunchStatus status);
        void SetAsTrouble(TourLaunchStatus status);
        IObservable<TourLaunchStatus> Observe();
    }
}
