/*
 * Forwards a reticle click to the serialized overlay element when that element implements
 * IOverlayElement; otherwise the click is ignored.
 */
using UiKit.Reticle;
using UnityEngine;

namespace UiKit.Overlay.Action
{
    public class Overlay3dClick : MonoBehaviour , IReticleChangeClick
    {
        [SerializeField] MonoBehaviour overlayElement;

        public void Click()
        {
            if (overlayElement is IOverlayElement overlayClickAction)
            {
                overlayClickAction.Click();
            }
        }
    }
}
