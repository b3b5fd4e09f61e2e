using Core.TourBuilder;
using UnityEngine;

namespace Core.TourModules.BinocularModule
{
    /// <summary>
    /// A view per eye, as a headset needs: each eye gets its own box with the point's faces, so
    /// each sees the point from where it is; the box around the spectator is hidden meanwhile.
    /// </summary>
    public class TrueBinocularModule : ITourModule
    {
        private readonly Transform[] eyes;
        private readonly GameObject[] boxes;
        private Renderer shared;

        public TrueBinocularModule(Transform leftEye, Transform rightEye)
        {
            eyes = new[] {leftEye, rightEye};
            boxes = new GameObject[eyes.Length];
        }

        public void Bind(ITourComposition composition)
        {
            shared = composition.GetModule<RegularModule.RegularModule>().Box;
            for (var i = 0; i < eyes.Length; i++)
            {
                boxes[i] = new GameObject("Cubemap " + eyes[i].name);
                boxes[i].transform.SetParent(eyes[i], false);
                boxes[i].AddComponent<MeshRenderer>().sharedMaterial = shared.sharedMaterial;
            }
            shared.enabled = false;
        }

        public void Dispose()
        {
            foreach (var box in boxes)
            {
                if (box != null)
                    Object.Destroy(box);
            }
            if (shared != null)
                shared.enabled = true;
        }
    }
}
