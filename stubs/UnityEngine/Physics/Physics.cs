// Stand-in for the engine's physics: raycasts test the triangles of the active mesh colliders (no other collider shapes, no bodies).
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Physics
    {
        private const float Epsilon = 1e-7f;

        /// <summary>False: a triangle is hit only from its front, the side its clockwise winding faces.</summary>
        public static bool queriesHitBackfaces { get; set; }

        public static RaycastHit[] RaycastAll(Ray ray, float maxDistance)
        {
            var hits = new List<RaycastHit>();
            foreach (var collider in Object.FindObjectsOfType<MeshCollider>())
            {
                var mesh = collider.sharedMesh;
                if (mesh == null) continue;
                var t = collider.transform;
                for (var i = 0; i + 2 < mesh.triangles.Length; i += 3)
                {
                    var a = t.TransformPoint(mesh.vertices[mesh.triangles[i]]);
                    var b = t.TransformPoint(mesh.vertices[mesh.triangles[i + 1]]);
                    var c = t.TransformPoint(mesh.vertices[mesh.triangles[i + 2]]);
                    // Every triangle the ray crosses adds its own hit, so one collider can appear
                    // more than once in the result. Unity's RaycastAll reports each collider at
                    // most once.
                    if (Intersect(ray, a, b, c, out var distance, out var normal) && distance <= maxDistance)
                        hits.Add(new RaycastHit(ray.origin + ray.direction * distance, normal, distance, collider));
                }
            }
            return hits.ToArray();
        }

        /// <summary>Möller–Trumbore; the normal returned faces the ray.</summary>
        private static bool Intersect(Ray ray, Vector3 a, Vector3 b, Vector3 c, out float distance, out Vector3 normal)
        {
            distance = 0f;
            var e1 = b - a;
            var e2 = c - a;
            normal = Vector3.Cross(e1, e2).normalized;
            var p = Vector3.Cross(ray.direction, e2);
            var det = Vector3.Dot(e1, p);
            if (det < Epsilon && (!queriesHitBackfaces || det > -Epsilon)) return false;
            var s = ray.origin - a;
            var u = Vector3.Dot(s, p) / det;
            if (u < 0f || u > 1f) return false;
            var q = Vector3.Cross(s, e1);
            var v = Vector3.Dot(ray.direction, q) / det;
            if (v < 0f || u + v > 1f) return false;
            distance = Vector3.Dot(e2, q) / det;
            if (det < 0f) normal = -normal;
            return distance > 0f;
        }
    }

    public struct RaycastHit
    {
        internal RaycastHit(Vector3 point, Vector3 normal, float distance, Collider collider)
        {
            this.point = point;
            this.normal = normal;
            this.distance = distance;
            this.collider = collider;
        }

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
