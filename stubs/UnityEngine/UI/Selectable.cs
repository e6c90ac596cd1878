// Stands in for UnityEngine.UI.Selectable and Button (uGUI): pressed and interactable state, the selection on pointer down, and onClick on a click.
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class Selectable : UIBehaviour, IPointerDownHandler, IPointerUpHandler
    {
        [SerializeField] private bool m_Interactable = true;
        private bool m_PointerDown;

        public bool interactable { get { return m_Interactable; } set { m_Interactable = value; } }

        protected bool IsPressed()
        {
            return isActiveAndEnabled && m_Interactable && m_PointerDown;
        }

        public virtual void OnPointerDown(PointerEventData eventData)
        {
            if (m_Interactable && EventSystem.current != null)
            {
                EventSystem.current.currentSelectedGameObject = gameObject;
            }
            m_PointerDown = true;
        }

        public virtual void OnPointerUp(PointerEventData eventData)
        {
            m_PointerDown = false;
        }
    }

    public class Button : Selectable, IPointerClickHandler
    {
        [Serializable]
        public class ButtonClickedEvent : UnityEvent { }

        [SerializeField] private ButtonClickedEvent m_OnClick = new ButtonClickedEvent();

        public ButtonClickedEvent onClick { get { return m_OnClick; } set { m_OnClick = value; } }

        // A click reaches the listeners only while the button is active and interactable.
        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (isActiveAndEnabled && interactable)
            {
                m_OnClick.Invoke();
            }
        }
    }
}
