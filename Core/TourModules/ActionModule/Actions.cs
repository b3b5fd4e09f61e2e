using System.Collections.Generic;
using Core.Utils.TourMetaDataDeserializing;
using UnityEngine;
using Uri = System.Uri;

namespace Core.TourModules.ActionModule
{
    /// <summary>
    /// What a click on an overlay does; the kinds below are told apart by type.
    /// </summary>
    public abstract class Action
    {
    }

    public enum PopupSize
    {
        Small,
        Medium,
        Large
    }

    public class ActionPopup : Action
    {
        public Color bg;
        public PopupSize size = PopupSize.Medium;
        public StringI18n? title;
        public StringI18n? body;
        public Uri image;
        public List<IButtonActionPopup> buttons;
    }

    public interface IButtonActionPopup
    {
    }

    /// <summary>
    /// A popup button opening an absolute link.
    /// </summary>
    public class ButtonActionPopup : IButtonActionPopup
    {
        public StringI18n? text;
        public Uri url;
        public Color color;
    }

    /// <summary>
    /// A popup button opening another tour's page.
    /// </summary>
    public class ButtonActionPopupTour : IButtonActionPopup
    {
        public int tourId;
    }

    public class ActionSound : Action
    {
        public Uri url;
    }

    /// <summary>
    /// One file of the same video per format, keyed by format name ("mp4", "webm"…).
    /// </summary>
    public class ActionVideo : Action
    {
        public Dictionary<string, Uri> urls;
    }

    /// <summary>
    /// Moves to the point skybox, else to the current point's id plus skybox_offset, turning the
    /// view to q over duration milliseconds.
    /// </summary>
    public class ActionGoto : Action
    {
        public int? skybox;
        public int? skybox_offset;
        public Quaternion q = Quaternion.identity;
        public float duration;
    }

    /// <summary>
    /// Opens an absolute link outside the program.
    /// </summary>
    public class ActionHref : Action
    {
        public Uri url;
    }

    /// <summary>
    /// Switches to tour id: at the current position and view when keep_position, else at its point
    /// skybox turned to q, else at its start point.
    /// </summary>
    public class ActionTour : Action
    {
        public int id;
        public bool keep_position;
        public int? skybox;
        public Quaternion q = Quaternion.identity;
    }

    /// <summary>
    /// Hides or shows again every overlay of one widget kind: "polyline", "polygon", "ellipse",
    /// "image" or "text".
    /// </summary>
    public class ActionToggleOverlay : Action
    {
        public string classType;
    }
}
