using UnityEngine;

namespace UiKit.Utils
{
	/// <summary>
	/// Applies a render queue once at start on an instanced material.
	/// </summary>
	[RequireComponent(typeof(Renderer))]
	public class SetRenderQueue : MonoBehaviour
	{
		[SerializeField]
		private int queue;
		// Start is called before the first frame update
		void Start()
		{
			// Renderer.material creates a per-object copy, so other renderers sharing the material
			// keep their queue.
			gameObject.GetComponent<Renderer>().material.renderQueue = queue;
		}
	}

}
