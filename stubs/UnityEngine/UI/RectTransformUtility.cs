// Stand-in for UnityEngine.RectTransformUtility: the screen-to-rect conversion, computed for real.
namespace UnityEngine
{
    public static class RectTransformUtility
    {
        /// <summary>
        /// Where the screen point's ray meets the rect's plane, in the rect's local space; without a camera the
        /// canvas is a screen-space overlay, whose world units are screen pixels.
        /// </summary>
        public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint)
        {
            localPoint = Vector2.zero;
            var ray = cam != null ? cam.ScreenPointToRay(screenPoint) : new Ray(new Vector3(screenPoint.x, screenPoint.y, -1f), Vector3.forward);
            var normal = rect.rotation * Vector3.forward;
            var facing = Vector3.Dot(ray.direction, normal);
            if (Mathf.Abs(facing) < 1e-6f) return false;
            var distance = Vector3.Dot(rect.position - ray.origin, normal) / facing;
            if (distance < 0f) return false;
            var local = rect.InverseTransformPoint(ray.GetPoint(distance));
            localPoint = new Vector2(local.x, local.y);
            return true;
        }
    }
}
