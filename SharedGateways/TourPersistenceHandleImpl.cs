namespace SharedGateways
{
    using System;
    using System.Linq;
    using Cache;
    using global::Core.Utils;
    using Cysharp.Threading.Tasks;
    using Domain.Contracts;
    using Domain.Contracts.Cache;
    using Domain.Entities;
    using UniRx;
    using UnityEngine.Networking;

    public class TourPersistenceHandleImpl : ITourPersistenceHandle
    {
        private readonly ICache<Uri, byte[]> binaryCache;
        private readonly ICacheLinker linker;
        private readonly IToursRepository toursRepository;

        public TourPersistenceHandleImpl(ICacheLinker linker,
            ICache<Uri, byte[]> binaryCache, IToursRepository toursRepository)
        {
            this.linker = linker;
            this.binaryCache = binaryCache;
            this.toursRepository = toursRepository;
        }

        /// <summary>
        /// Stores the downloaded bytes under the file URL, then links that URL to the tour, so a
        /// link is only made once the bytes are in the cache. A file that arrives after the tour
        /// stopped downloading (paused, or cancelled and deleted) is dropped.
        /// </summary>
        public async UniTask DownloadForTour(int tourId, TourFile file)
        {
            var uri = ToUri(file);


            using UnityWebRequest request = UnityWebRequest.Get(uri);
            UnityWebRequest unityWebRequest = await request.SendWebRequest();
            var tour = await toursRepository.GetTour(tourId).Take(1).ToUniTask();
            if (!tour.TryGetRight(out var badge) || !(badge.PersistenceStatus is TourPersistenceStatus.Downloading))
                return;

            // The third argument is true here, while preview textures pass false.
            binaryCache.Put(uri, unityWebRequest.downloadHandler.data, true);
            linker.Link(tourId, uri.AbsoluteUri);
        }

        public async UniTask DeleteForTour(int tourId, TourFile file)
        {
        }

        /// <summary>
        /// Only additions are computed: a file counts as new when its URL is not in the binary
        /// cache; removal and update lists are always empty.
        /// </summary>
        public async UniTask<Diff> EvaluateDiff(int tourId, TourFiles tourFiles)
        {
            var forAdd = tourFiles.Files.Where(x =>
                !binaryCache.Has(ToUri(x))).ToArray();
            // Files already cached for another tour are linked to this one too, so deleting either
            // tour keeps them.
            foreach (var cached in tourFiles.Files.Except(forAdd))
                linker.Link(tourId, ToUri(cached).AbsoluteUri);
            var forRemove = Array.Empty<TourFile>();
            var forUpdate = Array.Empty<TourFile>();
            return new Diff(forAdd, forRemove, forUpdate);
        }

        /// <summary>
        /// Throws UriFormatException when the file URL is not an absolute URI.
        /// </summary>
        private static Uri ToUri(TourFile file)
        {
            return new Uri(file.Url);
        }
    }
}
