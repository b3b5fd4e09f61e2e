/*
 * Rounded shapes expose their values as a Vector4 named R.
 */
using UnityEngine;

namespace UiKit.Rounded
{
    public interface IRounded
    {
        Vector4 R { get; }
    }
}
