// Stands in for UnityEngine.UI.ScrollRect (uGUI): its content and vertical position; setting the position reports the change to onValueChanged.
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class ScrollRect : UIBehaviour
    {
        [Serializable]
        public class ScrollRectEvent : UnityEvent<Vector2> { }

        [SerializeField] private RectTransform m_Content;
        [SerializeField] private ScrollRectEvent m_OnValueChanged = new ScrollRectEvent();
        private float m_VerticalNormalizedPosition = 1f;

        public RectTransform content { get { return m_Content; } set { m_Content = value; } }

        public ScrollRectEvent onValueChanged { get { return m_OnValueChanged; } set { m_OnValueChanged = value; } }

        public float verticalNormalizedPosition
        {
            get { return m_VerticalNormalizedPosition; }
            set
            {
                if (value == m_VerticalNormalizedPosition)
                {
                    return;
                }
                // The value is only stored and reported at once; Unity moves the content instead
                // and raises onValueChanged from LateUpdate.
                m_VerticalNormalizedPosition = value;
                m_OnValueChanged.Invoke(new Vector2(0f, value));
            }
        }

        protected virtual void LateUpdate() { }
    }
}
