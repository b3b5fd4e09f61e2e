namespace Core.Utils
{
    /// <summary>
    /// Converts from the tour data's space (right-handed, Z up) to the engine's (left-handed, Y up)
    /// by swapping the Y and Z axes.
    /// </summary>
    public static class ToUnitySpaceConverter
    {
        public static UnityEngine.Vector3 Vector3(float x, float y, float z)
        {
            return new UnityEngine.Vector3(x, z, y);
        }

        /// <summary>
        /// The axis is mirrored like a vector and, the mirror flipping handedness, the angle changes
        /// sign: a quarter turn about the data's up axis, (0, 0, 0.7071, 0.7071), becomes
        /// (0, -0.7071, 0, 0.7071).
        /// </summary>
        public static UnityEngine.Quaternion Quaternion(float x, float y, float z, float w)
        {
            return new UnityEngine.Quaternion(-x, -z, -y, w);
        }
    }
}
