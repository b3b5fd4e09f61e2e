/*
 * Lays out badges of mixed kinds on pages of six inside a PageView, where each payload names the
 * creator that supplies and takes back its view. Refresh rebinds in place when the new payloads
 * have the same length and the same creator at each position. Otherwise it returns old views to
 * their creators, rebuilds the pages through PageView, pops a fresh view per payload and binds it.
 * The last bound payload array is kept in data, and UnbindBadges uses it to find each view's
 * creator. Clicks from every bound view are forwarded unchanged on ClickAsObservable.
 */
using System;
using System.Collections.Generic;
using Domain.Entities;
using UniRx;
using UnityEngine;
using UnityEngine.EventSystems;

// ReSharper disable once CheckNamespace
namespace UiKit.BadgesComponents
{
    
    public class GeneralBadgesController : UIBehaviour, IPageViewDataSource
    {

        [SerializeField] private PageViewExtended pageView;
        [SerializeField] private RectTransform pagePrefab;
        protected CompositeDisposable badgesSubs = new CompositeDisposable();
        private readonly Subject<BadgeViewTypeClick> badgeClick = new Subject<BadgeViewTypeClick>();

        private readonly List<BadgeView> badges = new List<BadgeView>();

        private IBindPayload[] data;

        public List<RectTransform> pages;
        private SimplePool<RectTransform> pool;


        public IObservable<BadgeViewTypeClick> ClickAsObservable()
        {
            return badgeClick;
        }

        /// <summary>
        /// Обновляет данные контроллера. Контроллер ответственность за переиспользование уже созданных элементов
        /// и контроль за созданием новых, при необходимости
        /// </summary>
        /// <param name="data">Перечень данных для отображения контроллером</param>
        public void Refresh(IBindPayload[] data)
        {
            // Example: tour, tour, estate replaced by tour, estate, tour fails at position 1 and
            // takes the full rebuild.
            if (this.data != null && data != null && this.data.Length == data.Length)
            {
                var isSameCreator = true;
                for (var i = 0; i < this.data.Length; i++)
                {
                    if (this.data[i].Creator != data[i].Creator)
                    {
                        isSameCreator = false;
                        break;
                    }
                }

                if (isSameCreator)
                {
                    BindBadges(data);
                    return;
                }
            }

            // This order matters: UnbindBadges still sees the previous payloads in data, because
            // only BindBadges overwrites that field.
            UnbindBadges();
            RefreshPages(data.Length);
            CreateBadges(data);
            BindBadges(data);
        }

        /// <summary>
        /// Updates only the status part of tour badges, without rebuilding anything. It acts only
        /// when the array length matches both the bound payloads and the views, and it skips null
        /// entries and views that are not tour badges.
        /// </summary>
        public void RefreshOnlyTourStatus(TourBadge?[] data)
        {
            if (this.data != null && data != null && this.data.Length == data.Length)
            {
                if(badges != null && badges.Count == data.Length)
                {
                    for (var i = 0; i < this.data.Length; i++)
                    {
                        if (!data[i].HasValue)
                            continue;
                        if (badges[i] is TourBadgeView tourBadgeView)
                            tourBadgeView.BindTourStatusBadge(data[i].Value);
                    }
                }
            }
        }

        public int PagesCount { get; private set; }

        public RectTransform MakePage(int index)
        {
            var page = Pool.Pop();
            page.name = $"Page {index}";
            pages.Add(page);
            return page;
        }

        public void Free(RectTransform page)
        {
            Pool.Push(page);
        }

        private SimplePool<RectTransform> Pool
        {
            get
            {
                if (pool == null)
                {
                    pool = new SimplePool<RectTransform>(pagePrefab);
                }

                return pool;
            }
        }

        private void Awake()
        {
            pageView.dataSource = this;
        }

        private Transform GetParentForItem(int index)
        {
            return pages[index / 6].transform;
        }

        private void CreateBadges(IBindPayload[] data)
        {
            for (var i = 0; i < data.Length; i++)
            {
                // Each view comes from its own payload's creator, so estate and tour badges can
                // sit on the same page.
                var badge = data[i].Creator.Pop();
                badges.Add(badge);
                badge.transform.SetParent(GetParentForItem(i), false);
                badge.transform.localScale = Vector3.one;
            }
        }


        private void BindBadges(IBindPayload[] data)
        {
            badgesSubs.Clear();
            // Stored here, after any unbinding, so that the next UnbindBadges returns each view to
            // the creator that made it.
            this.data = data;
            for (var i = 0; i < data.Length; i++)
            {
                var view = badges[i];
                var payload = data[i];
                view.Bind(payload);
                SubscribeBadgesIntents(view, payload);
            }
        }

        private void UnbindBadges()
        {
            if (data == null || data.Length == 0 || badges == null || badges.Count == 0)
            {
                return;
            }

            for (var i = badges.Count - 1; i >= 0; i--)
            {
                badges[i].Unbind();
                // Index i in data matches index i in badges, because CreateBadges filled both in
                // the same order.
                data[i].Creator.Push(badges[i]);
            }

            badges.Clear();
        }

        private void RefreshPages(int length)
        {
            pages.Clear();
            pageView.Clear();
            // The paging rule is the same as in BadgesController: 7 payloads give
            // CeilToInt(1.1667) = 2 pages.
            PagesCount = Mathf.CeilToInt(length / 6f);
            if (PagesCount < 1)
            {
                return;
            }

            pages.Capacity = PagesCount;
            pageView.Refresh();
        }

        private void SubscribeBadgesIntents(BadgeView view, IBindPayload payload)
        {
            view.ClickAsObservable()
                .Subscribe(typeClick => { badgeClick.OnNext(typeClick); })
                .AddTo(badgesSubs);
        }
    }
}
