// Stand-in for the XR plug-in management package (UnityEngine.XR.Management): no loader is configured, so none ever starts.
using System.Collections;

namespace UnityEngine.XR.Management
{
    public class XRGeneralSettings : ScriptableObject
    {
        private static XRGeneralSettings instance;

        public static XRGeneralSettings Instance => instance ??= CreateInstance<XRGeneralSettings>();

        public XRManagerSettings Manager { get; } = CreateInstance<XRManagerSettings>();
    }

    /// <summary>Has an empty loader list: initializing finishes at once and leaves activeLoader null.</summary>
    public class XRManagerSettings : ScriptableObject
    {
        public XRLoader activeLoader { get; private set; }

        public IEnumerator InitializeLoader()
        {
            activeLoader = null;
            yield break;
        }

        public void StartSubsystems()
        {
        }

        public void StopSubsystems()
        {
        }

        public void DeinitializeLoader()
        {
            activeLoader = null;
        }
    }

    public class XRLoader : ScriptableObject
    {
    }
}
