/*
 * Reticle appearance: mouse visibility, colour, gradient and a scale computed from distance.
 */
using UnityEngine;

namespace UiKit.Reticle
{
    public interface IReticleInfo
    {
        bool ShowMouse { get; }
        float Scale(float distance);
        Color Color { get; }
        Gradient Gradient { get; }
    }
}
