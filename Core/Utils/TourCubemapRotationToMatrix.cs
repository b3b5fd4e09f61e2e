using UnityEngine;

namespace Core.Utils
{
    /// <summary>
    /// The matrix a cube box shader turns a view direction with to sample a cubemap turned by the
    /// rotation: the inverse rotation.
    /// </summary>
    public static class TourCubemapRotationToMatrix
    {
        public static Matrix4x4 Execute(Quaternion rotation)
        {
            return Matrix4x4.Rotate(Quaternion.Inverse(rotation));
        }
    }
}
