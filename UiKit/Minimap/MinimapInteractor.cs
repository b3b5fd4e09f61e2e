/*
 * Thin adapter that exposes a MinimapUseCase through IMinimapInteractor and forwards each call
 * unchanged. The floor, floors and texture members call use case methods of matching names, while
 * ImageTypeAsObservable and SetType call the MinimapImageType ones.
 */
using System;
using System.Collections.Generic;
using UiKit.Base;

namespace UiKit.Minimap
{
    public class MinimapInteractor : IMinimapInteractor
    {
        /// <summary>
        /// Set once in the constructor; every member delegates to it.
        /// </summary>
        private MinimapUseCase minimapUseCase;

        public MinimapInteractor(MinimapUseCase minimapUseCase)
        {
            this.minimapUseCase = minimapUseCase;
        }

        public IObservable<int> FloorAsObservable()
        {
            return minimapUseCase.FloorAsObservable();
        }

        public void SetFloor(int floor)
        {
            minimapUseCase.SetFloor(floor);
        }

        public IObservable<Dictionary<int, string>> FloorsAsObservable()
        {
            return minimapUseCase.FloorsAsObservable();
        }

        public IObservable<Uri> CurrentFloorTextureAsObservable()
        {
            return minimapUseCase.CurrentFloorTextureAsObservable();
        }

        public IObservable<MinimapImageType> ImageTypeAsObservable()
        {
            return minimapUseCase.MinimapImageTypeAsObservable();
        }

        public void SetType(MinimapImageType type)
        {
            minimapUseCase.SetMinimapImageType(type);
        }
    }
}
