using System;
using System.Linq;
using Cysharp.Threading.Tasks;
using Domain.Entities;

namespace Domain.Contracts
{
    /// <summary>
    /// Stores and removes the files of downloaded tours.
    /// </summary>
    public interface ITourPersistenceHandle
    {
        UniTask<Diff> EvaluateDiff(int tourId, TourFiles tourFiles);
        UniTask DeleteForTour(int tourId, TourFile file);
        UniTask DownloadForTour(int tourId, TourFile file);
    }

    /// <summary>
    /// What a download must fetch (new and changed files) and what it must delete.
    /// </summary>
    public class Diff
    {
        public readonly TourFile[] Add;
        public readonly TourFile[] Remove;
        public readonly TourFile[] Update;

        public Diff(TourFile[] add, TourFile[] remove, TourFile[] update)
        {
            Add = add;
            Remove = remove;
            Update = update;
        }

        public TourFile[] Download => Add.Concat(Update).ToArray();
        public TourFile[] Delete => Remove;
    }

    /// <summary>
    /// A one-at-a-time download queue: Schedule emits when the tour's turn comes, Ok frees the
    /// slot, Retry puts the tour back at the end.
    /// </summary>
    public interface IScheduleSystem
    {
        IObservable<(TourBadge tour, int resolution)> Schedule(TourBadge badge, int resolution);
        void Ok();
        void Retry(TourBadge badge, int resolution);
    }

    public interface IActialDownloading
    {
        UniTask<DownloadingProcessResponse> Execute(int tourId, int resolution);
    }

    public enum DownloadingProcessResponse
    {
        Finish,
        Cancel,
        ErrorInternal,
        ErrorRetry
    }
}
