using UnityEngine;

namespace App.Tour
{
    /// <summary>
    /// Where a ray meets the plane of a world-space UI element, the plane through the element's
    /// position facing its forward; a ray along the plane gives the element's position.
    /// </summary>
    public static class RaycastHitUI
    {
        public static Vector3 HitPoint(Vector3 position, Quaternion rotation, Ray ray)
        {
            var normal = rotation * Vector3.forward;
            var along = Vector3.Dot(normal, ray.direction);
            if (Mathf.Abs(along) < Mathf.Epsilon)
                return position;

            return ray.GetPoint(Vector3.Dot(position - ray.origin, normal) / along);
        }
    }
}
