/*
 * Drives tooltips and highlight colours for one overlay element from two pointer sources: the
 * mouse (TV) and a world pointer (VR). Enter and stay events dispatch show intents to the UI or
 * world tooltip presenter, and exit events dispatch hide intents. The element's optional
 * interfaces are looked up on each access, and the two activity flags decide when the shared TV
 * highlight may switch off.
 */
using UiKit.Highlighting;
using UiKit.Overlay.Action;
using UiKit.Overlay.OverlayTooltip.UI;
using UiKit.Overlay.OverlayTooltip.World;
using UiKit.WorldHighlighting;
using UiKit.Zenject;
using UnityEngine;
using Zenject;

namespace UiKit.Overlay.OverlayTooltip
{
    public class TooltipOverlayController : MonoBehaviour, IHighlightingObject, IWorldHighlightingObject, INeedInjectBeforeUse
    {
        [SerializeField]
        private MonoBehaviour overlayElement;

        [Inject]
        private OverlayTooltipUIPresenter tooltipUIPresenter;

        [Inject]
        private OverlayTooltipWorldPresenter tooltipWorldPresenter;

        /// <summary>
        /// Null when the element does not implement IOverlayElement, and then every tooltip
        /// dispatch below is skipped.
        /// </summary>
        private string tooltip => (overlayElement as IOverlayElement)?.Tooltip;

        private IChangeActiveMouse changeActiveMouse => overlayElement as IChangeActiveMouse;
        private IChangeActiveWorld changeActiveWorld => overlayElement as IChangeActiveWorld;

        /// <summary>
        /// Kept separately so that one pointer leaving does not clear a highlight the other pointer
        /// still holds.
        /// </summary>
        private bool tvActive;
        private bool vrActive;

        public void OnMouseEnter()
        {
            tvActive = true;

            if (!string.IsNullOrEmpty(tooltip))
                tooltipUIPresenter.Dispatch(new OverlayTooltipUIIntent.ShowUITooltip(tooltip));

            if (changeActiveMouse != null)
            {
                changeActiveMouse.SetActiveColorTV(true);
            }
        }

        public void OnMouseExit()
        {
            tvActive = false;
            if (!string.IsNullOrEmpty(tooltip))
                tooltipUIPresenter.Dispatch(new OverlayTooltipUIIntent.HideUITooltip(tooltip));

            // Mouse in, VR pointer in, mouse out: the TV colour stays on because vrActive is still
            // true.
            if (changeActiveMouse != null && !vrActive)
            {
                changeActiveMouse.SetActiveColorTV(false);
            }
        }

        public void OnMouseStay() { }

        public void OnPointerEnter(Vector3 position, Vector3 normal)
        {
            vrActive = true;

            if (!string.IsNullOrEmpty(tooltip))
                tooltipWorldPresenter.Dispatch(new OverlayTooltipWorldIntent.ShowWorldTooltip(tooltip, position, normal));

            // The VR pointer also lights the TV colour, which is why both exit paths check the
            // other flag.
            if (changeActiveMouse != null)
            {
                changeActiveMouse.SetActiveColorTV(true);
            }

            if (changeActiveWorld != null)
            {
                changeActiveWorld.SetActiveColorVR(true);
            }
        }

        public void OnPointerExit()
        {
            vrActive = false;
            if (!string.IsNullOrEmpty(tooltip))
                tooltipWorldPresenter.Dispatch(new OverlayTooltipWorldIntent.HideWorldTooltip(tooltip));

            if (changeActiveWorld != null)
            {
                changeActiveWorld.SetActiveColorVR(false);
            }

            // The TV colour switches off only when the mouse has also left; the VR colour above
            // switches off at once.
            if (!tvActive)
            {
                if (changeActiveMouse != null)
                {
                    changeActiveMouse.SetActiveColorTV(false);
                }
            }
        }

        /// <summary>
        /// Re-sends the show intent with the latest hit point and normal so the world tooltip
        /// follows the pointer.
        /// </summary>
        public void OnPointerStay(Vector3 position, Vector3 normal)
        {
            if (!string.IsNullOrEmpty(tooltip))
                tooltipWorldPresenter.Dispatch(new OverlayTooltipWorldIntent.ShowWorldTooltip(tooltip, position, normal));
        }
    }
}
