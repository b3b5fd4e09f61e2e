using UiKit.VR;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Video;

namespace UiKit.Action.Video
{
    public class ActionVideoBase : MonoBehaviour
    {
        [SerializeField]
        private bool playTvMmode;
        [SerializeField]
        private bool playVrMode;

        [SerializeField]
        protected Vector2Int maxVideoSize = new Vector2Int(1366, 768);
        [SerializeField]
        protected VideoPlayer videoPlayer;
        [SerializeField]
        protected RawImage image;

        /// <summary>
        /// Whether this screen plays in the display mode, as its serialized mode flags say.
        /// </summary>
        public bool CanPlay(DisplayMode displayMode)
        {
            return displayMode == DisplayMode.VrMode ? playVrMode : playTvMmode;
        }

        public virtual void Play()
        {
            // Shows the player's current render texture.
            image.texture = videoPlayer.texture;
        }

        public virtual void Stop()
        {

        }

        public virtual void ToWindowScreeen()
        {
            var size = ScaleResolution(videoPlayer.texture.width, videoPlayer.texture.height, maxVideoSize.x, maxVideoSize.y, false);
            var rect = image.GetComponent<RectTransform>();
            rect.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, size.x);
            rect.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, size.y);
        }
        
        /// <summary>
        /// Keeps the aspect ratio; smaller sources stay at native size unless forceToStretch is
        /// set. 1920x1080 into 1366x768: 1366*1080/1920 = 768, not below 768, so it becomes
        /// 768*1920/1080 = 1365 by 768.
        /// </summary>
        protected Vector2Int ScaleResolution(int width, int height, int maxWidth, int maxHeight, bool forceToStretch)
        {
            if (!forceToStretch && width < maxWidth && height < maxHeight)
                return new Vector2Int(width, height);

            // Integer division truncates; a zero width divides by zero.
            if (maxWidth * height / width < maxHeight)
                return new Vector2Int(maxWidth, maxWidth * height / width);

            return new Vector2Int(maxHeight * width / height, maxHeight);
        }
        
    }
}
