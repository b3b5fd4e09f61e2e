/*
 * Defines the intents the overlay UI dispatches: reset the overlays, run an element's action list
 * at a world position, replace the set of overlay elements, or report a click on an element with
 * no actions. Each is a nested subclass of the abstract base, so a handler can tell them apart by
 * type.
 */
using Core.Utils;
using UiKit.Base;
using UnityEngine;

namespace UiKit.Overlay
{
    using System.Collections.Generic;

    public abstract class OverlayIntent : IIntent
    {
        public class Reset : OverlayIntent { }

        public class Action : OverlayIntent
        {
            public readonly string[] actions;
            public readonly Vector3 position;

            public Action(string[] actions, Vector3 position)
            {
                this.actions = actions;
                this.position = position;
            }
        }

        public class ChangeOverlayElements : OverlayIntent
        {
            public readonly Dictionary<string, IOverlayElement> Elements;

            public ChangeOverlayElements(Dictionary<string, IOverlayElement> elements)
            {
                this.Elements = elements;
            }
        }

        public class NoAction : OverlayIntent
        {
            public Vector3 position;
            public NoAction(Vector3 position)
            {
                this.position = position;
            }
        }
    }
}
