/*
 * Shows pages side by side under a ScrollRect's content and moves between them by snapping or
 * easing the content's horizontal position. Pages come from an IPageViewDataSource: Refresh
 * returns every page it made through Free, asks MakePage for a new page per index, and then jumps
 * to page 0. ScrollToPage only sets a target anchor and raises OnPageIndexChanged; Update then
 * eases the content toward that anchor each frame until it is within 0.01. CurrentPageIndex is -1
 * after Clear and stays there until a Refresh finds at least one page.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using static UnityEngine.Mathf;

namespace UiKit.BadgesComponents
{
    /// <summary>
    /// Элемент, требующий назначения интерфейса <see cref="IPageViewDataSource"/>. <see cref="MakePage"/> и <see cref="Free"/>
    /// обеспечение создгания и переиспользования страниц. <see cref="ScrollToPage"/> - функция для перемещения по страницам
    /// вправо и влево.
    /// </summary>
    [RequireComponent(typeof(ScrollRect))]
    public class PageView : MonoBehaviour
    {
        [SerializeField] private float interpolationValue;
        [SerializeField] private ScrollRect scrollRect;
        /// <summary>
        /// Holds the pages obtained from the data source, so that the next Refresh can hand each
        /// one back.
        /// </summary>
        private readonly List<RectTransform> makedPages = new List<RectTransform>();
        private HorizontalLayoutGroup _content;
        private float currentAnchor;
        private float dragDeltaPosX;

        private float dragDeltaTime;
        public IPageViewDataSource dataSource;

        private bool IsShifting;

        private HorizontalLayoutGroup Content
        {
            get
            {
                if (_content != null)
                {
                    return _content;
                }

                _content = scrollRect.content.GetComponent<HorizontalLayoutGroup>();
                return _content;
            }
        }

        public int CurrentPageIndex { get; private set; }

        public int PagesCount
        {
            get
            {
                if (dataSource == null)
                {
                    return 0;
                }

                return dataSource.PagesCount;
            }
        }

        public event Action<int> OnPageIndexChanged;

        public event System.Action OnDataRefreshed;

        public void Clear()
        {
            CurrentPageIndex = -1;
        }

        [ContextMenu("Refresh")]
        public void Refresh()
        {
            for (var i = makedPages.Count - 1; i >= 0; i--)
            {
                dataSource.Free(makedPages[i]);
            }

            makedPages.Clear();
            Clear();

            if (dataSource == null)
            {
                return;
            }

            if (dataSource.PagesCount < 1)
            {
                // Listeners still learn of the empty source: no pages, and no current page.
                OnDataRefreshed?.Invoke();
                OnPageIndexChanged?.Invoke(CurrentPageIndex);
                return;
            }

            // ToArray forces the lazy Select to run; without it no page would be made or parented.
            Enumerable.Range(0, dataSource.PagesCount).Select(index =>
            {
                var page = dataSource.MakePage(index);
                makedPages.Add(page);
                page.SetParent(Content.transform, false);
                return page;
            }).ToArray();
            CurrentPageIndex = 0;
            // The index change event fires here, before OnDataRefreshed.
            ScrollToPageImmediately(CurrentPageIndex);
            OnDataRefreshed?.Invoke();
        }

        private static float GetAnchor(int pageId)
        {
            // Page n sits at n * 1032 units, so page 2 has anchor 2064 and the content is moved to
            // x = -2064.
            return pageId * 1016 + 16 * pageId;
        }

        private void OnEnable()
        {
            // With an invalid index the target is not changed, but the content still snaps to the
            // last stored anchor.
            ScrollToPageImmediately(CurrentPageIndex);
        }

        private void Update()
        {
            if (!IsShifting)
            {
                return;
            }

            var anchoredPosition = scrollRect.content.anchoredPosition;
            if (Abs(anchoredPosition.x - currentAnchor) < 0.01f)
            {
                IsShifting = false;
                return;
            }

            // Moves a fixed fraction of the remaining distance each frame: with interpolationValue
            // 0.2, going from 0 to -1032 gives -206.4 on the first frame.
            anchoredPosition.x = LerpUnclamped(anchoredPosition.x, currentAnchor, interpolationValue);
            scrollRect.content.anchoredPosition = anchoredPosition;
        }

        public void ScrollToPageImmediately(int pageIndex)
        {
            ScrollToPage(pageIndex);
            var scrollRectContent = scrollRect.content;
            var anchoredPosition = scrollRectContent.anchoredPosition;
            anchoredPosition.x = currentAnchor;
            scrollRectContent.anchoredPosition = anchoredPosition;
            IsShifting = false;
        }

        public void ScrollToPage(int pageIndex)
        {
            if (IsIndexOutOfRange(pageIndex))
            {
                return;
            }

            IsShifting = true;
            CurrentPageIndex = pageIndex;
            currentAnchor = -GetAnchor(CurrentPageIndex);
            OnPageIndexChanged?.Invoke(CurrentPageIndex);
        }

        private bool IsIndexOutOfRange(int index)
        {
            // With 3 pages only indexes 0 to 2 are valid; with no pages every index is rejected.
            return index < 0 || index > PagesCount - 1;
        }
    }
}
