// Stand-in for the UnityEngine.EventSystems module (EventSystem: selection and navigation events); not the engine's code.
using System.Collections.Generic;

namespace UnityEngine.EventSystems
{
    /// <summary>
    /// Keeps the selected object and sends select/deselect to it. Each frame (Update) it ticks the
    /// input modules on its object, activates the first one that wants to be active and lets it
    /// Process(). Nothing is raycast: there is no pointer hardware here.
    ///
    /// Input modules (StandaloneInputModule below, the Rewired module) send navigation through
    /// these public methods, which act on currentSelectedGameObject like the engine's module does:
    ///   bool SendMove(MoveDirection direction)   - IMoveHandler.OnMove; Selectable.OnMove selects
    ///                                              the neighbour found by its navigation.
    ///   bool SendSubmit()                        - ISubmitHandler.OnSubmit (Button clicks, Toggle flips).
    ///   bool SendCancel()                        - ICancelHandler.OnCancel.
    ///   bool SendUpdateSelected()                - IUpdateSelectedHandler.OnUpdateSelected; a focused
    ///                                              input field uses it (then skip navigation this frame).
    /// They do nothing and return false while this EventSystem is disabled/inactive, or (all but
    /// SendUpdateSelected) while sendNavigationEvents is false. SendMove/SendSubmit/SendCancel
    /// return whether the selection had such a handler; SendUpdateSelected the event's `used` flag.
    /// </summary>
    public class EventSystem : UIBehaviour
    {
        private static readonly List<EventSystem> s_Systems = new List<EventSystem>();

        [SerializeField] private GameObject m_FirstSelected;
        [SerializeField] private bool m_sendNavigationEvents = true;

        private GameObject m_CurrentSelected;
        private BaseInputModule m_CurrentInputModule;
        private readonly List<BaseInputModule> m_SystemInputModules = new List<BaseInputModule>();
        private bool m_SelectionGuard;
        private BaseEventData m_DummyData;

        protected EventSystem() { }

        /// <summary>The first enabled EventSystem.</summary>
        public static EventSystem current
        {
            get
            {
                s_Systems.RemoveAll(s => s == null);
                return s_Systems.Count > 0 ? s_Systems[0] : null;
            }
        }

        public bool sendNavigationEvents { get { return m_sendNavigationEvents; } set { m_sendNavigationEvents = value; } }
        public GameObject firstSelectedGameObject { get { return m_FirstSelected; } set { m_FirstSelected = value; } }
        public GameObject currentSelectedGameObject { get { return m_CurrentSelected; } }
        public bool alreadySelecting { get { return m_SelectionGuard; } }

        private BaseEventData baseEventDataCache
        {
            get
            {
                if (m_DummyData == null) m_DummyData = new BaseEventData(this);
                return m_DummyData;
            }
        }

        public void UpdateModules()
        {
            GetComponents(m_SystemInputModules);
            for (int i = m_SystemInputModules.Count - 1; i >= 0; i--)
            {
                if (m_SystemInputModules[i] == null || !m_SystemInputModules[i].IsActive())
                    m_SystemInputModules.RemoveAt(i);
            }
        }

        /// <summary>Deselects the old object (IDeselectHandler) and selects the new one (ISelectHandler).</summary>
        public void SetSelectedGameObject(GameObject selected, BaseEventData pointer)
        {
            if (m_SelectionGuard)
            {
                Debug.LogError("Attempting to select " + selected + " while already selecting an object.");
                return;
            }

            m_SelectionGuard = true;
            try
            {
                if (selected == m_CurrentSelected)
                    return;

                ExecuteEvents.Execute(m_CurrentSelected, pointer, ExecuteEvents.deselectHandler);
                m_CurrentSelected = selected;
                ExecuteEvents.Execute(m_CurrentSelected, pointer, ExecuteEvents.selectHandler);
            }
            finally
            {
                m_SelectionGuard = false;
            }
        }

        public void SetSelectedGameObject(GameObject selected)
        {
            SetSelectedGameObject(selected, baseEventDataCache);
        }

        private bool CanSendNavigation { get { return isActiveAndEnabled && m_sendNavigationEvents; } }

        public bool SendMove(MoveDirection direction)
        {
            if (!CanSendNavigation || direction == MoveDirection.None)
                return false;
            AxisEventData data = new AxisEventData(this);
            data.moveDir = direction;
            bool handled = ExecuteEvents.Execute(m_CurrentSelected, data, ExecuteEvents.moveHandler);
            return handled || data.used;
        }

        public bool SendSubmit()
        {
            if (!CanSendNavigation) return false;
            return ExecuteEvents.Execute(m_CurrentSelected, new BaseEventData(this), ExecuteEvents.submitHandler);
        }

        public bool SendCancel()
        {
            if (!CanSendNavigation) return false;
            return ExecuteEvents.Execute(m_CurrentSelected, new BaseEventData(this), ExecuteEvents.cancelHandler);
        }

        public bool SendUpdateSelected()
        {
            if (!isActiveAndEnabled || m_CurrentSelected == null) return false;
            BaseEventData data = new BaseEventData(this);
            ExecuteEvents.Execute(m_CurrentSelected, data, ExecuteEvents.updateSelectedHandler);
            return data.used;
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            if (!s_Systems.Contains(this))
                s_Systems.Add(this);
        }

        protected override void OnDisable()
        {
            if (m_CurrentInputModule != null)
            {
                m_CurrentInputModule.DeactivateModule();
                m_CurrentInputModule = null;
            }
            s_Systems.Remove(this);
            base.OnDisable();
        }

        protected override void OnDestroy()
        {
            s_Systems.Remove(this);
            base.OnDestroy();
        }

        private void ChangeEventModule(BaseInputModule module)
        {
            if (m_CurrentInputModule == module) return;
            if (m_CurrentInputModule != null) m_CurrentInputModule.DeactivateModule();
            if (module != null) module.ActivateModule();
            m_CurrentInputModule = module;
        }

        protected virtual void Update()
        {
            if (current != this) return;

            UpdateModules();
            foreach (BaseInputModule module in m_SystemInputModules)
                module.UpdateModule();
            if (m_CurrentInputModule != null && !m_SystemInputModules.Contains(m_CurrentInputModule))
                ChangeEventModule(null);

            bool changedModule = false;
            foreach (BaseInputModule module in m_SystemInputModules)
            {
                if (module.IsModuleSupported() && module.ShouldActivateModule())
                {
                    if (m_CurrentInputModule != module)
                    {
                        ChangeEventModule(module);
                        changedModule = true;
                    }
                    break;
                }
            }

            if (m_CurrentInputModule == null)
            {
                foreach (BaseInputModule module in m_SystemInputModules)
                {
                    if (module.IsModuleSupported())
                    {
                        ChangeEventModule(module);
                        changedModule = true;
                        break;
                    }
                }
            }

            if (!changedModule && m_CurrentInputModule != null)
                m_CurrentInputModule.Process();
        }
    }
}
