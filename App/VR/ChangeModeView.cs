/*
 * Switches the scene between VR and TV presentation. Each display-mode event activates the vr
 * objects only in VrMode and the tv objects only in TvMode, then reparents each configured
 * transform to the matching anchor. A second subscription keeps the RegularModule of the currently
 * playing tour, so entering VrMode can reset that module's right-axis rotation.
 */
using UniRx;
using UnityEngine;
using Zenject;

namespace App.VR
{
	public class ChangeModeView : MonoBehaviour
	{
		[SerializeField] GameObject[] vr;
		[SerializeField] GameObject[] tv;

		[SerializeField] ChangeParent[] changeParent;
		[Inject] UiKit.VR.IDisplayModeRepository changeModeInteractor;
		[Inject] Domain.UseCases.CoreCases.GetLaunchedTour getLaunchedTour;

		Core.TourModules.RegularModule.RegularModule regularModule;

		// MonoBehaviour

		private void Start()
		{
			changeModeInteractor.DisplayModeAsObservable().Subscribe(ChangeMode);
			getLaunchedTour.Observe().Subscribe(HandleTourStatus);
		}

		// Private

		private void ChangeMode(UiKit.VR.DisplayMode displayMode)
		{
			foreach (var obj in vr)
				obj.SetActive(displayMode == UiKit.VR.DisplayMode.VrMode);

			foreach (var obj in tv)
				obj.SetActive(displayMode == UiKit.VR.DisplayMode.TvMode);

			foreach (var icp in changeParent)
				icp.Execute(displayMode);

			// The reset is skipped when no tour is playing, because regularModule is then null.
			if (regularModule != null && displayMode == UiKit.VR.DisplayMode.VrMode)
				regularModule.ResetRightAxisLocalRotation();
		}

		void HandleTourStatus(Domain.Entities.TourLaunchStatus status)
		{
			if (status is Domain.Entities.TourLaunchStatus.Playing playingStatus)
				regularModule = playingStatus.TourObject.GetModule<Core.TourModules.RegularModule.RegularModule>();
			else
				regularModule = null;
		}

		// Input

		[System.Serializable]
		public class ChangeParent
		{
			[SerializeField] Transform obj;
			[SerializeField] Transform tvParent;
			[SerializeField] Transform vrParent;

			public void Execute(UiKit.VR.DisplayMode displayMode)
			{
				// Every mode other than TvMode selects the vr parent. Zeroing the local position
				// and rotation afterwards snaps the object onto its new parent.
				obj.SetParent(displayMode == UiKit.VR.DisplayMode.TvMode ? tvParent : vrParent);
				obj.localPosition = Vector3.zero;
				obj.localRotation = Quaternion.identity;
			}
		}
	}
}
