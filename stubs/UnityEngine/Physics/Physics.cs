// Stand-in for the engine's physics: colliders hold their mesh, raycasts hit nothing (there is no world geometry to hit).
using System;

namespace UnityEngine
{
    public static class Physics
    {
        public static bool queriesHitBackfaces { get; set; }

        public static RaycastHit[] RaycastAll(Ray ray, float maxDistance) => Array.Empty<RaycastHit>();
    }

    public struct RaycastHit
    {
        public Vector3 point { get; }
        public Vector3 normal { get; }
        public float distance { get; }
        public Collider collider { get; }
        public Transform transform => collider != null ? collider.transform : null;
    }

    public class Collider : Component
    {
    }

    public class MeshCollider : Collider
    {
        public Mesh sharedMesh { get; set; }
    }

    public struct LayerMask
    {
        public int value { get; set; }

        public static implicit operator int(LayerMask mask) => mask.value;
        public static implicit operator LayerMask(int value) => new LayerMask {value = value};
    }
}
