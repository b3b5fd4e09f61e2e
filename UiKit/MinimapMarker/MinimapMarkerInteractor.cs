/*
 * Combines three marker use cases behind IMinimapMarkerInteractor. The marker's position and
 * rotation streams come from the position and rotation use cases, and clicks go to the click use
 * case. Each member forwards its call unchanged, so values keep whatever units those use cases
 * use.
 */
using System;
using UiKit.Base;
using UniRx;
using UnityEngine;
namespace UiKit.MinimapMarker
{
    public class MinimapMarkerInteractor : IMinimapMarkerInteractor
    {
        private readonly IMinimapMarkerClickUseCase minimapMarkerClickUseCase;
        private readonly IMinimapMarkerPositionUseCase minimapMarkerPositionUseCase;
        private readonly IMinimapMarkerRotationUseCase minimapMarkerRotationUseCase;

        public MinimapMarkerInteractor(IMinimapMarkerClickUseCase minimapMarkerClickUseCase, IMinimapMarkerPositionUseCase minimapMarkerPositionUseCase, IMinimapMarkerRotationUseCase minimapMarkerRotationUseCase)
        {
            this.minimapMarkerClickUseCase = minimapMarkerClickUseCase;
            this.minimapMarkerPositionUseCase = minimapMarkerPositionUseCase;
            this.minimapMarkerRotationUseCase = minimapMarkerRotationUseCase;
        }

        public IObservable<Vector2> PositionAsObservable()
        {
            return minimapMarkerPositionUseCase.Observe();
        }

        public IObservable<float> RotationAsObservable()
        {
            return minimapMarkerRotationUseCase.Observe();
        }
        
        /// <summary>
        /// The floor travels with the position so the click use case can tag the resulting point
        /// with it.
        /// </summary>
        public void Click(Vector2 position, int floor)
        {
            minimapMarkerClickUseCase.Click(position, floor);
        }
    }
}
