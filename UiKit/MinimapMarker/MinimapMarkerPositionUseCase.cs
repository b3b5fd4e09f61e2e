/*
 * Publishes the spectator's position in the running tour as a point normalized to the model's
 * horizontal bounds, the inverse of the mapping the click use case applies. Each Playing status
 * starts watching that tour's spectator, and NothingIsHappening stops it. Values are not stored,
 * so subscribers see only changes made after they subscribe.
 */
using System;
using Core;
using Core.TourModules.ModelModule;
using Core.TourModules.RegularModule;
using Domain.Entities;
using Domain.UseCases.CoreCases;
using UniRx;
using UnityEngine;

namespace UiKit.MinimapMarker
{
	public class MinimapMarkerPositionUseCase : IMinimapMarkerPositionUseCase
	{
        IObservable<Vector2> IMinimapMarkerPositionUseCase.Observe()
        {
            return subjectMinimapPosition;
        }

        private Subject<Vector2> subjectMinimapPosition = new Subject<Vector2>();
        private CompositeDisposable disposable = new CompositeDisposable();

		public MinimapMarkerPositionUseCase(GetLaunchedTour getLaunchedTour)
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
		
		private void HandlePlayingTourStatus(TourLaunchStatus.Playing playing)
		{
			var tourObject = playing.TourObject;
			var module = tourObject.GetModule<RegularModule>();
			var modelModule = tourObject.GetModule<ModelModule>();
			var spectator = module.Spectator;
			var bounds = modelModule.MeshBoundaries.Bounds;
			var basis = bounds.extents * 2;
			var startPosition = bounds.min;
			// ObserveEveryValueChanged polls each frame and emits only when the position differs.
			spectator.ObserveEveryValueChanged(s => s.Position).Subscribe(position =>
			{
				// Height is dropped; min (-10, 0, -5) and size (20, 6, 10) turn (-5, 1.6, 0) into
				// (0.25, 0.5). A zero extent on x or z gives non-finite values.
				var relativePosition = position - startPosition;
				var normalPositionX = relativePosition.x / basis.x;
				var normalPositionY = relativePosition.z / basis.z;
				subjectMinimapPosition.OnNext(new Vector2(normalPositionX, normalPositionY));
			}).AddTo(disposable);
		}

        private void HandleStoppingTourStatus()
        {
	        disposable.Clear();
        }
	}
}
