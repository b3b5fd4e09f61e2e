/*
 * Launch first stops any tour held, then has the inner DefaultTourLauncher build a new tour from a
 * payload of the meta, the resolution and settings read at call time. It forwards that tour's
 * interruption into its own property, adds the modules and awaits the start. Only a tour whose
 * start completed is kept, together with its interruption subscription, and Stop disposes both and
 * clears the flag. A start that throws is torn down before the exception goes on, so nothing of it
 * stays held.
 */
using System;
using Core;
using Core.TourBuilder;
using Core.TourModules.ActionModule;
using Core.TourModules.OverlayModule;
using Core.TourModules.RegularModule;
using Core.TourModules.ShadowModule;
using Core.Utils.TourMetaDataDeserializing;
using Cysharp.Threading.Tasks;
using Domain.Contracts;
using Domain.Contracts.Legacy;
using Domain.Entities;
using Gateways;
using SharedGateways.Core;
using SharedGateways.TourLaunch;
using UiKit.VR;
using UniRx;
using UnityEngine;

namespace App.Gateways.TourLauncher
{
    /// <summary>
    /// Plays one tour at a time under the root, from the cached files (fetching those missing): the
    /// tour of DefaultTourLauncher, with a view per eye in VR, the three controllers fed with each
    /// point's overlays, actions and shadows, PointHandlerModule and GarbageCollectionModule. It
    /// starts at the start point given, else at the meta's turned by the room's initial yaw (in VR
    /// a start point keeps only its yaw); world clicks reach as far as the teleport settings allow.
    /// InterruptionObservable is true while a point's files load.
    /// </summary>
    public class CacheSupportTourLauncher : ITourLauncher, IInterruptionNotificator
    {
        /// <summary>
        /// Sent as the payload's Fov on every launch; nothing here changes it.
        /// </summary>
        private const float DollhouseFov = 60f;

        private readonly DefaultTourLauncher launcher;
        private readonly float roomInitialYaw;
        private readonly IDisplayModeRepository displayModeRepository;
        private readonly IDisplayModeRepository binocularDisplayModeRepository;
        private readonly OverlayController overlayController;
        private readonly ActionController actionController;
        private readonly ShadowController shadowController;
        /// <summary>
        /// Starts false and is put back to false by Stop and by a failed launch, so observers do
        /// not keep seeing a load for a tour that is gone.
        /// </summary>
        private readonly ReactiveProperty<bool> interruption = new ReactiveProperty<bool>(false);
        /// <summary>
        /// Set together with tourInterruption only after a start succeeds; both are null before the
        /// first launch and after Stop.
        /// </summary>
        private TourObject tour;
        private IDisposable tourInterruption;

        public CacheSupportTourLauncher(CacheSupportAssetAccessor accessor, Transform root, Transform leftEye,
            Transform rightEye, float roomInitialYaw, IDisplayModeRepository displayModeRepository,
            IDisplayModeRepository binocularDisplayModeRepository, OverlayController overlayController,
            ActionController actionController, ShadowController shadowController)
        {
            launcher = new DefaultTourLauncher(accessor, root, leftEye, rightEye);
            this.roomInitialYaw = roomInitialYaw;
            this.displayModeRepository = displayModeRepository;
            this.binocularDisplayModeRepository = binocularDisplayModeRepository;
            this.overlayController = overlayController;
            this.actionController = actionController;
            this.shadowController = shadowController;
        }

        public IObservable<bool> InterruptionObservable => interruption;

        public async UniTask<ITourObject> Launch(TourMetaData meta, int resolution, IStartPoint startPoint = null)
        {
            // Stopping first keeps at most one tour alive; Stop returns an already completed task,
            // so this await does not yield.
            await Stop();
            // AllowBinocular reads the binocular repository, and the teleport settings are read at
            // each launch: with teleport off the distance is 0 whatever TeleportDistance holds.
            var launched = launcher.Build(new TourLaunchPayload
            {
                Meta = meta,
                Fov = DollhouseFov,
                Resolution = resolution,
                AllowBinocular = binocularDisplayModeRepository.Get() == DisplayMode.VrMode,
                AllowDollhouse = true,
                TeleportDistance = Configuration.Value<bool>(Cfg.Teleport) ? Configuration.Value<float>(Cfg.TeleportDistance) : 0f
            });
            // Subscribed before Start, so loads that happen while the tour starts already reach
            // InterruptionObservable.
            var subscription = launched.InterruptionObservable.Subscribe(value => interruption.Value = value);
            try
            {
                launched.AddModule(overlayController);
                launched.AddModule(actionController);
                launched.AddModule(shadowController);
                launched.AddModule(new PointHandlerModule());
                launched.AddModule(new GarbageCollectionModule());
                // Leveled passes a null start point through, so ?? picks the meta's start point;
                // e.g. a room yaw of 90 gives a rotation of 90 degrees about the vertical axis.
                await launched.Start(Leveled(startPoint) ?? new SkyboxPoint(meta.StartTourPointId, Quaternion.Euler(0f, roomInitialYaw, 0f)));
            }
            catch
            {
                // The subscription goes first so the failed tour no longer feeds the flag, which
                // is then reset before the exception is rethrown.
                subscription.Dispose();
                launched.Dispose();
                interruption.Value = false;
                throw;
            }
            // Stored only after the start, so Stop later disposes only a tour that did start.
            tour = launched;
            tourInterruption = subscription;
            return launched;
        }

        public UniTask Stop()
        {
            // Subscription before tour, for the same reason as in the failed launch.
            tourInterruption?.Dispose();
            tour?.Dispose();
            tourInterruption = null;
            tour = null;
            interruption.Value = false;
            return UniTask.CompletedTask;
        }

        private IStartPoint Leveled(IStartPoint startPoint)
        {
            // Checks displayModeRepository, not the binocular one used for AllowBinocular; outside
            // VR the start point is used as given.
            if (displayModeRepository.Get() != DisplayMode.VrMode)
                return startPoint;
            switch (startPoint)
            {
                case SkyboxPoint skybox:
                    return new SkyboxPoint(skybox.Skybox, RegularModule.ResetRightAxis(skybox.Rotation));
                case StartPointKeepPosition keep:
                    return new StartPointKeepPosition(keep.Position, RegularModule.ResetRightAxis(keep.Rotation));
                default:
                    // Other start point types, and null, go through unchanged.
                    return startPoint;
            }
        }
    }
}
