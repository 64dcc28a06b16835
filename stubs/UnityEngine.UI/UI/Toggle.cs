// Stand-in for the UnityEngine.UI module (Toggle); not the engine's code.
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    /// <summary>A left click or a submit flips isOn (when active and interactable); a change of isOn raises onValueChanged.</summary>
    public class Toggle : Selectable, ISubmitHandler
    {
        [Serializable]
        public class ToggleEvent : UnityEvent<bool> { }

        /// <summary>Shown (alpha 1) when on, hidden (alpha 0) when off.</summary>
        public Graphic graphic;
        public ToggleEvent onValueChanged = new ToggleEvent();

        [SerializeField] private bool m_IsOn;

        protected Toggle() { }

        public bool isOn
        {
            get { return m_IsOn; }
            set { Set(value, true); }
        }

        private void Set(bool value, bool sendCallback)
        {
            if (m_IsOn == value) return;
            m_IsOn = value;
            PlayEffect();
            if (sendCallback)
                onValueChanged.Invoke(m_IsOn);
        }

        private void PlayEffect()
        {
            if (graphic != null)
                graphic.CrossFadeAlpha(m_IsOn ? 1f : 0f, 0f, true);
        }

        protected override void Start()
        {
            base.Start();
            PlayEffect();
        }

        private void InternalToggle()
        {
            if (!IsActive() || !IsInteractable()) return;
            isOn = !isOn;
        }

        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (eventData.button != PointerEventData.InputButton.Left) return;
            InternalToggle();
        }

        public virtual void OnSubmit(BaseEventData eventData)
        {
            InternalToggle();
        }
    }
}
