/*
 * Builds a vertical list of clickable floor labels from a key-to-title dictionary and reports the
 * key of a clicked label through DidSelect. SetFloors rebuilds the list from scratch on each call.
 * The selector hides its GameObject when there is nothing to choose between.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UniRx;
using UniRx.Triggers;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Object = UnityEngine.Object;

namespace UiKit.Minimap
{
    public class FloorSelector : UIBehaviour
    {
        public IObservable<int> DidSelect => didSelect;
        private readonly Subject<int> didSelect = new Subject<int>();
        
        [SerializeField]
        private VerticalLayoutGroup layout;
        
        [SerializeField]
        private ObservablePointerClickTrigger itemPrefab;

        private readonly List<ObservablePointerClickTrigger> items = new List<ObservablePointerClickTrigger>();
        
        /// <summary>
        /// With fewer floors than this, including an empty dictionary, the selector is hidden and
        /// no labels are built.
        /// </summary>
        private const int MinFloorCountForActive = 2;

        public void SetFloors(Dictionary<int, string> floors)
        {
            Clear();
            if (floors.Count < MinFloorCountForActive)
            {
                gameObject.SetActive(false);
                return;
            }

            gameObject.SetActive(true);

            // Sorting by descending key puts the highest floor first; keys 0, 1, 2 yield labels 2,
            // 1, 0 in sibling order.
            foreach (var pair in floors.OrderByDescending(pair => pair.Key))
            {
                var item = Object.Instantiate(itemPrefab, layout.transform, false);
                item.GetComponentInChildren<TextMeshProUGUI>(true).text = pair.Value;
                items.Add(item);

                var key = pair.Key;
                // Tying the subscription to the item ends it when Clear destroys that item.
                item.OnPointerClickAsObservable().Subscribe(_ =>
                {
                    didSelect.OnNext(key);
                }).AddTo(item);
            }
        }

        public void Clear()
        {
            foreach (var item in items)
                Destroy(item.gameObject);
            
            items.Clear();
        }
    }
}
