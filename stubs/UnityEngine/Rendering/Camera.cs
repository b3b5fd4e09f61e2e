// Stand-in for the engine's cameras and screen: a full-screen perspective camera whose projection is computed for real; nothing is drawn.
namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public float fieldOfView { get; set; } = 60f;
        public int pixelWidth => Screen.width;
        public int pixelHeight => Screen.height;

        private float TanHalfFov => (float) System.Math.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
        private float Aspect => (float) pixelWidth / pixelHeight;

        /// <summary>Pixels from the bottom left; z is the depth in front of the camera.</summary>
        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            var local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            var x = local.x / (local.z * TanHalfFov * Aspect);
            var y = local.y / (local.z * TanHalfFov);
            return new Vector3((x + 1f) * 0.5f * pixelWidth, (y + 1f) * 0.5f * pixelHeight, local.z);
        }

        public Ray ScreenPointToRay(Vector3 position)
        {
            var x = position.x / pixelWidth * 2f - 1f;
            var y = position.y / pixelHeight * 2f - 1f;
            var direction = new Vector3(x * TanHalfFov * Aspect, y * TanHalfFov, 1f);
            return new Ray(transform.position, transform.rotation * direction);
        }
    }

    public static class Screen
    {
        public static int width => 1920;
        public static int height => 1080;
    }
}
