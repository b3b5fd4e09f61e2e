/*
 * Streams video actions as a string paired with a position, plus a separate stream of tour
 * objects.
 */
using Core;
using Core.TourModules.ActionModule;
using System;
using UiKit.Base;
using UnityEngine;

namespace UiKit.Action.Video
{
    public interface IActionVideoInteractor : IInteractor
    {
        IObservable<(string, Vector3)> ActionVideoAsObservable();
        IObservable<ITourObject> TourObjectAsObservable();
    }
}
