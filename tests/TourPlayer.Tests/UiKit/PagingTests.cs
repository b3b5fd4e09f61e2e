/*
 * Tests PageView against a small data source that makes bare RectTransform pages and records the
 * pages handed back. It covers page creation on Refresh, the content offset for a page, ignored
 * out-of-range scrolls, freeing old pages when the count shrinks, and the -1 index that an empty
 * view reports.
 */
using System.Collections.Generic;
using System.Linq;
using UiKit.BadgesComponents;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace TourPlayer.Tests.UiKit
{
    public class PagingTests
    {
        /// <summary>
        /// The data source the PageView pulls pages from. PagesCount can be changed between
        /// refreshes, and Freed collects every page the view returns.
        /// </summary>
        private sealed class Pages : IPageViewDataSource
        {
            public readonly List<RectTransform> Freed = new List<RectTransform>();

            public int PagesCount { get; set; }

            public RectTransform MakePage(int index) => (RectTransform)new GameObject("Page " + index, typeof(RectTransform)).transform;

            public void Free(RectTransform page) => Freed.Add(page);
        }

        [Fact]
        public void PagesAreLaidSideBySideAndScrollingStaysWithinThem()
        {
            var pageView = new GameObject("Pages", typeof(RectTransform)).AddComponent<PageView>();
            var content = (RectTransform)new GameObject("Content", typeof(RectTransform), typeof(HorizontalLayoutGroup)).transform;
            // The test puts its own content object into the ScrollRect that sits under the view's
            // "scrollRect" child.
            pageView.transform.Find("scrollRect").GetComponent<ScrollRect>().content = content;
            var pages = new Pages {PagesCount = 3};
            pageView.dataSource = pages;
            var shown = new List<int>();
            pageView.OnPageIndexChanged += shown.Add;
            var refreshed = 0;
            pageView.OnDataRefreshed += () => refreshed++;

            pageView.Refresh();

            Assert.Equal(3, content.childCount);
            Assert.Equal(0, pageView.CurrentPageIndex);
            pageView.ScrollToPageImmediately(2);
            // Page 2 lies two steps of 1016 + 16 to the left, which gives an x of -2064.
            Assert.Equal(-2 * (1016 + 16), content.anchoredPosition.x);
            // Indexes 3 and -1 lie outside pages 0 to 2, so CurrentPageIndex stays 2 and no index
            // event fires. The events recorded stay 0 then 2.
            pageView.ScrollToPage(3);
            pageView.ScrollToPage(-1);
            Assert.Equal(2, pageView.CurrentPageIndex);
            Assert.Equal(new[] {0, 2}, shown);

            pages.PagesCount = 1;
            pageView.Refresh();
            // Shrinking to one page frees all three old pages, which shows Refresh rebuilds rather
            // than trims.
            Assert.Equal(3, pages.Freed.Count);
            Assert.Equal(0, pageView.CurrentPageIndex);

            pages.PagesCount = 0;
            pageView.Refresh();
            // Each of the three Refresh calls raised OnDataRefreshed, and with no pages the view
            // reports index -1.
            Assert.Equal(3, refreshed);
            Assert.Equal(-1, shown.Last());
        }
    }
}
