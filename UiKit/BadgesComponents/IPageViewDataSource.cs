/*
 * Page source that reports a count, makes a page by index and frees it.
 */
using UnityEngine;

namespace UiKit.BadgesComponents
{
    public interface IPageViewDataSource
    {
        int PagesCount { get; }

        RectTransform MakePage(int index);

        void Free(RectTransform page);
    }
}
