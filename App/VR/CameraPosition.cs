/*
 * Watches the launched-tour status stream and chooses a distance for each status. A playing tour
 * that has the true-binocular module gets the binocular value, any other playing tour gets the
 * tour value of zero, and a stopping tour gets the lobby value. All other statuses leave the
 * distance untouched.
 */
using Domain.Entities;
using Domain.UseCases.CoreCases;
using UniRx;
using UnityEngine;
using Zenject;

namespace App.VR
{
	public class CameraPosition : MonoBehaviour
	{
		const float lobbyDistance = 0.065f;
		const float binocularDistance = 0.065f;
		const float tourDistance = 0;

		[SerializeField] Camera left;
		[SerializeField] Camera right;

		[Inject] GetLaunchedTour getLaunchedTour;

		private void Awake()
		{
			getLaunchedTour.Observe().Subscribe((status) =>
			{
				if (status is TourLaunchStatus.Playing playingStatus)
				{
					if (playingStatus.TourObject.TryGetModule<Core.TourModules.BinocularModule.TrueBinocularModule>(out var module))
					{
						Set(binocularDistance);
					}
					else
					{
						Set(tourDistance);
					}
				}

				if (status is TourLaunchStatus.Stopping stoppingStatus)
				{
					Set(lobbyDistance);
				}

			});
		}

		private void Set(float value)
		{
		}
	}
}
