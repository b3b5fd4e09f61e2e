using System.Collections.Generic;
using Core.TourBuilder;
using UnityEngine;

namespace Core.TourModules.ModelModule
{
    /// <summary>
    /// The tour's model, by its extent as the meta gives it; the minimap's 0..1 maps onto its x and z.
    /// Its box, faces outwards, takes the world clicks: from inside, where the view is, they land on
    /// its floor and walls.
    /// </summary>
    public class ModelModule : ITourModule
    {
        public MeshBoundaries MeshBoundaries { get; }

        private GameObject model;

        public ModelModule(Bounds bounds)
        {
            MeshBoundaries = new MeshBoundaries(bounds);
        }

        public void Bind(ITourComposition composition)
        {
            model = new GameObject("Model");
            model.transform.SetParent(composition.Root, false);
            model.AddComponent<MeshCollider>().sharedMesh = BoxMesh(MeshBoundaries.Bounds);
        }

        public void Dispose()
        {
            if (model != null)
                Object.Destroy(model);
        }

        private static Mesh BoxMesh(Bounds bounds)
        {
            var corners = new Vector3[8];
            for (var i = 0; i < 8; i++)
                corners[i] = new Vector3((i & 1) == 0 ? bounds.min.x : bounds.max.x, (i & 2) == 0 ? bounds.min.y : bounds.max.y,
                    (i & 4) == 0 ? bounds.min.z : bounds.max.z);
            var triangles = new List<int>();
            foreach (var face in new[] {new[] {0, 1, 3, 2}, new[] {4, 6, 7, 5}, new[] {0, 4, 5, 1}, new[] {2, 3, 7, 6}, new[] {0, 2, 6, 4}, new[] {1, 5, 7, 3}})
            {
                // Each face's winding is turned so its normal points away from the centre.
                var outward = Vector3.Dot(Vector3.Cross(corners[face[1]] - corners[face[0]], corners[face[2]] - corners[face[0]]),
                    corners[face[0]] - bounds.center) > 0f;
                triangles.AddRange(outward ? new[] {face[0], face[1], face[2], face[0], face[2], face[3]} : new[] {face[0], face[2], face[1], face[0], face[3], face[2]});
            }
            return new Mesh {vertices = corners, triangles = triangles.ToArray()};
        }
    }

    public class MeshBoundaries
    {
        public Bounds Bounds { get; }

        public MeshBoundaries(Bounds bounds)
        {
            Bounds = bounds;
        }
    }
}
