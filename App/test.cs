/*
 * Editor context-menu actions that log connected XR input devices and XR settings, and drive the
 * XR loader lifecycle. StartXR initializes the loader, ContXR and PauseXR start or stop the
 * subsystems of the loader it made active, and StopXR deinitializes it, so the usual order is
 * StartXR, then ContXR or PauseXR, then StopXR.
 */
using System.Collections.Generic;
using Cysharp.Threading.Tasks;
using UnityEngine;
using UnityEngine.XR.Management;

public class test : MonoBehaviour
{
      [ContextMenu("HasHead")]
      public void HasHead()
      {
            var devices = new List<UnityEngine.XR.InputDevice>();
            UnityEngine.XR.InputDevices.GetDevices(devices);
            if (devices != null && devices.Count > 0)
            {
                  Debug.Log("devices: " + devices.Count);
                  // The first device is taken as the head; its validity, name, manufacturer and
                  // characteristics are logged so that assumption can be checked.
                  var headDevice = devices[0];
                  Debug.Log(string.Format("{0} -- {1} -- {2} -- {3}",
                        headDevice.isValid,
                        headDevice.name,
                        headDevice.manufacturer,
                        headDevice.characteristics));
            }
            else
            {
                  Debug.Log("NO devices");
            }

            Debug.Log("XRSettings.isDeviceActive: " + UnityEngine.XR.XRSettings.isDeviceActive);
            Debug.Log("XRSettings.enabled: " + UnityEngine.XR.XRSettings.enabled);
      }

      [ContextMenu("StartXR")]
      async public Cysharp.Threading.Tasks.UniTask StartXR()
      {
            // Exceptions are logged here because the context menu does not await the returned
            // UniTask.
            try
            {
                  await UnityEngine.XR.Management.XRGeneralSettings.Instance.Manager.InitializeLoader();
                 
                  // A failed InitializeLoader leaves activeLoader null instead of throwing, so the
                  // result is checked after the await.
                  if (XRGeneralSettings.Instance.Manager.activeLoader == null)
                  {
                        Debug.Log("Initializing XR Failed. Check Editor or Player log for details.");
                  }
            }
            catch (System.Exception e)
            {
                  Debug.Log(e);
            }
      }


      [ContextMenu("ContXR")]
      public void ContXR()
      {
            XRGeneralSettings.Instance.Manager.StartSubsystems();
      }

      [ContextMenu("PauseXR")]
      public void PauseXR()
      {
            XRGeneralSettings.Instance.Manager.StopSubsystems();
      }

      [ContextMenu("StopXR")]
      public void StopXR()
      {
            XRGeneralSettings.Instance.Manager.DeinitializeLoader();
      }
}
