/*
 * Minimap contract that streams the current floor texture URI, a floor dictionary keyed by int,
 * the selected floor and the image type. SetFloor and SetType change the selected floor and image
 * type.
 */
using System;
using System.Collections.Generic;
using UiKit.Base;
using UnityEngine;

namespace UiKit.Minimap
{
    public interface IMinimapInteractor : IInteractor
    {
        IObservable<Uri> CurrentFloorTextureAsObservable();
        IObservable<Dictionary<int, string>> FloorsAsObservable();
        IObservable<int> FloorAsObservable();
        IObservable<MinimapImageType> ImageTypeAsObservable();

        void SetFloor(int floor);
        void SetType(MinimapImageType type);
    }
}
