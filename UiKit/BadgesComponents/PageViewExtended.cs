/*
 * Adds controls on top of a sibling PageView: back and forward buttons, and a Paginator whose pins
 * select pages. Start wires every control to PageView.ScrollToPage and subscribes to the
 * PageView's events. Each index change then updates the arrows and the highlighted pin, and each
 * data refresh resets the pin count. Refresh, Clear and dataSource only forward to the PageView.
 */
using System;
using UniRx;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace UiKit.BadgesComponents
{
    /// <summary>
    /// Расширение <see cref="PageView"/>, с поддержкой пагинатора и кнопок "Пролистать влево", "Пролистать вправо"
    /// </summary>
    [RequireComponent(typeof(PageView))]
    public class PageViewExtended : UIBehaviour
    {
        [SerializeField] private Button buttonScrollForward;
        [SerializeField] private Button buttonScrollBackward;
        [SerializeField] private Paginator paginator;

        private PageView _pageView;

        public IPageViewDataSource dataSource
        {
            private get => pageView.dataSource;
            set => pageView.dataSource = value;
        }

        private PageView pageView
        {
            get
            {
                if (_pageView != null)
                {
                    return _pageView;
                }

                _pageView = GetComponent<PageView>();
                return _pageView;
            }
        }

        private void Awake()
        {
        }

        private void Start()
        {
            buttonScrollBackward.OnClickAsObservable().Subscribe(unit =>
            {
                // Steps past the first or last page are ignored by PageView's range check.
                pageView.ScrollToPage(pageView.CurrentPageIndex - 1);
            });
            buttonScrollForward.OnClickAsObservable().Subscribe(unit =>
            {
                pageView.ScrollToPage(pageView.CurrentPageIndex + 1);
            });
            
            pageView.OnPageIndexChanged += UpdateState;
            pageView.OnDataRefreshed += OnPageViewDataRefreshed;
            
            // Sets the arrows and the pin for the index the PageView already has at startup.
            UpdateState(pageView.CurrentPageIndex);
            paginator.OnSelected.Subscribe(i => { pageView.ScrollToPage(i); });
        }

        public void Refresh()
        {
            pageView.Refresh();
        }

        public void Clear()
        {
            pageView.Clear();
        }

        private void OnDestroy()
        {
            // Removes the handlers added in Start, so the PageView stops calling into this
            // component after it is destroyed.
            pageView.OnPageIndexChanged -= UpdateState;
            pageView.OnDataRefreshed -= OnPageViewDataRefreshed;
        }

        private void OnPageViewDataRefreshed()
        {
            // Paginator.SetPagesCount highlights pin 0 again, which matches PageView.Refresh
            // resetting to page 0.
            paginator.SetPagesCount(pageView.dataSource.PagesCount);
        }
        
        private void UpdateState(int pageIndex)
        {
            // The forward arrow shows only when a later page exists, the back arrow only when an
            // earlier one does, so neither shows at index -1.
            buttonScrollForward.gameObject.SetActive(pageIndex < dataSource.PagesCount-1);
            buttonScrollBackward.gameObject.SetActive(pageIndex > 0);
            paginator.SetCurrentPage(pageIndex);
        }
        
        
    }
}
