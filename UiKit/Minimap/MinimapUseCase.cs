/*
 * Joins the image-type, floor and texture-uri use cases behind one facade and keeps them in step
 * with the launched tour. The constructor subscribes to the tour status. A playing tour sets up
 * floors and metadata and resets the image type, a status of nothing happening tears floors and
 * metadata down, and other statuses are ignored. The texture uri stream is computed from the
 * latest floor and image type.
 */
using System;
using System.Collections.Generic;
using Domain.Entities;
using Domain.UseCases.CoreCases;
using JetBrains.Annotations;
using UniRx;

namespace UiKit.Minimap
{
    public class MinimapUseCase
    {
        private MinimapImageTypeUseCase minimapImageTypeUseCase;
        private MinimapFloorUseCase minimapFloorUseCase;
        private MinimapTextureUriUseCase minimapTextureUriUseCase;

        public MinimapUseCase([NotNull] GetLaunchedTour getLaunchedTour,
            [NotNull] MinimapImageTypeUseCase minimapImageTypeUseCase,
            [NotNull] MinimapFloorUseCase minimapFloorUseCase,
            [NotNull] MinimapTextureUriUseCase minimapTextureUriUseCase)
        {
            this.minimapImageTypeUseCase = minimapImageTypeUseCase;
            this.minimapFloorUseCase = minimapFloorUseCase;
            this.minimapTextureUriUseCase = minimapTextureUriUseCase;

            getLaunchedTour
                .Observe()
                .Subscribe(HandleTourStatus);
        }

        [NotNull]
        public IObservable<MinimapImageType> MinimapImageTypeAsObservable()
        {
            return minimapImageTypeUseCase.MinimapImageTypeAsObservable();
        }

        public void SetMinimapImageType([NotNull] MinimapImageType type)
        {
            minimapImageTypeUseCase.SetMinimapImageType(type);
        }

        [NotNull]
        public IObservable<int> FloorAsObservable()
        {
            return minimapFloorUseCase.Floor();
        }

        public void SetFloor([NotNull] int floor)
        {
            minimapFloorUseCase.SetFloor(floor);
        }

        [NotNull]
        public IObservable<Dictionary<int, string>> FloorsAsObservable()
        {
            return minimapFloorUseCase.Floors();
        }

        [NotNull]
        public IObservable<Uri> CurrentFloorTextureAsObservable()
        {
            // CombineLatest emits only after both streams have emitted once, then again on each
            // change of either; the uri is looked up at that moment, so after Done the result is
            // null.
            return Observable.CombineLatest(minimapFloorUseCase.Floor(), minimapImageTypeUseCase.MinimapImageTypeAsObservable(),
                (floor, type) => { return minimapTextureUriUseCase.GetUri(floor, type); });
        }

        private void HandleTourStatus([NotNull] TourLaunchStatus status)
        {
            switch (status)
            {
                case TourLaunchStatus.Playing playing:
                    HandlePlayingTourStatus(playing);
                    break;
                case TourLaunchStatus.NothingIsHappening nothingIsHappening:
                    HandleStoppingTourStatus();
                    break;
            }
        }

        private void HandleStoppingTourStatus()
        {
            minimapFloorUseCase.Done();
            minimapTextureUriUseCase.Done();
        }

        /// <summary>
        /// The texture-uri use case gets the new metadata before the image type is reset, so a uri
        /// computed from that reset reads the new tour's floors.
        /// </summary>
        private void HandlePlayingTourStatus([NotNull] TourLaunchStatus.Playing playing)
        {
            var meta = playing.Meta;

            minimapFloorUseCase.Init(playing);
            minimapTextureUriUseCase.Init(meta);
            minimapImageTypeUseCase.SetDefaultType();
        }
    }
}
