/*
 * Hands out rounded-corners materials. Each call returns a new instance owned by the caller: a
 * copy of the shared indMat template when one is set, otherwise a material made from the shader
 * found by name.
 */
using UnityEngine;

namespace UiKit.Rounded
{
    public class StaticRoundedMaterialsHolder
    {
        public static Material indMat;

        public static Material GetIndependentRoundedMaterialCopy()
        {
            if (indMat == null)
                return new Material(Shader.Find("UI/RoundedCorners/IndependentRoundedCorners"));
            else
                return new Material(indMat);
        }
    }
}
