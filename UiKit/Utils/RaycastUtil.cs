/*
 * Static helpers for pointer raycasts against EventSystem UI and against physics colliders, each
 * returning only the nearest hit, plus a layer-mask test. The UI checks build on RaycastUI and
 * accept only a nearest hit at zero distance.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

namespace UiKit.Utils
{
	public static class RaycastUtil
	{
		/// <summary>
		///     Return true when the mouse is over the UI
		/// </summary>
		public static bool IsOverUI(Vector2 mousePosition)
		{
			RaycastResult? result = RaycastUI(mousePosition);
			// Results are sorted by ascending distance, so this is true whenever any UI hit lies
			// below float.Epsilon. A nearest hit at a positive distance gives false.
			if (result.HasValue && result.Value.distance < float.Epsilon)
			{
				return true;
			}

			return false;
		}

		/// <summary>
		///     Return the raycast result when the mouse is over the screenspace UI
		/// </summary>
		public static RaycastResult? RaycastScreenspaceUI(Vector2 mousePosition)
		{
			RaycastResult? result = RaycastUI(mousePosition);
			if (result.HasValue && result.Value.distance < float.Epsilon)
			{
				return result;
			}

			return null;
		}

		public static RaycastResult? RaycastUI(Vector2 mousePosition)
		{
			var rc = new PointerEventData(EventSystem.current) { position = mousePosition };
			var raycastResults = new List<RaycastResult>();
			EventSystem.current.RaycastAll(rc, raycastResults);

			if (raycastResults == null || raycastResults.Count == 0)
			{
				return null;
			}

			// Re-sorting by distance alone puts the closest hit first, whatever order RaycastAll
			// produced.
			raycastResults.Sort(new RaycastUICompare());
			return raycastResults[0];
		}

		public static RaycastHit? RaycastWorld(Camera camera, Vector2 mousePosition)
		{
			if (camera == null)
			{
				return null;
			}

			Ray ray = camera.ScreenPointToRay(mousePosition);

			// Only colliders within 2500 units along the ray are reported, in no guaranteed order,
			// hence the sort below.
			RaycastHit[] results = Physics.RaycastAll(ray, 2500f);

			if (results == null || results.Length == 0)
			{
				return null;
			}

			Array.Sort(results, new RaycastHitCompare());
			return results[0];
		}

		//Uses bit shifting to check if the layer is applied
		public static bool ContainsLayerMask(LayerMask layerMask, int layer) =>
			layerMask == (layerMask | (1 << layer));

		private class RaycastUICompare : IComparer<RaycastResult>
		{
			public int Compare(RaycastResult x, RaycastResult y)
			{
				// Ties compare equal, and the sort is not stable, so equally distant hits may come
				// back in any order.
				return x.distance.CompareTo(y.distance);
			}
		}

		private class RaycastHitCompare : IComparer<RaycastHit>
		{
			public int Compare(RaycastHit x, RaycastHit y)
			{
				return x.distance.CompareTo(y.distance);
			}
		}
	}
}
