/*
 * Turns normalized minimap clicks into points on the running tour's model and pushes them to the
 * tour's RawPoint2D. Tour status drives the wiring: each Playing status subscribes a mapping from
 * the click stream using that tour's model bounds, and NothingIsHappening drops it. Clicks outside
 * a playing tour go nowhere.
 */
using System;
using Core;
using Core.TourModules.ModelModule;
using Domain.Entities;
using Domain.UseCases.CoreCases;
using UniRx;
using UnityEngine;
using Zenject;

namespace UiKit.MinimapMarker
{
    public class MinimapMarkerClickUseCase : IMinimapMarkerClickUseCase
    {
        private readonly CompositeDisposable disposable = new CompositeDisposable();
        private readonly Subject<(Vector2 position, int floor)> clickSubject = new Subject<(Vector2, int)>();

        public MinimapMarkerClickUseCase(GetLaunchedTour getLaunchedTour)
        {
            getLaunchedTour.Observe().Subscribe(HandleTourStatus);
        }
        
        private void HandleTourStatus(TourLaunchStatus status)
        {
            switch (status)
            {
                case TourLaunchStatus.Playing playing:
                    HandlePlayingTourStatus(playing);
                    break;
                case TourLaunchStatus.NothingIsHappening _:
                    HandleStoppingTourStatus();
                    break;
            }
        }
        
		private void HandleStoppingTourStatus()
		{
			disposable.Clear();
		}
		
		private void HandlePlayingTourStatus(TourLaunchStatus.Playing playing)
		{
			var tourObject = playing.TourObject;
			var modelModule = tourObject.GetModule<ModelModule>();
			var bounds = modelModule.MeshBoundaries.Bounds;
			var basis = bounds.extents * 2;
			var startPosition = bounds.min;
			
			// Maps the click onto the model's horizontal x-z plane; min (-10, 0, -5) and size (20,
			// 6, 10) send (0.25, 0.5) to (-5, 0). The floor passes through untouched.
			clickSubject.Select(click =>
				(new Vector2(startPosition.x + click.position.x * basis.x, startPosition.z + click.position.y * basis.z), click.floor)
			).Select(tuple =>
			{
				return new IndirectPoint { position = tuple.Item1, floorId = tuple.Item2 };
			}).Subscribe(point =>
			{
				tourObject.RawPoint2D.OnNext(point);
			}).AddTo(disposable);
		}

        public void Click(Vector2 position, int floor)
        {
            clickSubject.OnNext((position, floor));
        }
    }
}
