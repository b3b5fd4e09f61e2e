// Stand-in for the engine's scene model: MonoBehaviour, a script whose callbacks the frame loop finds by name.
using System.Collections;

namespace UnityEngine
{
    /// <summary>
    /// Awake, OnEnable, Start, Update, LateUpdate, OnDisable, OnDestroy, OnApplicationQuit and
    /// OnRectTransformDimensionsChange are parameterless methods of any visibility, looked up by name.
    /// </summary>
    public class MonoBehaviour : Behaviour
    {
        internal bool awoken;
        internal bool enableCalled;
        internal bool started;

        /// <summary>Runs the routine up to its first yield now, the rest on later frames; null if the object is inactive.</summary>
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (routine == null)
            {
                Debug.LogError("StartCoroutine: the routine is null");
                return null;
            }
            if (owner == null || destroyed || !owner.IsLive)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + name + "' is inactive!");
                return null;
            }
            var coroutine = new Coroutine(this, routine);
            SceneLoop.coroutines.Add(coroutine);
            coroutine.Step();
            return coroutine;
        }

        public void StopAllCoroutines() => SceneLoop.StopCoroutines(this);

        /// <summary>Calls the named method after the delay in seconds of game time, unless cancelled or destroyed first.</summary>
        public void Invoke(string methodName, float time) =>
            SceneLoop.invokes.Add(new SceneLoop.PendingInvoke(this, methodName, Time.time + time, Time.frameCount));
    }
}
