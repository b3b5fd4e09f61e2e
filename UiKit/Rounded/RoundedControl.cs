/*
 * Rounded component whose radii are serialized and can be set at runtime; each SetRound stores the
 * radii and reapplies them through Refresh.
 */
using UnityEngine;

namespace UiKit.Rounded
{
    public class RoundedControl : BaseRounded
    {
        [SerializeField] private Vector4 _r = new Vector4(0, 0, 0, 0);
        public override Vector4 R => _r;

        public void SetRound(Vector4 r)
        {
            _r = r;
            Refresh();
        }

        /// <summary>
        /// Applies the same radius to all four components of R.
        /// </summary>
        public void SetRound(float r)
        {
            _r = new Vector4(r, r, r, r);
            Refresh();
        }

        /// <summary>
        /// Context-menu action that replaces the shared template material with a fresh one from the
        /// shader, so only material copies created afterwards use it, then reapplies this
        /// component.
        /// </summary>
        [ContextMenu("Refresh")]
        void RefreshInInspector()
        {
            StaticRoundedMaterialsHolder.indMat = new Material(Shader.Find("UI/RoundedCorners/IndependentRoundedCorners"));
            Init();
            Refresh();
        }
    }
}
