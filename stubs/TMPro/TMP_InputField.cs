// Stand-in for the TextMesh Pro package (input field); not the package's code.
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace TMPro
{
    /// <summary>
    /// A text field. A click, a select or a submit focuses it (on the next LateUpdate, selecting
    /// it in the EventSystem); a submit while focused ends the edit (as Enter would), as do a
    /// deselect and a disable: onEndEdit (after onSubmit, for a submit) gets the text.
    /// There is no keyboard here: the text does not change. A focused field does not
    /// swallow navigation events (nothing could release it).
    /// </summary>
    public class TMP_InputField : Selectable, ISubmitHandler
    {
        [Serializable] public class SubmitEvent : UnityEvent<string> { }

        [SerializeField] protected TMP_Text m_TextComponent;
        [SerializeField] protected string m_Text = string.Empty;
        [SerializeField] private SubmitEvent m_OnEndEdit = new SubmitEvent();
        [SerializeField] private SubmitEvent m_OnSubmit = new SubmitEvent();

        private bool m_AllowInput;
        private bool m_ShouldActivateNextUpdate;

        protected TMP_InputField() { }

        public bool isFocused { get { return m_AllowInput; } }

        private void UpdateLabel()
        {
            if (m_TextComponent != null) m_TextComponent.text = m_Text;
        }

        /// <summary>Focuses the field on the next LateUpdate.</summary>
        public void ActivateInputField()
        {
            if (m_TextComponent == null || !IsActive() || !IsInteractable()) return;
            if (isFocused) return;
            m_ShouldActivateNextUpdate = true;
        }

        private void ActivateInputFieldInternal()
        {
            if (EventSystem.current == null) return;
            if (EventSystem.current.currentSelectedGameObject != gameObject)
                EventSystem.current.SetSelectedGameObject(gameObject);
            m_AllowInput = true;
        }

        public void DeactivateInputField()
        {
            m_ShouldActivateNextUpdate = false;
            if (!m_AllowInput) return;
            m_AllowInput = false;
            m_OnEndEdit.Invoke(m_Text);
        }

        private void LateUpdate()
        {
            if (m_ShouldActivateNextUpdate)
            {
                m_ShouldActivateNextUpdate = false;
                if (IsActive() && IsInteractable()) ActivateInputFieldInternal();
            }
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            UpdateLabel();
        }

        protected override void OnDisable()
        {
            DeactivateInputField();
            base.OnDisable();
        }

        public override void OnSelect(BaseEventData eventData)
        {
            base.OnSelect(eventData);
            ActivateInputField();
        }

        public override void OnDeselect(BaseEventData eventData)
        {
            DeactivateInputField();
            base.OnDeselect(eventData);
        }

        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (eventData.button != PointerEventData.InputButton.Left) return;
            ActivateInputField();
        }

        public virtual void OnSubmit(BaseEventData eventData)
        {
            if (!IsActive() || !IsInteractable()) return;
            if (isFocused)
            {
                m_OnSubmit.Invoke(m_Text);
                DeactivateInputField();
            }
            else
            {
                m_ShouldActivateNextUpdate = true;
            }
        }
    }
}
