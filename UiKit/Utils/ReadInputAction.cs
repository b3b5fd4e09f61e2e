/*
 * Polls an Input System action for its current value. It returns false or Vector2.zero without
 * reading when the reference or action is missing, the action is disabled, it has no controls, or
 * no control is active.
 */
using UnityEngine;
using UnityEngine.InputSystem;

namespace UiKit.Utils
{
	public static class ReadInputAction
	{
		public static bool ReadBoolValue(InputActionReference action)
		{
			if(action == null || action.action == null || !action.action.enabled || action.action.controls.Count <=0 || action.action.activeControl == null)
				return false;
			
			if(action.action.activeControl.valueType == typeof(bool))
				return action.action.ReadValue<bool>();
			// A float control counts as pressed above 0.5, so 0.8 gives true and 0.3 false. Value
			// types other than bool and float give false.
			if(action.action.activeControl.valueType == typeof(float))
				return action.action.ReadValue<float>() > 0.5f;
			return false;
		}
		
		public static Vector2 ReadVector2Value(InputActionReference action)
		{
			if(action == null || action.action == null|| !action.action.enabled || action.action.controls.Count <=0 || action.action.activeControl == null)
				return Vector2.zero;
			
			return action.action.ReadValue<Vector2>();
		}
	}
}
