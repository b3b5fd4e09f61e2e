/*
 * Draws one pin per page as children of its own transform, and highlights the current page's pin
 * by coloring the Image on that pin's first child. SetPagesCount adds pins when there are too few
 * children, activates or deactivates pins so the number shown matches, and highlights pin 0; a
 * count of 0 or 1 hides all pins instead. Pressing a pin emits its sibling index on OnSelected.
 */
using System;
using UniRx;
using UniRx.Triggers;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace UiKit.BadgesComponents
{
    /// <summary>
    /// Статическая часть пагинатора
    /// </summary>
    public class Paginator : MonoBehaviour
    {
        [SerializeField] private GameObject pinPrefab;

        [SerializeField] private Color HighlightedPinColor = Color.white;

        private readonly ISubject<int> onSelected = new Subject<int>();

        //общее кол-во активных пинов
        private int PagesCount;

        [SerializeField] private Color UsualPinColor = new Color(0.6484375f, 0.6484375f, 0.6484375f, 1);

        //ссылка на графический компонент выделенного
        private Image linkToImage;

        public IObservable<int> OnSelected => onSelected;

        /// <summary>
        /// Подсвечивает текущий пин, а остальным обнуляет подстветку
        /// </summary>
        /// <param name="index">Индекс текущей страницы</param>
        public void SetCurrentPage(int index)
        {
            // With one page or none the pins are hidden, so there is nothing to highlight.
            if (PagesCount <= 1)
            {
                return;
            }

            // Only one pin stays highlighted, because the previously highlighted image is restored
            // before the new one is colored.
            if (linkToImage != null)
            {
                linkToImage.color = UsualPinColor;
            }

            var child = transform.GetChild(index).GetChild(0);
            linkToImage = child.GetComponent<Image>();
            linkToImage.color = HighlightedPinColor;
        }

        /// <summary>
        /// Устанавливает кол-во пинов
        /// </summary>
        /// <param name="count">Кол-во пинов</param>
        public void SetPagesCount(int count)
        {
            PagesCount = count < 0 ? 0 : count;

            if (PagesCount <= 1)
            {
                HideAllPins();
                return;
            }

            SetPins(count);
            SetCurrentPage(0);
        }

        /// <summary>
        /// Скрывает все пины
        /// </summary>
        private void HideAllPins()
        {
            foreach (Transform pin in transform)
            {
                pin.gameObject.gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// Подсчет общего и активного кол-ва дочерних элементов
        /// </summary>
        /// <param name="transform">Родительский элемент</param>
        /// <param name="active">Активные дочерние элементы</param>
        /// <param name="any">Общее кол-во дочерних элементов</param>
        private static void ActiveChildsCount(Transform transform, out int active, out int any)
        {
            active = 0;
            any = 0;
            // Counts activeSelf, the pin's own flag, regardless of whether this paginator is
            // active.
            foreach (Transform trans in transform)
            {
                any++;
                if (trans.gameObject.activeSelf)
                {
                    active++;
                }
            }
        }

        /// <summary>
        /// Устанавливает пины
        /// </summary>
        /// <param name="count">Кол-во пинов, необходимых отобразить</param>
        private void SetPins(int count)
        {
            ActiveChildsCount(transform, out var active, out var any);

            // New pins are added only when the total child count is too small; surplus pins are
            // kept and switched off rather than destroyed.
            var subPins = count - any;
            if (subPins > 0)
            {
                for (var i = 0; i < subPins; i++)
                {
                    var go = Instantiate(pinPrefab, transform);
                    go.name = $"PaginatorPin {i}";
                    go.GetComponent<ObservablePointerDownTrigger>().OnPointerDownAsObservable()
                        .Select((PointerEventData _) => { return go.transform.GetSiblingIndex(); })
                        .Subscribe(onSelected);
                }
            }

            // Assumes the active pins are the first children. Example: 5 pins with 3 active and a
            // count of 2 gives -1, so only child 2 is switched off; a count of 4 gives 1, so child
            // 3 is switched on.
            var subActive = count - active;
            if (subActive < 0)
            {
                for (var i = active + subActive; i < active; i++)
                {
                    transform.GetChild(i).gameObject.SetActive(false);
                }

                return;
            }

            for (var i = active; i < active + subActive; i++)
            {
                transform.GetChild(i).gameObject.SetActive(true);
            }
        }
    }
}
