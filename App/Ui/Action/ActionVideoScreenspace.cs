/*
 * A screen-space video action that caps the window-mode video size at 80% of a reference
 * fullscreen rect. It switches between window and fullscreen layouts, setting two groups of
 * GameObjects to opposite active states to match. Play starts in window mode. ToFullScreeen sizes
 * the image from the video texture's size and the full rect's size.
 */
using UiKit.Action.Video;
using UnityEngine;

namespace App.Ui.Action
{
    public class ActionVideoScreenspace : ActionVideoBase
    {
        [SerializeField] private RectTransform fullscreenResolution;
        [SerializeField] private GameObject[] fullscreenObj;
        [SerializeField] private GameObject[] windowObj;

        public override void Play()
        {
            base.Play();
            // A 1920×1080 reference gives a cap of 1536×864 after truncation. Each axis keeps the
            // smaller of this and the existing maxVideoSize.
            var x = (int)(fullscreenResolution.rect.size.x * 0.8f);
            var y = (int)(fullscreenResolution.rect.size.y * 0.8f);
            maxVideoSize = new Vector2Int(Mathf.Min(x, maxVideoSize.x), Mathf.Min(y, maxVideoSize.y));
            ToWindowScreeen();
        }

        public void ToFullScreeen()
        {
            // The rect size is rounded up to whole units before being passed with the texture size
            // to ScaleResolution. The result is applied to the image's RectTransform with its
            // current anchors.
            var size = ScaleResolution(
                videoPlayer.texture.width,
                videoPlayer.texture.height,
                Mathf.CeilToInt(fullscreenResolution.rect.size.x),
                Mathf.CeilToInt(fullscreenResolution.rect.size.y), true);
            var rt = image.GetComponent<RectTransform>();
            rt.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, size.x);
            rt.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, size.y);
            SetActiveObj(true);
        }

        public override void ToWindowScreeen()
        {
            base.ToWindowScreeen();
            SetActiveObj(false);
        }
        
        /// <summary>
        /// The fullscreen objects always end up in the opposite active state to the window objects.
        /// </summary>
        private void SetActiveObj(bool isFullscreen)
        {
            foreach (var obj in fullscreenObj)
            {
                obj.SetActive(isFullscreen);
            }
            foreach (var obj in windowObj)
            {
                obj.SetActive(!isFullscreen);
            }
        }
    }
}
