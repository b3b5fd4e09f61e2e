/*
 * Intents the popup presenter accepts; Close is the only one.
 */
using Core.TourModules.ActionModule;
using System;
using UiKit.Base;
using UiKit.VR;
using UnityEngine;

namespace UiKit.Action.Popup
{
    public abstract class ActionPopupIntent:IIntent
    {
        public class Close : ActionPopupIntent{}
    }
}
