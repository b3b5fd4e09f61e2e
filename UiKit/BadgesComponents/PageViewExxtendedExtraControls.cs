/*
 * Turns mouse-wheel input into page steps: an upward delta of at least 1 goes back a page, a
 * downward delta of at least 1 goes forward, and smaller deltas do nothing.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace UiKit.BadgesComponents
{
    public class PageViewExxtendedExtraControls : MonoBehaviour, IScrollHandler
    {
        [SerializeField] private PageView pageView;
        public void OnScroll(PointerEventData eventData)
        {
            if (eventData.scrollDelta.y >= 1f)
            {
                pageView.ScrollToPage(pageView.CurrentPageIndex - 1);
            }

            if (eventData.scrollDelta.y <= -1f)
            {
                pageView.ScrollToPage(pageView.CurrentPageIndex + 1);
            }
        }
    }
}
