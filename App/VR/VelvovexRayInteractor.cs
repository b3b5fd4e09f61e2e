using UnityEngine.XR.Interaction.Toolkit;

namespace App.VR
{
	/// <summary>
	/// The controller ray of the app's VR rig; PrimaryInput, LineController and ReticleVRView read
	/// its hits and set its mask.
	/// </summary>
	public class VelvovexRayInteractor : XRRayInteractor
	{
	}
}
