/*
 * Rounded preset with radius 9 only in R's w component.
 */
using UnityEngine;

namespace UiKit.Rounded
{
    public class RoundedLeftDown : BaseRounded
    {
        public override Vector4 R { get; } = new Vector4(0, 0, 0, 9);
    }
}
