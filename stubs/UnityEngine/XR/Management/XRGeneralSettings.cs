// Stand-in for the XR plug-in management package (UnityEngine.XR.Management): its one loader starts while the headset stand-in is on.
using System.Collections;

namespace UnityEngine.XR.Management
{
    public class XRGeneralSettings : ScriptableObject
    {
        private static XRGeneralSettings instance;

        public static XRGeneralSettings Instance => instance ??= CreateInstance<XRGeneralSettings>();

        public XRManagerSettings Manager { get; } = CreateInstance<XRManagerSettings>();
    }

    /// <summary>Initializing finishes at once: the loader is active if the headset is on, else activeLoader stays null.</summary>
    public class XRManagerSettings : ScriptableObject
    {
        public XRLoader activeLoader { get; private set; }

        public IEnumerator InitializeLoader()
        {
            activeLoader = XRSettings.isDeviceActive ? CreateInstance<XRLoader>() : null;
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
