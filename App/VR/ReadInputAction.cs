/*
 * Reads Input System action references without failing on null. A missing, disabled or inactive
 * action yields false or Vector2.zero instead of a read. Booleans follow the same rule as
 * PrimaryInput's press check, where an analog value counts as pressed above 0.5.
 */
using UnityEngine;
using UnityEngine.InputSystem;

namespace App.VR
{
	public static class ReadInputAction
	{
		public static bool ReadBoolValue(InputActionReference action)
		{
			if (action == null || action.action == null || !action.action.enabled || (action.action.controls.Count <= 0 || action.action.activeControl == null))
				return false;

			var actionControlType = action.action.activeControl.valueType;
			if (actionControlType == typeof(bool))
				return action.action.ReadValue<bool>();
			else if (actionControlType == typeof(float))
				return action.action.ReadValue<float>() > 0.5f;
			
			return false;
		}

		public static Vector2 ReadVector2Value(InputActionReference action)
		{
			if (action == null || action.action == null || !action.action.enabled || (action.action.controls.Count <= 0 || action.action.activeControl == null))
				return Vector2.zero;

			return action.action.ReadValue<Vector2>();
		}
	}
}
