/*
 * Rounded preset with radius 9 in R's z and w components and 0 in x and y.
 */
using UnityEngine;

namespace UiKit.Rounded
{
    public class RoundedDown : BaseRounded
    {
        public override Vector4 R { get; } = new Vector4(0, 0, 9, 9);
    }
}
