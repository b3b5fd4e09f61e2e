using Core.TourBuilder;
using UnityEngine;

namespace Core.TourModules.ModelModule
{
    /// <summary>
    /// The tour's model, by its extent as the meta gives it; the minimap's 0..1 maps onto its x and z.
    /// </summary>
    public class ModelModule : ITourModule
    {
        public MeshBoundaries MeshBoundaries { get; }

        public ModelModule(Bounds bounds)
        {
            MeshBoundaries = new MeshBoundaries(bounds);
        }

        public void Bind(ITourComposition composition)
        {
        }

        public void Dispose()
        {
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
