/*
 * Asset that maps a size through an editable AnimationCurve. Get multiplies the curve value by
 * 0.56, so a curve value of 10 gives 5.6.
 */
using UnityEngine;

namespace UiKit.Overlay.FontSize
{
    [CreateAssetMenu(fileName = "FontSizeScriptableObject", menuName = "Custom/FontSizeScriptableObject", order = 1)]
    public class FontSizeScriptableObject : ScriptableObject
    {
        public AnimationCurve curve;

        public float Get(float size)
        {
            return 0.56f * curve.Evaluate(size);
        }
    }
}
