/*
 * Builds a polygon mesh from vertex positions and shares it across every mesh filter and the
 * collider. It also shows or hides two optional renderers, named TV and VR, with a usual and an
 * active colour. CreateMesh must run before SetActiveColorTV or SetActiveColorVR gives meaningful
 * colours, because until then both colours are the default Color. Click handling is attached to,
 * or removed from, the collider's game object, so it reacts to hits on the mesh shape.
 */
using Domain.UseCases;
using UiKit.Reticle;
using UniRx;
using UnityEngine;
using Zenject;

namespace UiKit.Overlay.Mesh
{
    public class PointMesh : MonoBehaviour
    {
        [SerializeField] UnityEngine.MeshFilter[] meshFilters;
        [SerializeField] UnityEngine.MeshCollider meshCollider;
        [SerializeField] UnityEngine.MeshRenderer tvRenderer;
        [SerializeField] UnityEngine.MeshRenderer vrRenderer;
        Color usualColor;
        /// <summary>
        /// Filled only by SetColor when both fill and hover colours are given.
        /// </summary>
        Color activeColor;

        /// <summary>
        /// A null TV renderer makes this a no-op; the VR variant below follows the same rule.
        /// </summary>
        public void SetActiveColorTV(bool active)
        {
            if (tvRenderer == null)
            {
                return;
            }

            tvRenderer.material.color = active ? activeColor : usualColor;
        }

        public void SetActiveColorVR(bool active)
        {
            if (vrRenderer == null)
            {
                return;
            }

            vrRenderer.material.color = active ? activeColor : usualColor;
        }

        /// <summary>
        /// When no faces are passed, the polygon is triangulated as a fan from vertex 0, which
        /// assumes the outline is convex. The collider gets the same mesh instance after the
        /// filters, so clicks match the drawn shape.
        /// </summary>
        public void CreateMesh(Vector3[] coords, Color? fill, Color? hover, int[] faces = null)
        {
            if (faces == null)
            {
                faces = CreateFaces(coords);
            }

            UnityEngine.Mesh mesh = new UnityEngine.Mesh();
            mesh.vertices = coords;
            mesh.triangles = faces;
            mesh.RecalculateNormals();

            foreach (MeshFilter mf in meshFilters)
            {
                mf.mesh = mesh;
            }

            SetColor(fill, hover);

            meshCollider.sharedMesh = mesh;
        }

        /// <summary>
        /// Destroys only the first component on the collider object that implements
        /// IReticleChangeClick, and only if it is a MonoBehaviour.
        /// </summary>
        public void RemoveChangeClick()
        {
            IReticleChangeClick reticleChangeClick = meshCollider.gameObject.GetComponent<IReticleChangeClick>();
            if (reticleChangeClick != null)
            {
                if (reticleChangeClick is MonoBehaviour behaviour)
                {
                    Destroy(behaviour);
                }
            }
        }

        public void AddComponentToMesh(System.Type type)
        {
            meshCollider.gameObject.AddComponent(type);
        }

        /// <summary>
        /// Only both colours together make the renderers visible, starting in the usual colour. If
        /// either colour is null, both renderers are deactivated.
        /// </summary>
        void SetColor(Color? usualColor, Color? activeColor)
        {
            if (usualColor != null && activeColor != null)
            {
                this.activeColor = (Color)activeColor;
                this.usualColor = (Color)usualColor;

                if (tvRenderer != null)
                {
                    tvRenderer.gameObject.SetActive(true);
                    SetActiveColorTV(false);
                }

                if (vrRenderer != null)
                {
                    vrRenderer.gameObject.SetActive(true);
                    SetActiveColorVR(false);
                    return;
                }
            }
            else
            {
                if (tvRenderer != null)
                {
                    tvRenderer.gameObject.SetActive(false);
                }

                if (vrRenderer != null)
                {
                    vrRenderer.gameObject.SetActive(false);
                }
            }
        }

        /// <summary>
        /// Two points describe a segment, which would give zero triangles. Each end is widened by
        /// 0.2 to the left and right into a quad: A, B become A−0.2x, A+0.2x, B+0.2x, B−0.2x,
        /// fanned as (0,1,2) and (0,2,3). No colours are passed, so the renderers end up hidden.
        /// </summary>
        public void CreateMesh(Vector3[] coords)
        {
            if (coords.Length == 2)
            {
                var offset = 0.2f;
                coords = new[]
                {
                        coords[0] + offset * Vector3.left, coords[0] + offset * Vector3.right,
                        coords[1] + offset * Vector3.right, coords[1] + offset * Vector3.left
                };
            }

            CreateMesh(coords, null, null);
        }

        /// <summary>
        /// Fan triangulation: n vertices give n−2 triangles (0, i−1, i). Five vertices give {0,1,2,
        /// 0,2,3, 0,3,4}, and fewer than three give an empty array.
        /// </summary>
        int[] CreateFaces(Vector3[] coords)
        {
            int[] faces = new int[Mathf.Max(coords.Length - 2, 0) * 3];
            for (int i = 2; i < coords.Length; i++)
            {
                faces[3 * (i - 2)] = 0;
                faces[3 * (i - 2) + 1] = i - 1;
                faces[3 * (i - 2) + 2] = i;
            }

            return faces;
        }

        /// <summary>
        /// Swaps the second and third index of each triangle, flipping its winding: (0,1,2) becomes
        /// (0,2,1). It expects a length that is a multiple of three.
        /// </summary>
        int[] GetReverseFaces(int[] faces)
        {
            int[] reverse = new int[faces.Length];
            for (int i = 0; i < faces.Length; i++)
            {
                switch (i % 3)
                {
                    case 0:
                        reverse[i] = faces[i];
                        break;
                    case 1:
                        reverse[i] = faces[i + 1];
                        break;
                    case 2:
                        reverse[i] = faces[i - 1];
                        break;
                }
            }

            return reverse;
        }
    }
}
