/*
 * Launches a tour through DefaultTourLauncher with a fixed field of view and both binocular and
 * dollhouse modes allowed, then returns the tour object raised by its OnTourChanged stream; Stop
 * passes straight through.
 */
using Core;
using Core.TourBuilder;
using Core.Utils.TourMetaDataDeserializing;
using Cysharp.Threading.Tasks;
using Domain.Contracts;

namespace SharedGateways
{
	public class TourLauncher : ITourLauncher
	{
		private readonly DefaultTourLauncher defaultTourLauncher;
		/// <summary>
		/// Set once in the constructor and sent with every launch, whatever the meta or resolution.
		/// </summary>
		private readonly float fov;

		public TourLauncher(DefaultTourLauncher defaultTourLauncher, float fov)
		{
			this.defaultTourLauncher = defaultTourLauncher;
			this.fov = fov;
		}

		public async UniTask<ITourObject> Launch(TourMetaData meta, int resolution, IStartPoint startPoint = null)
		{
			var payload = new TourLaunchPayload
			{
				Meta = meta,
				Fov = fov,
				Resolution = resolution,
				AllowBinocular = true,
				AllowDollhouse = true
			};
			// The change observation is set up before the launch, so a change raised during Launch
			// is not missed.
			var task = defaultTourLauncher.OnTourChanged.ToUniTask(true);
			await defaultTourLauncher.Launch(payload);
			// Resolves with the first value OnTourChanged emits, not with anything Launch itself
			// returns.
			return await task;
		}

		public UniTask Stop()
		{
			return defaultTourLauncher.Stop();
		}
	}
}
