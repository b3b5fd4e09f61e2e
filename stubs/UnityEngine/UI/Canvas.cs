// Stand-in for UnityEngine.Canvas: holds the camera a world-space canvas is seen through; nothing is drawn.
namespace UnityEngine
{
    public sealed class Canvas : Behaviour
    {
        public Camera worldCamera { get; set; }
    }
}
