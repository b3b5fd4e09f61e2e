/*
 * Rounded preset with radius 9 in R's x and y components and 0 in z and w.
 */
using UnityEngine;

namespace UiKit.Rounded
{
    public class RoundedUp : BaseRounded
    {
        public override Vector4 R { get; } = new Vector4(9, 9, 0, 0);
    }
}
