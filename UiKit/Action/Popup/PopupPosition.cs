/*
 * Places a popup at a world point and turns its background toward the screen centre. The point is
 * projected through the injected camera. The resulting screen position places the popup when
 * usePosition is off, and it always decides the background pivot and offset.
 */
using UiKit.Utils;
using UiKit.Zenject;
using UnityEngine;
using Zenject;

namespace UiKit.Action.Popup
{
    public class PopupPosition : MonoBehaviour, INeedInjectBeforeUse
    {
        [Inject] private CameraMarker cameraMarker;
        [SerializeField] private RectTransform bgRect;
        [SerializeField] private bool usePosition;
        [SerializeField] private bool useRotation;

        public void SetPosition(Vector3 position)
        {
            var screenPoint = cameraMarker.Camera.WorldToScreenPoint(position);
            if (usePosition)
            {
                // With usePosition the popup sits at the world point itself; otherwise the
                // projected screen coordinates become its anchored position.
                transform.position = position;
            }
            else
            {
                (gameObject.GetComponent<RectTransform>()).anchoredPosition =
                    new Vector2(screenPoint.x, screenPoint.y);
            }

            if (useRotation)
            {
                transform.rotation = cameraMarker.gameObject.transform.rotation;
            }

            // In the top or bottom quarter the background opens vertically toward the centre; in
            // the middle half it opens sideways toward the centre. Example: on a 1000-pixel-high
            // screen, y 900 is above 750 and above 500, so pivot (0.5, 1) hangs the background 10
            // units below the point.
            if (screenPoint.y > Screen.height * 0.75f || screenPoint.y < Screen.height * 0.25f)
            {
                if (screenPoint.y > Screen.height * 0.5f)
                {
                    bgRect.pivot = new Vector2(0.5f, 1f);
                    bgRect.anchoredPosition = new
                        Vector2(0f, -10f);
                }
                else
                {
                    bgRect.pivot = new Vector2(0.5f, 0f);
                    bgRect.anchoredPosition = new
                        Vector2(0f, 10f);
                }
            }
            else
            {
                if (screenPoint.x > Screen.width * 0.5f)
                {
                    bgRect.pivot = new Vector2(1f, 0.5f);
                    bgRect.anchoredPosition = new
                        Vector2(-10f, 0f);
                }
                else
                {
                    bgRect.pivot = new Vector2(0f, 0.5f);
                    bgRect.anchoredPosition = new
                        Vector2(10f, 0f);
                }
            }
        }
    }
}
