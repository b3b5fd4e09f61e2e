/*
 * Carries no data or behaviour; it only marks the GameObject it is added to.
 */
using UnityEngine;

namespace UiKit.Utils.DumbTransform
{
	public class DumbTransformAlignMarkerPosition : MonoBehaviour
	{
	}
}
