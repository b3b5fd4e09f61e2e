using System;
using Core.Utils.TourMetaDataDeserializing;
using UnityEngine;

namespace Core.TourModules.OverlayModule
{
    /// <summary>
    /// A hotspot drawn in the tour: its widget, the keys of the actions a click runs (null when it
    /// has none) and an optional tooltip.
    /// </summary>
    public class Overlay
    {
        public OverlayWidget widget;
        public string[] actions;
        public StringI18n? tooltip;

        /// <summary>
        /// Position and rotation of the widget in the tour; the widget's own coordinates are local
        /// to them.
        /// </summary>
        public abstract class OverlayWidget
        {
            public Vector3 pos;
            public Quaternion q = Quaternion.identity;
        }

        public class OverlayPolylineWidget : OverlayWidget
        {
            public Vector3[] coords;
            public Color color;
            public float width;
            public OverlayTextWidget text;
            public Arrow startArrow;
            public Arrow finishArrow;

            public class Arrow
            {
                public float diameter;
                public float height;
                public Color color;
            }
        }

        /// <summary>
        /// A filled shape; faces are triangles as index triples into coords, or null for a convex
        /// polygon.
        /// </summary>
        public class OverlayPolygonWidget : OverlayWidget
        {
            public Vector3[] coords;
            public Border border;
            public Color? fill;
            public Color? fillHover;
            public int[] faces;
        }

        public class OverlayEllipseWidget : OverlayWidget
        {
            public Vector2 radiuses;
            public Border border;
            public Color? fill;
            public Color? fillHover;
        }

        /// <summary>
        /// An image from uri, or a built-in one by preset; size is the longer side in tour units.
        /// </summary>
        public class OverlayImageWidget : OverlayWidget
        {
            public Uri uri;
            public Uri url_hover;
            public int? preset;
            public float size;
            public bool billboardmode;
            public bool perspective;
        }

        public class OverlayTextWidget : OverlayWidget
        {
            public StringI18n text;
            public Font font;
            public Bar bar;
            public Leg leg;
            public bool billboardmode;
            public bool perspective;

            /// <summary>
            /// A line from the label to end, in the label's local space.
            /// </summary>
            public class Leg
            {
                public Vector3 end;
                public Color color;
                public float width;
            }
        }

        public class Border
        {
            public Color color;
            public float width;
        }

        public class Font
        {
            public string family;
            public float size;
            public bool bold;
            public bool italic;
            public Aligment align;
            public Color color;
            public Outline outline;

            public enum Aligment
            {
                Center,
                Left,
                Right
            }

            public class Outline
            {
                public Color color;
                public float width;
            }
        }

        /// <summary>
        /// The plate behind a label; radius is a percentage of its shorter side, aspect_ratio the
        /// least ratio of its longer side to its shorter one.
        /// </summary>
        public class Bar
        {
            public Color color;
            public float padding;
            public Border border;
            public float? aspect_ratio;
            public float radius;
        }
    }
}
