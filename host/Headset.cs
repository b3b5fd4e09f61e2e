/*
 * Maps the host's VR commands onto the engine's headset and the scene's input actions, and reports
 * what the headset sees. Run handles headset and look by itself. Every other command first needs a
 * left or right hand and a PrimaryInput in the scene, and a missing or malformed argument throws,
 * which Program prints as an error. State yields nothing while the headset is off, so Program's
 * change list shows VR lines only while it is on.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using App.VR;
using UnityEngine;
using UnityEngine.XR;

namespace Host
{
    /// <summary>
    /// The headset and its two hands: the host's commands switch it, turn the head, aim a hand and
    /// work its trigger, stick and minimap button, through the input actions the scene gave the VR
    /// input; it prints the VR state that changes.
    /// </summary>
    internal static class Headset
    {
        /// <summary>
        /// Program routes a command here only when its name is in this list, so a new VR command
        /// needs its name added here as well as a case in Run.
        /// </summary>
        public static readonly string[] Commands = {"headset", "look", "aim", "trigger", "stick", "minimap"};

        public static void Run(string command, string[] a)
        {
            if (command == "headset")
            {
                UnityEngine.XR.Headset.Switch(a[0] == "on");
                return;
            }
            if (command == "look")
            {
                // look 90 30 turns the head to face +x, tilted 30 degrees up: Direction builds
                // Euler(-30, 90, 0), since a positive x angle tilts down.
                UnityEngine.XR.Headset.Turn(XRNode.Head, Direction(a[0], a[1]));
                return;
            }
            // The side is checked before any other argument, so a wrong side fails with this
            // message and not with an index error.
            var left = a[0] == "left" ? true : a[0] == "right" ? false : throw new ArgumentException("say left or right");
            var primary = UnityEngine.Object.FindObjectOfType<PrimaryInput>() ?? throw new ArgumentException("no VR input");
            var hand = TourInput.Field(primary, left ? "leftController" : "rightController");
            switch (command)
            {
                case "aim":
                    UnityEngine.XR.Headset.Turn(left ? XRNode.LeftHand : XRNode.RightHand, Direction(a[1], a[2]));
                    break;
                case "trigger":
                    // The trigger is held for the given seconds, or for 0.1 when none are given.
                    TourInput.Hold(TourInput.Action(hand, "actionPressUI"), true, a.Length > 1 ? float.Parse(a[1]) : 0.1f);
                    break;
                case "stick":
                    TourInput.Hold(TourInput.Action(hand, "actionMove"), new Vector2(float.Parse(a[1]), float.Parse(a[2])), a.Length > 3 ? float.Parse(a[3]) : 0.1f);
                    break;
                case "minimap":
                    // The minimap buttons are actions of the scene's App.VR.TourInput component,
                    // not of the hand's controller. The word down presses; any other word
                    // releases.
                    var input = UnityEngine.Object.FindObjectOfType<App.VR.TourInput>();
                    TourInput.Action(input, left ? "actionLeftMinimapTour" : "actionRightMinimapTour").Set(a[1] == "down");
                    break;
            }
        }

        /// <summary>Heading 0 along +z, clockwise; pitch up positive.</summary>
        private static Quaternion Direction(string heading, string pitch) => Quaternion.Euler(-float.Parse(pitch), float.Parse(heading), 0f);

        public static IEnumerable<string> State()
        {
            if (!UnityEngine.XR.Headset.isOn) yield break;
            yield return "headset: on";
            var marker = UnityEngine.Object.FindObjectOfType<UiKit.Utils.CameraMarker>();
            if (marker != null && marker.VRCamera.gameObject.activeInHierarchy)
                yield return "vr " + Program.Camera(marker.VRCamera.transform);
            var primary = UnityEngine.Object.FindObjectOfType<PrimaryInput>();
            if (primary?.RayInteractor != null)
            {
                yield return "vr primary hand: " + primary.RayInteractor.name.Replace("Hand", "");
                if (primary.RayInteractor.TryGetCurrentRaycast(out var hit, out _, out _, out _, out _))
                    yield return $"vr ray hits {hit.Value.collider.name} at ({hit.Value.point.x:0.0}, {hit.Value.point.y:0.0}, {hit.Value.point.z:0.0})";
            }
            var reticles = UnityEngine.Object.FindObjectOfType<ReticleVRView>();
            foreach (var side in reticles == null ? new string[0] : new[] {"left", "right"})
            {
                var reticle = (Transform) TourInput.Field(TourInput.Field(reticles, side), "reticle");
                if (reticle.gameObject.activeInHierarchy)
                    yield return $"vr reticle ({side}): {((Material) TourInput.Field(TourInput.Field(reticles, side), "reticleMaterial")).GetTexture(Shader.PropertyToID("_MainTex"))?.name}";
            }
            // Any Attacher with an XR controller among its parents is reported as the minimap held
            // in that controller, one line for each such Attacher.
            foreach (var attacher in UnityEngine.Object.FindObjectsOfType<UiKit.Utils.Attacher>().Where(a => a.GetComponentInParent<VelvovexXRController>() != null))
                yield return "vr minimap in " + attacher.GetComponentInParent<VelvovexXRController>().name;
        }
    }
}
