/*
 * Lays out a flat array of badges on pages of six inside a PageView, reusing both views and pages
 * through pools. Refresh drives the flow: it either rebinds the existing views or, when the
 * creator or item count changed, returns old views to their creator, rebuilds the pages, pops new
 * views and binds them. Page creation runs back through PageView, which calls MakePage and Free on
 * this class because Awake registers it as the data source. A click on any view is re-emitted on
 * badgeClick with the data item bound to that view.
 */
using System;
using System.Collections.Generic;
using UniRx;
using UnityEngine;
using UnityEngine.EventSystems;
using static UnityEngine.Mathf;

namespace UiKit.BadgesComponents
{
    public class BadgesController : UIBehaviour, IPageViewDataSource
    {
        [SerializeField] [Tooltip("Ссылка на управляемый PageView")]
        private PageViewExtended pageView;

        [SerializeField] private Transform poolStash;
        [SerializeField] private RectTransform pagePrefab;
        protected CompositeDisposable badgesSubs = new CompositeDisposable();
        public ReactiveCommand<object> badgeClick = new ReactiveCommand<object>();
        private Action<BadgeView> unbindFunc;
        private BadgesCreator badgesCreator;
        public List<RectTransform> pages;
        private readonly List<BadgeView> badges = new List<BadgeView>();
        private SimplePool<RectTransform> pool;

        /// <summary>
        /// Обновляет данные контроллера. Контроллер ответственность за переиспользование уже созданных элементов
        /// и контроль за созданием новых, при необходимости
        /// </summary>
        /// <param name="creator">Используется для контроля за созданием новых элементов при обновлении данных</param>
        /// <param name="data">Перечень данных для отображения контроллером</param>
        /// <param name="bind">Функция для привязки данных к элементу</param>
        /// <param name="unbind">Функция для отвязки данных от элемента, и для освобождения ресурсов</param>
        public void Refresh<T>(BadgesCreator creator, T[] data, Action<T, BadgeView> bind, Action<BadgeView> unbind)
        {
            // Fast path: the same creator and the same count mean the existing views can simply
            // take the new data, for example six items refreshed with six new items.
            if (badgesCreator == creator && data.Length == badges.Count)
            {
                BindBadges(data, bind);
                return;
            }

            UnbindBadges();
            badgesCreator = creator;
            unbindFunc = unbind;
            // Pages must exist before CreateBadges runs, because each badge is parented to pages[i
            // / 6].
            RefreshPages(data.Length);
            CreateBadges(badgesCreator, data.Length);
            BindBadges(data, bind);
        }

        public int PagesCount { get; private set; }

        public RectTransform MakePage(int index)
        {
            // PageView.Refresh calls this once per page index, and adding to pages is what refills
            // the list that RefreshPages cleared.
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
            // Six badges per page: index 13 gives 13 / 6 = 2, the third page.
            return pages[index / 6].transform;
        }

        private void CreateBadges(BadgesCreator badgesCreator, int length)
        {
            for (var i = 0; i < length; i++)
            {
                var badge = badgesCreator.Pop();
                badges.Add(badge);
                badge.transform.SetParent(GetParentForItem(i), false);
                badge.transform.localScale = Vector3.one;
            }
        }

        private void BindBadges<T>(T[] data, Action<T, BadgeView> bind)
        {
            // Old click subscriptions are dropped first so that a reused view no longer reports
            // its previous data item.
            badgesSubs.Clear();
            if (badges.Count != data.Length)
            {
                return;
            }

            for (var i = 0; i < data.Length; i++)
            {
                var view = badges[i];
                SubscribeBadgesIntents(view, data[i]);
                bind(data[i], view);
            }
        }

        private void UnbindBadges()
        {
            // Before the first full refresh there is nothing to return to a creator.
            if (unbindFunc == null || badgesCreator == null)
            {
                return;
            }

            for (var i = badges.Count - 1; i >= 0; i--)
            {
                unbindFunc(badges[i]);
                badgesCreator.Push(badges[i]);
            }

            badges.Clear();
        }

        private void RefreshPages(int length)
        {
            pages.Clear();
            pageView.Clear();
            // 13 items give CeilToInt(2.1667) = 3 pages; zero items give 0 and skip
            // pageView.Refresh.
            PagesCount = CeilToInt(length / 6f);
            if (PagesCount < 1)
            {
                return;
            }

            pages.Capacity = PagesCount;
            pageView.Refresh();
        }

        protected virtual void SubscribeBadgesIntents<T>(BadgeView view, T data)
        {
            view.ClickAsObservable()
                .Subscribe(key => { badgeClick.Execute(data); })
                .AddTo(badgesSubs);
        }
    }
}
