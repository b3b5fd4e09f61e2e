/*
 * Streams action popups, each paired with the world position where it should appear.
 */
using Core.TourModules.ActionModule;
using System;
using UiKit.Base;
using UnityEngine;

namespace UiKit.Action.Popup
{
    public interface IActionPopupInteractor : IInteractor
    {
        IObservable<(ActionPopup, Vector3 position)> ActionPopupAsObservable();
    }
}
