/*
 * Rounded preset with radius 9 in all four components of R.
 */
using UnityEngine;

namespace UiKit.Rounded
{
    public class RoundedFull : BaseRounded
    {
        public override Vector4 R { get; } = new Vector4(9, 9, 9, 9);
    }
}
