// Stand-in for UnityEngine.EventSystems: the pointer events the host delivers and the handler interfaces that receive them.
using System.Collections.Generic;

namespace UnityEngine.EventSystems
{
    public class BaseEventData
    {
        public BaseEventData(EventSystem eventSystem)
        {
        }
    }

    public class PointerEventData : BaseEventData
    {
        public PointerEventData(EventSystem eventSystem) : base(eventSystem)
        {
        }

        public Vector2 position { get; set; }
        public Vector2 scrollDelta { get; set; }
        public RaycastResult pointerPressRaycast { get; set; }
    }

    /// <summary>A UI object under the pointer; screen-space canvases report zero distance.</summary>
    public struct RaycastResult
    {
        public GameObject gameObject;
        public float distance;
        public Vector3 worldPosition;
        public Vector3 worldNormal;
    }

    /// <summary>The scene's event system, current once enabled; with no graphic raycaster in the stand-in, nothing is hit.</summary>
    public class EventSystem : UIBehaviour
    {
        public static EventSystem current { get; set; }

        /// <summary>The object with the focus, set by Selectable.Select.</summary>
        public GameObject currentSelectedGameObject { get; internal set; }

        protected override void OnEnable() => current = this;

        public void RaycastAll(PointerEventData eventData, List<RaycastResult> raycastResults) => raycastResults.Clear();
    }

    public interface IEventSystemHandler
    {
    }

    public interface IPointerEnterHandler : IEventSystemHandler
    {
        void OnPointerEnter(PointerEventData eventData);
    }

    public interface IPointerExitHandler : IEventSystemHandler
    {
        void OnPointerExit(PointerEventData eventData);
    }

    public interface IPointerDownHandler : IEventSystemHandler
    {
        void OnPointerDown(PointerEventData eventData);
    }

    public interface IPointerUpHandler : IEventSystemHandler
    {
        void OnPointerUp(PointerEventData eventData);
    }

    public interface IPointerClickHandler : IEventSystemHandler
    {
        void OnPointerClick(PointerEventData eventData);
    }

    public interface IScrollHandler : IEventSystemHandler
    {
        void OnScroll(PointerEventData eventData);
    }
}
