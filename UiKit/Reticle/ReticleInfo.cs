/*
 * Supplies reticle appearance presets: shared gradients, colors and distance-to-scale helpers in a
 * static class, plus small IReticleInfo classes that combine them into fixed configurations. Scale
 * comes from piecewise-linear interpolation over sorted (distance, scale) breakpoints and is
 * clamped at both ends. The plain preset classes expose a static ReticleDefault instance, while
 * the MonoBehaviour presets are attached to scene objects. Each gradient getter builds a new
 * Gradient on every access, so callers never share one instance.
 */
using UnityEngine;
using UnityEngine.UI;

namespace UiKit.Reticle
{
    public static class ReticleInfo
    {
        /// <summary>
        /// Fully transparent at both ends: clear color and alpha 0 at times 0 and 1.
        /// </summary>
        public static Gradient GradientClear
        {
            get
            {
                var gradient = new Gradient();
                var colorKey = new GradientColorKey[2];
                colorKey[0].color = Color.clear;
                colorKey[0].time = 0.0f;
                colorKey[1].color = Color.clear;
                colorKey[1].time = 1.0f;
                var alphaKey = new GradientAlphaKey[2];
                alphaKey[0].alpha = 0.0f;
                alphaKey[0].time = 0.0f;
                alphaKey[1].alpha = 0.0f;
                alphaKey[1].time = 1.0f;
                gradient.SetKeys(colorKey, alphaKey);
                return gradient;
            }
        }

        /// <summary>
        /// White that fades from alpha 1 at time 0 to alpha 0 at time 1.
        /// </summary>
        public static Gradient GradientWhite
        {
            get
            {
                var gradient = new Gradient();
                var colorKey = new GradientColorKey[2];
                colorKey[0].color = Color.white;
                colorKey[0].time = 0.0f;
                colorKey[1].color = Color.white;
                colorKey[1].time = 1.0f;
                var alphaKey = new GradientAlphaKey[2];
                alphaKey[0].alpha = 1.0f;
                alphaKey[0].time = 0.0f;
                alphaKey[1].alpha = 0.0f;
                alphaKey[1].time = 1.0f;
                gradient.SetKeys(colorKey, alphaKey);
                return gradient;
            }
        }

        /// <summary>
        /// Uses the same RGB as GreenColor and fades alpha from 1 to 0. Channels are divided by
        /// 256, so 217 gives about 0.848.
        /// </summary>
        public static Gradient GradientGreen
        {
            get
            {
                var gradient = new Gradient();
                var colorKey = new GradientColorKey[2];
                colorKey[0].color = new Color(72f / 256f, 217f / 256f, 52f / 256f);
                colorKey[0].time = 0.0f;
                colorKey[1].color = new Color(72f / 256f, 217f / 256f, 52f / 256f);
                colorKey[1].time = 1.0f;
                var alphaKey = new GradientAlphaKey[2];
                alphaKey[0].alpha = 1.0f;
                alphaKey[0].time = 0.0f;
                alphaKey[1].alpha = 0.0f;
                alphaKey[1].time = 1.0f;
                gradient.SetKeys(colorKey, alphaKey);
                return gradient;
            }
        }

        /// <summary>
        /// Semi-transparent: alpha is 144/256 = 0.5625. It is a mutable static field, so each
        /// preset reading it sees any reassignment.
        /// </summary>
        public static Color GreenColor = new Color(72f / 256f, 217f / 256f, 52f / 256f, 144f / 256f);

        /// <summary>
        /// Linear from 0.3 at distance 0 to 5 at distance 300. For example, distance 150 gives 0.3
        /// + 4.7 × 0.5 = 2.65, and beyond 300 the scale stays 5.
        /// </summary>
        public static float ScaleDefault(float distance)
        {
            var array = new (float, float)[]
            {
                (0, 0.3f),
                (300, 5)
            };

            return GetScale(distance, array);
        }

        /// <summary>
        /// Adds a steep near segment from 0.01 at distance 0 to 0.3 at distance 10, then rises from
        /// 0.3 to 5 over 10..300. Distance 5 gives 0.01 + 0.029 × 5 = 0.155.
        /// </summary>
        public static float ScalePointer(float distance)
        {
            var array = new (float, float)[]
            {
                (0, 0.01f),
                (10, 0.3f),
                (300, 5)
            };

            return GetScale(distance, array);
        }

        /// <summary>
        /// Breakpoints must be sorted by ascending distance in Item1 and contain at least one
        /// entry; an empty array throws on values[0]. A single entry returns its scale for any
        /// distance.
        /// </summary>
        public static float GetScale(float distance, (float, float)[] values)
        {
            if (distance <= values[0].Item1)
                return values[0].Item2;

            if (distance >= values[values.Length - 1].Item1)
                return values[values.Length - 1].Item2;

            for (var i = 0; i < values.Length - 1; i++)
            {
                // The first segment that contains the distance is used. At a shared breakpoint,
                // both neighbouring segments give the same value.
                if (distance >= values[i].Item1 && distance <= values[i + 1].Item1)
                {
                    var x1 = values[i].Item1;
                    var x2 = values[i + 1].Item1;
                    var y1 = values[i].Item2;
                    // Builds the line through (x1, y1) and the next breakpoint, then evaluates it
                    // at distance.
                    var slope = (values[i + 1].Item2 - y1) / (x2 - x1);
                    var intercept = y1 - slope * x1;
                    return slope * distance + intercept;
                }
            }
            
            // Reached only when no segment matches, such as with unsorted breakpoints or a NaN
            // distance. In that case it logs and falls back to the first scale.
            UnityEngine.Debug.Log("error values");

            return values[0].Item2;
        }
    }

    /// <summary>
    /// Green preset that uses the pointer scale curve and hides the mouse.
    /// </summary>
    public class ReticleInfoDefaultUI : IReticleInfo
    {
        public bool ShowMouse => false;
        public float Scale(float distance) => ReticleInfo.ScalePointer(distance);
        public Color Color => ReticleInfo.GreenColor;
        public Gradient Gradient => ReticleInfo.GradientGreen;

        public static readonly ReticleInfoDefaultUI ReticleDefault = new ReticleInfoDefaultUI();
    }
    
    /// <summary>
    /// Invisible reticle with clear color and gradient that shows the mouse instead.
    /// </summary>
    public class ReticleInfoDefaultScreenspaceUI : IReticleInfo
    {
        public bool ShowMouse => true;
        public float Scale(float distance) => ReticleInfo.ScalePointer(distance);
        public Color Color => Color.clear;
        public Gradient Gradient => ReticleInfo.GradientClear;

        public static ReticleInfoDefaultScreenspaceUI ReticleDefault = new ReticleInfoDefaultScreenspaceUI();
    }
    
    /// <summary>
    /// Green preset that uses the default 0.3 to 5 scale curve.
    /// </summary>
    public class ReticleInfoDefault : IReticleInfo
    {
        public bool ShowMouse => false;
        public float Scale(float distance) => ReticleInfo.ScaleDefault(distance);
        public Color Color => ReticleInfo.GreenColor;
        public Gradient Gradient => ReticleInfo.GradientGreen;

        public static readonly ReticleInfoDefault ReticleDefault = new ReticleInfoDefault();
    }

    /// <summary>
    /// Reddish color at alpha 144/256, but it keeps the green gradient and the default scale.
    /// </summary>
    public class ReticleInfoCross : IReticleInfo
    {
        public bool ShowMouse => false;
        public float Scale(float distance) => ReticleInfo.ScaleDefault(distance);
        public Color Color => new Color(217 / 256f, 61 / 256f, 52 / 256f, 144 / 256f);
        public Gradient Gradient => ReticleInfo.GradientGreen;

        public static ReticleInfoCross ReticleDefault = new ReticleInfoCross();
    }

    /// <summary>
    /// Scene-component presets, white with pointer scale; Minimap and Action show the mouse,
    /// Overlay does not.
    /// </summary>
    public class ReticleInfoMinimap : MonoBehaviour, IReticleInfo
    {
        public bool ShowMouse => true;
        public float Scale(float distance) => ReticleInfo.ScalePointer(distance);
        public Color Color => Color.white;
        public Gradient Gradient => ReticleInfo.GradientWhite;
    }

    public class ReticleInfoAction : MonoBehaviour, IReticleInfo
    {
        public bool ShowMouse => true;
        public float Scale(float distance) => ReticleInfo.ScalePointer(distance);
        public Color Color => Color.white;
        public Gradient Gradient => ReticleInfo.GradientWhite;
    }


    public class ReticleInfoOverlay : MonoBehaviour, IReticleInfo
    {
        public bool ShowMouse => false;
        public float Scale(float distance) => ReticleInfo.ScalePointer(distance);
        public Color Color => Color.white;
        public Gradient Gradient => ReticleInfo.GradientWhite;
    }

    /// <summary>
    /// Its values match ReticleInfoDefaultUI, and its static ReticleDefault is a
    /// ReticleInfoDefaultUI rather than an instance of this class.
    /// </summary>
    public class ReticleInfoOverlayWithoutAction : MonoBehaviour, IReticleInfo
    {
        public bool ShowMouse => false;
        public float Scale(float distance) => ReticleInfo.ScalePointer(distance);
        public Color Color => ReticleInfo.GreenColor;
        public Gradient Gradient => ReticleInfo.GradientGreen;
        public static readonly ReticleInfoDefaultUI ReticleDefault = new ReticleInfoDefaultUI();
    }
}
