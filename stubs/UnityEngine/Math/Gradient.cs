// Stand-in for the engine's UnityEngine.Gradient: colour and alpha keys, evaluated by blending linearly between them.
using System;

namespace UnityEngine
{
    public struct GradientColorKey
    {
        public Color color;
        public float time;
    }

    public struct GradientAlphaKey
    {
        public float alpha;
        public float time;
    }

    /// <summary>
    /// This stub always blends between keys; Unity's Gradient also has a mode setting that can hold
    /// each key's colour until the next key instead, and no such setting exists here.
    /// </summary>
    [Serializable]
    public class Gradient
    {
        private GradientColorKey[] colorKeys = {new GradientColorKey {color = Color.white, time = 0f}, new GradientColorKey {color = Color.white, time = 1f}};
        private GradientAlphaKey[] alphaKeys = {new GradientAlphaKey {alpha = 1f, time = 0f}, new GradientAlphaKey {alpha = 1f, time = 1f}};

        public void SetKeys(GradientColorKey[] colorKeys, GradientAlphaKey[] alphaKeys)
        {
            this.colorKeys = (GradientColorKey[]) colorKeys.Clone();
            this.alphaKeys = (GradientAlphaKey[]) alphaKeys.Clone();
            Array.Sort(this.colorKeys, (a, b) => a.time.CompareTo(b.time));
            Array.Sort(this.alphaKeys, (a, b) => a.time.CompareTo(b.time));
        }

        public Color Evaluate(float time)
        {
            var (c0, c1, ct) = Span(colorKeys, k => k.time, time);
            var (a0, a1, at) = Span(alphaKeys, k => k.time, time);
            var color = Color.Lerp(colorKeys[c0].color, colorKeys[c1].color, ct);
            color.a = Mathf.Lerp(alphaKeys[a0].alpha, alphaKeys[a1].alpha, at);
            return color;
        }

        /// <summary>The two keys around the time and how far it lies between them.</summary>
        private static (int, int, float) Span<TKey>(TKey[] keys, Func<TKey, float> timeOf, float time)
        {
            for (var i = 1; i < keys.Length; i++)
            {
                if (time <= timeOf(keys[i]))
                    return (i - 1, i, Mathf.InverseLerp(timeOf(keys[i - 1]), timeOf(keys[i]), time));
            }
            return (keys.Length - 1, keys.Length - 1, 0f);
        }
    }
}
