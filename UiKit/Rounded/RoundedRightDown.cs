/*
 * Rounded preset with radius 9 only in R's z component.
 */
using UnityEngine;

namespace UiKit.Rounded
{
    public class RoundedRightDown : BaseRounded
    {
        public override Vector4 R { get; } = new Vector4(0, 0, 9, 0);
    }
}
