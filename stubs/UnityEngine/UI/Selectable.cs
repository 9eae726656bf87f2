// Stand-in for UnityEngine.UI.Selectable, Button, Toggle, ToggleGroup and InputField: the
// interactive controls, driven by the EventSystem's pointer events.
using System;
using System.Linq;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    /// <summary>
    /// A control. It takes pointer down and up itself (Unity uses them for its colour states), so a
    /// press on it does not reach a parent's handlers.
    /// </summary>
    public class Selectable : UIBehaviour, IPointerDownHandler, IPointerUpHandler
    {
        [SerializeField] bool m_Interactable = true;

        public bool interactable { get => m_Interactable; set => m_Interactable = value; }

        /// <summary>Interactable, and so are its parents' CanvasGroups (up to one that ignores its parents).</summary>
        public virtual bool IsInteractable()
        {
            if (!m_Interactable) return false;
            for (Transform t = transform; t != null; t = t.parent)
            {
                CanvasGroup g = t.GetComponent<CanvasGroup>();
                if (g == null || !g.enabled) continue;
                if (!g.interactable) return false;
                if (g.ignoreParentGroups) break;
            }
            return true;
        }

        public virtual void OnPointerDown(PointerEventData eventData) { }
        public virtual void OnPointerUp(PointerEventData eventData) { }
    }

    public class Button : Selectable, IPointerClickHandler
    {
        [Serializable]
        public class ButtonClickedEvent : UnityEvent { }

        [SerializeField] ButtonClickedEvent m_OnClick = new ButtonClickedEvent();

        public ButtonClickedEvent onClick { get => m_OnClick; set => m_OnClick = value; }

        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (IsActive() && IsInteractable()) m_OnClick.Invoke();
        }
    }

    public class Toggle : Selectable, IPointerClickHandler
    {
        [Serializable]
        public class ToggleEvent : UnityEvent<bool> { }

        [SerializeField] bool m_IsOn;
        [SerializeField] ToggleGroup m_Group;
        public ToggleEvent onValueChanged = new ToggleEvent();

        public ToggleGroup group { get => m_Group; set => m_Group = value; }

        /// <summary>A new value is sent to onValueChanged; turning on turns the group's others off.</summary>
        public bool isOn
        {
            get => m_IsOn;
            set
            {
                if (m_IsOn == value) return;
                m_IsOn = value;
                bool inGroup = m_Group != null && m_Group.isActiveAndEnabled && IsActive();
                if (inGroup && (m_IsOn || !m_Group.AnyTogglesOn()))
                {
                    // The last toggle on in a group stays on.
                    m_IsOn = true;
                    foreach (Toggle other in m_Group.Toggles())
                        if (other != this) other.isOn = false;
                }
                onValueChanged.Invoke(m_IsOn);
            }
        }

        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (IsActive() && IsInteractable()) isOn = !isOn;
        }
    }

    /// <summary>The toggles whose group it is: at most one of them is on.</summary>
    public class ToggleGroup : UIBehaviour
    {

        internal Toggle[] Toggles() => FindObjectsOfType<Toggle>().Where(t => t.group == this).ToArray();

        public bool AnyTogglesOn() => Toggles().Any(t => t.isOn);
    }

    /// <summary>A text box; its text is shown by textComponent, and placeholder only while it is empty.</summary>
    public class InputField : Selectable
    {
        [Serializable]
        public class SubmitEvent : UnityEvent<string> { }

        [SerializeField] string m_Text = "";
        public Text textComponent;
        public Graphic placeholder;
        public SubmitEvent onEndEdit = new SubmitEvent();

        public string text
        {
            get => m_Text;
            set
            {
                value ??= "";
                if (m_Text == value) return;
                m_Text = value;
                if (textComponent != null) textComponent.text = value;
                if (placeholder != null) placeholder.enabled = value.Length == 0;
            }
        }
    }
}
