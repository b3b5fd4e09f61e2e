/*
 * Decides which of two XR controllers is primary and publishes that role and the primary's press
 * edges as UniRx streams. Each frame both controllers poll their connection and the UI press
 * action to derive Press, PressDown and PressUp. Update then keeps or reassigns the primary, and
 * the other connected hand takes over by pressing. Status and up/down values are emitted only when
 * they differ from the last emitted ones. Execution order -100 runs this ahead of default scripts.
 */
using System;
using System.Collections.Generic;
using UniRx;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.XR;

namespace App.VR
{
	[DefaultExecutionOrder(-100)]
	public class PrimaryInput : MonoBehaviour
	{
		public enum ControllerStatus
		{
			primary,
			notPrimary,
			connected,
			disconnected,
		}

		[Serializable]
		public class Controller
		{
			[SerializeField] private InputActionReference actionPressUI;
			[SerializeField] private InputActionReference actionMove;

			[SerializeField] XRNode xrNode;
			public XRNode XRNode => xrNode;

			[SerializeField] VelvovexRayInteractor rayInteractor;
			public VelvovexRayInteractor RayInteractor => rayInteractor;

			public bool IsConnected { get; private set; }

			public bool Press { get; private set; }

			public bool PressDown { get; private set; }

			public bool PressUp { get; private set; }

			/// <summary>
			/// Set by the Primary setter. It is cleared when that controller reports PressUp, or
			/// right after it is promoted because the previous primary disconnected.
			/// </summary>
			[HideInInspector] public bool RecentlyChangedToPrimary;

			InputDevice device;

			public void Update()
			{
				IsConnected = CheckConnected();

				// A disconnected device, a disabled action, or an action with no active control
				// reports no press and clears all three edge flags.
				if (!IsConnected || !actionPressUI.action.enabled || (actionPressUI.action.controls.Count <= 0 || actionPressUI.action.activeControl == null))
				{
					Press = false;
					PressUp = false;
					PressDown = false;
					return;
				}

				var actionControlType = actionPressUI.action.activeControl.valueType;

				bool isPressed = false;
				// Buttons read as bool, while analog controls count as pressed above half travel:
				// 0.6 presses and 0.5 does not. Other value types never press.
				if(actionControlType == typeof(bool))
					isPressed = actionPressUI.action.ReadValue<bool>();
				else if (actionControlType == typeof(float))
					isPressed = actionPressUI.action.ReadValue<float>() > 0.5f;

				// Edges are detected against last frame's Press, so PressDown and PressUp each
				// stay true for exactly one Update call.
				if (isPressed && !Press)
				{
					Press = true;
					PressDown = true;
					PressUp = false;
				}
				else if (!isPressed && Press)
				{
					Press = false;
					PressDown = false;
					PressUp = true;
				}
				else
				{
					Press = isPressed;
					PressDown = false;
					PressUp = false;
				}
			}

			bool CheckConnected()
			{
				// The cached device is reused while it is valid. Otherwise the first device found
				// at the node is cached and checked.
				if (device.isValid)
					return true;

				List<InputDevice> xrNodeInputDevices = new List<InputDevice>();
				InputDevices.GetDevicesAtXRNode(xrNode, xrNodeInputDevices);
				if (xrNodeInputDevices.Count > 0)
				{
					device = xrNodeInputDevices[0];
					return device.isValid;
				}

				return false;
			}

			public Vector2 GetMove()
			{
				return actionMove.action.ReadValue<Vector2>();
			}
		}

		[SerializeField] private Controller leftController;
		[SerializeField] private Controller rightController;

		public VelvovexRayInteractor RayInteractor
		{
			get
			{
				if (Primary == null)
					return null;

				return Primary.RayInteractor;
			}
		}

		private BehaviorSubject<bool> isUpSubject = new BehaviorSubject<bool>(false);
		private BehaviorSubject<bool> isDownSubject = new BehaviorSubject<bool>(false);

		private BehaviorSubject<ControllerStatus> leftStatusSubject = new BehaviorSubject<ControllerStatus>(ControllerStatus.disconnected);
		private BehaviorSubject<ControllerStatus> rightStatusSubject = new BehaviorSubject<ControllerStatus>(ControllerStatus.disconnected);

		public IObservable<bool> IsUpAsObservable()
		{
			return isUpSubject;
		}

		public IObservable<bool> IsDownAsObservable()
		{
			return isDownSubject;
		}

		public IObservable<ControllerStatus> LeftControllerStatusAsObservable()
		{
			return leftStatusSubject;
		}

		public IObservable<ControllerStatus> RightControllerStatusAsObservable()
		{
			return rightStatusSubject;
		}

		private Controller primary;
		private Controller Primary
		{
			get => primary;
			set
			{
				// Reassigning the same controller does not raise the recently-changed flag again.
				if (primary == value)
					return;

				primary = value;
				if (value != null)
					value.RecentlyChangedToPrimary = true;
			}
		}

		private Controller NotPrimary
		{
			get
			{
				// Right is checked first, so when there is no primary and both hands are
				// connected, the right hand is returned.
				if (Primary != rightController && rightController.IsConnected)
					return rightController;

				if (Primary != leftController && leftController.IsConnected)
					return leftController;

				return null;
			}
		}

		private bool ChangeRoleIfRequestedByNotPrimary()
		{
			var notPrimaryController = NotPrimary;
			if (notPrimaryController == null)
				return false;

			if (notPrimaryController.PressDown)
			{
				Primary = NotPrimary;
				return true;
			}

			if (notPrimaryController.PressUp)
				notPrimaryController.RecentlyChangedToPrimary = false;

			return false;
		}

		void Update()
		{
			var isDown = false;
			var isUp = false;

			rightController.Update();
			leftController.Update();

			// When there is no usable primary, the other connected hand is promoted with its flag
			// cleared, preferring the right hand. If neither hand is connected, Primary becomes
			// null. No press edge is reported that frame.
			if (Primary == null || !Primary.IsConnected)
			{
				Primary = NotPrimary;

				if (Primary != null)
					Primary.RecentlyChangedToPrimary = false;

				FireControllerStatus();
				FireUpDown(isDown, isUp);
				return;
			}

			// A press on the other hand takes over the primary role and suppresses press edges
			// this frame. The repeated call then checks the former primary, now NotPrimary; if it
			// also pressed down this frame, the role swaps back.
			if (ChangeRoleIfRequestedByNotPrimary())
			{
				ChangeRoleIfRequestedByNotPrimary();
			}
			else
			{
				isDown = Primary.PressDown;
				isUp = Primary.PressUp;

				if (isUp && Primary.RecentlyChangedToPrimary)
					Primary.RecentlyChangedToPrimary = false;
			}

			FireControllerStatus();
			FireUpDown(isDown, isUp);
		}

		ControllerStatus GetStatus(Controller controller)
		{
			if (!controller.IsConnected)
				return ControllerStatus.disconnected;

			if (controller == Primary)
				return ControllerStatus.primary;

			if (controller == NotPrimary)
				return ControllerStatus.notPrimary;

			return ControllerStatus.connected;
		}

		void FireUpDown(bool isDown, bool isUp)
		{
			// Values are compared with each subject's current value, so subscribers see only
			// changes. Because PressDown lasts one frame, a true isDown is followed by false on
			// the next frame.
			if (isDown != isDownSubject.Value)
				isDownSubject.OnNext(isDown);

			if (isUp != isUpSubject.Value)
				isUpSubject.OnNext(isUp);
		}

		void FireControllerStatus()
		{
			var leftStatus = GetStatus(leftController);
			var rightStatus = GetStatus(rightController);

			if (leftStatus != leftStatusSubject.Value)
				leftStatusSubject.OnNext(leftStatus);

			if (rightStatus != rightStatusSubject.Value)
				rightStatusSubject.OnNext(rightStatus);
		}
	}
}
