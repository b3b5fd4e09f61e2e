// Stand-in for UnityEngine.UI controls: they hold their values and raise their events when the values change,
// whether the host's commands or the code set them.
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class Selectable : UIBehaviour
    {
        [SerializeField] private bool m_Interactable = true;

        public bool interactable
        {
            get => m_Interactable;
            // Only stores the flag; Unity's setter also refreshes the visuals and deselects a
            // selected control that is turned off.
            set => m_Interactable = value;
        }

        /// <summary>Whether the pointer reaches it: enabled, active and interactable.</summary>
        protected bool IsInteractable() => isActiveAndEnabled && m_Interactable;

        /// <summary>Gives it the focus of the scene's event system, where the host's typing goes.</summary>
        public virtual void Select()
        {
            // Sets the selection directly; Unity's goes through SetSelectedGameObject, which sends
            // deselect and select events.
            if (EventSystem.current != null) EventSystem.current.currentSelectedGameObject = gameObject;
        }
    }

    public class Button : Selectable, IPointerClickHandler
    {
        public class ButtonClickedEvent : UnityEvent
        {
        }

        [SerializeField] private ButtonClickedEvent m_OnClick = new ButtonClickedEvent();

        public ButtonClickedEvent onClick
        {
            get => m_OnClick;
            set => m_OnClick = value;
        }

        public void OnPointerClick(PointerEventData eventData)
        {
            // Any pointer button clicks here, and no canvas group's interactable flag is checked;
            // Unity's reacts to the left button only and honours canvas groups.
            if (IsInteractable()) m_OnClick.Invoke();
        }
    }

    public class Toggle : Selectable, IPointerClickHandler
    {
        public class ToggleEvent : UnityEvent<bool>
        {
        }

        [SerializeField] private bool m_IsOn;

        public ToggleEvent onValueChanged = new ToggleEvent();

        public bool isOn
        {
            get => m_IsOn;
            set
            {
                if (m_IsOn == value) return;
                m_IsOn = value;
                onValueChanged.Invoke(value);
            }
        }

        public void OnPointerClick(PointerEventData eventData)
        {
            if (IsInteractable()) isOn = !isOn;
        }
    }

    public class Slider : Selectable
    {
        public class SliderEvent : UnityEvent<float>
        {
        }

        [SerializeField] private float m_MinValue;
        [SerializeField] private float m_MaxValue = 1f;
        [SerializeField] private float m_Value;
        [SerializeField] private SliderEvent m_OnValueChanged = new SliderEvent();

        public SliderEvent onValueChanged
        {
            get => m_OnValueChanged;
            set => m_OnValueChanged = value;
        }

        public float minValue
        {
            get => m_MinValue;
            set
            {
                m_MinValue = value;
                Set(m_Value);
            }
        }

        public float maxValue
        {
            get => m_MaxValue;
            set
            {
                m_MaxValue = value;
                Set(m_Value);
            }
        }

        /// <summary>Kept within the range; a change raises onValueChanged.</summary>
        public float value
        {
            get => m_Value;
            set => Set(value);
        }

        private void Set(float input)
        {
            var clamped = Mathf.Clamp(input, m_MinValue, m_MaxValue);
            if (m_Value == clamped) return;
            m_Value = clamped;
            m_OnValueChanged.Invoke(clamped);
        }
    }
}
