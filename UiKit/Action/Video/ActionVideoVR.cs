/*
 * Places the VR video panel at a depth chosen from the prepared video's texture size. Textures
 * wider or taller than maxVideoSize go to maxDistance. Textures narrower than minVideoSize.x go to
 * minDistance. Widths in between are interpolated linearly on width alone. The view calls Play
 * only after the player is prepared, so the texture exists here.
 */
using UnityEngine;

namespace UiKit.Action.Video
{
    
    /// <summary>
    /// maxVideoSize and videoPlayer are inherited, not declared here.
    /// </summary>
    public class ActionVideoVR : ActionVideoBase
    {
        #region Fields

        [SerializeField]private Vector2Int minVideoSize = new Vector2Int(640, 480);
        [SerializeField] private float minDistance = 0.7f;
        [SerializeField] private float maxDistance = 1.5f;
        [SerializeField] private Transform setZposition;

        #endregion

        #region Protected

        #endregion

        #region Public

        public override void Play()
        {
            base.Play();
            // Height counts only for the far case; the near case and the interpolation look at
            // width alone.
            if (videoPlayer.texture.width > maxVideoSize.x || videoPlayer.texture.height > maxVideoSize.y) 
            {
                setZposition.localPosition = maxDistance * Vector3.forward;
            }
            else if (videoPlayer.texture.width < minVideoSize.x)
            {
                setZposition.localPosition = minDistance * Vector3.forward;
            }
            else
            {
                // Example: a width a quarter of the way from 640 to maxVideoSize.x gives 0.7 +
                // 0.25 × (1.5 − 0.7) = 0.9 units along forward.
                setZposition.localPosition = Mathf.Lerp(minDistance, maxDistance,
                               (videoPlayer.texture.width - minVideoSize.x) /
                               (float)(maxVideoSize.x - minVideoSize.x)) * Vector3.forward;
            }
            ToWindowScreeen();
        }

        #endregion

        #region ProtectedMethods

        #endregion

        #region PublicMethods

        #endregion

        #region PrivateMethods

        #endregion
    }
}
