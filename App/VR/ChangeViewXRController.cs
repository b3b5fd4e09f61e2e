/*
 * Shows each hand's controller mesh only while PrimaryInput reports that hand as anything other
 * than disconnected.
 */
using UniRx;
using UnityEngine;
using Zenject;

namespace App.VR
{
	public class ChangeViewXRController : MonoBehaviour
	{
		[SerializeField] PrimaryInput primaryInput;

		[SerializeField] GameObject leftMesh;
		[SerializeField] GameObject rightMesh;

		void LeftControllerStatus(PrimaryInput.ControllerStatus status)
		{
			leftMesh.SetActive(status != PrimaryInput.ControllerStatus.disconnected);
		}

		void RightControllerStatus(PrimaryInput.ControllerStatus status)
		{
			rightMesh.SetActive(status != PrimaryInput.ControllerStatus.disconnected);
		}

		void Awake()
		{
			// Both meshes are hidden before subscribing. The BehaviorSubjects then immediately
			// replay their current status, which is disconnected until a device appears.
			var inactive = PrimaryInput.ControllerStatus.disconnected;
			LeftControllerStatus(inactive);
			RightControllerStatus(inactive);
			primaryInput.LeftControllerStatusAsObservable().Subscribe(LeftControllerStatus);
			primaryInput.RightControllerStatusAsObservable().Subscribe(RightControllerStatus);
		}
	}
}
