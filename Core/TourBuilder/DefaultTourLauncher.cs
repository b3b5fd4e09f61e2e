using System;
using Core.DefaultBehaviours;
using Core.TourModules.AudioModule;
using Core.TourModules.BinocularModule;
using Core.TourModules.DollhouseModule;
using Core.TourModules.ModelModule;
using Core.TourModules.RegularModule;
using Cysharp.Threading.Tasks;
using UniRx;
using UnityEngine;

namespace Core.TourBuilder
{
    /// <summary>
    /// Plays one tour at a time under the root, from the files the accessor gives. OnTourChanged gives
    /// each tour once it shows its meta's start point.
    /// </summary>
    public class DefaultTourLauncher
    {
        private readonly IAssetAccessor assets;
        private readonly Transform root;
        private readonly Transform leftEye;
        private readonly Transform rightEye;
        private readonly Subject<ITourObject> changed = new Subject<ITourObject>();
        private TourObject tour;

        public DefaultTourLauncher(IAssetAccessor assets, Transform root, Transform leftEye = null, Transform rightEye = null)
        {
            this.assets = assets;
            this.root = root;
            this.leftEye = leftEye;
            this.rightEye = rightEye;
        }

        public IObservable<ITourObject> OnTourChanged => changed;

        public async UniTask Launch(TourLaunchPayload payload)
        {
            await Stop();
            var launched = Build(payload);
            try
            {
                await launched.Start(null);
            }
            catch
            {
                launched.Dispose();
                throw;
            }
            tour = launched;
            changed.OnNext(launched);
        }

        public UniTask Stop()
        {
            tour?.Dispose();
            tour = null;
            return UniTask.CompletedTask;
        }

        /// <summary>
        /// A tour with the view of its points and its model's extent, the dollhouse and its own sound
        /// when the meta has them and the payload allows, and a view per eye when binocular is
        /// allowed and there are eyes; not started.
        /// </summary>
        public TourObject Build(TourLaunchPayload payload)
        {
            var meta = payload.Meta;
            var built = new TourObject(meta, root, payload.TeleportDistance);
            try
            {
                built.AddModule(new RegularModule(payload.Resolution, assets));
                built.AddModule(new ModelModule(meta.Bounds));
                if (payload.AllowDollhouse && meta.Dollhouse)
                    built.AddModule(new DollhouseModule(payload.Fov));
                if (meta.Audio != null)
                    built.AddModule(new AudioModule(meta.Audio, new DefaultAudioModuleAssetsProvider(assets)));
                if (payload.AllowBinocular && leftEye != null && rightEye != null)
                    built.AddModule(new TrueBinocularModule(leftEye, rightEye));
            }
            catch
            {
                built.Dispose();
                throw;
            }
            return built;
        }
    }
}
