/*
 * Stacks sortable items from the bottom up: the newest sits at zero and each older one is one slot
 * higher. Add and Remove both re-target every item.
 */
using System.Collections.Generic;
using UnityEngine;

namespace UiKit.Toast
{
	public class VerticalSorter : MonoBehaviour
	{
		private const int ItemsListCapacity = 32;

		private readonly List<SortableComponent> items = new List<SortableComponent>(ItemsListCapacity);

		[SerializeField]
		[Tooltip("Расстояние между элементами")]
		private float Spacing;

		[SerializeField]
		private float itemHeight;

		public void Add(SortableComponent view)
		{
			items.Add(view);
			view.SetAnchoredPosition(Vector2.zero);
			Refresh();
		}

		public void Remove(SortableComponent view)
		{
			items.Remove(view);
			Refresh();
		}

		public void Refresh()
		{
			for (int i = 0; i < items.Count; i++)
			{
				var id = items.Count - 1 - i;
				// The slot id counts from the end. With 3 items, height 40 and spacing 10, items
				// 0, 1 and 2 get y values of 100, 50 and 0.
				items[i].SetTargetAnchoredPosition(Vector2.up * id * (itemHeight + Spacing));
			}
		}
	}
}
