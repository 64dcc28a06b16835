// Stand-in for the UnityEngine.EventSystems module (input modules); not the engine's code.
namespace UnityEngine.EventSystems
{
    /// <summary>
    /// A module on the EventSystem's object. The EventSystem's Update calls UpdateModule on all
    /// of them, activates one (ActivateModule) and calls its Process() each frame.
    /// Process() sends navigation through eventSystem.SendMove / SendSubmit / SendCancel.
    /// </summary>
    [RequireComponent(typeof(EventSystem))]
    public abstract class BaseInputModule : UIBehaviour
    {
        private EventSystem m_EventSystem;
        private BaseEventData m_BaseEventData;

        protected EventSystem eventSystem
        {
            get
            {
                if (m_EventSystem == null) m_EventSystem = GetComponent<EventSystem>();
                return m_EventSystem;
            }
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            if (eventSystem != null) eventSystem.UpdateModules();
        }

        protected override void OnDisable()
        {
            if (eventSystem != null) eventSystem.UpdateModules();
            base.OnDisable();
        }

        public abstract void Process();

        public virtual void UpdateModule() { }
        public virtual bool IsModuleSupported() { return true; }
        public virtual bool ShouldActivateModule() { return enabled && gameObject.activeInHierarchy; }
        public virtual void DeactivateModule() { }

        /// <summary>Selects the current selection again, or the EventSystem's firstSelectedGameObject.</summary>
        public virtual void ActivateModule()
        {
            EventSystem es = eventSystem;
            if (es == null) return;
            GameObject toSelect = es.currentSelectedGameObject;
            if (toSelect == null) toSelect = es.firstSelectedGameObject;
            es.SetSelectedGameObject(toSelect, GetBaseEventData());
        }

        protected virtual BaseEventData GetBaseEventData()
        {
            if (m_BaseEventData == null) m_BaseEventData = new BaseEventData(eventSystem);
            m_BaseEventData.Reset();
            return m_BaseEventData;
        }

        /// <summary>The dominant axis decides; below the dead zone (by squared length) there is no move.</summary>
        public static MoveDirection DetermineMoveDirection(float x, float y, float deadZone)
        {
            if (new Vector2(x, y).sqrMagnitude < deadZone * deadZone)
                return MoveDirection.None;
            if (System.Math.Abs(x) > System.Math.Abs(y))
                return x > 0 ? MoveDirection.Right : MoveDirection.Left;
            return y > 0 ? MoveDirection.Up : MoveDirection.Down;
        }
    }

    /// <summary>No pointer is tracked here; kept as the base the pointer-driven modules derive from.</summary>
    public abstract class PointerInputModule : BaseInputModule
    {
    }

    /// <summary>
    /// Keyboard/pad navigation: each Process sends the update-selected event, then (when the
    /// EventSystem sends navigation events) a move on a fresh press and repeats while held
    /// (first repeat after repeatDelay, then inputActionsPerSecond), a submit and a cancel.
    /// The input is read through the protected virtual hooks ReadMoveInput / ReadSubmitDown /
    /// ReadCancelDown; here they read nothing until a subclass supplies the device.
    /// </summary>
    public class StandaloneInputModule : PointerInputModule
    {
        [SerializeField] private float m_InputActionsPerSecond = 10f;
        [SerializeField] private float m_RepeatDelay = 0.5f;

        private float m_NextAction;
        private MoveDirection m_LastMoveDir = MoveDirection.None;
        private int m_ConsecutiveMoveCount;

        /// <summary>Raw move axes (x = horizontal, y = vertical).</summary>
        protected virtual Vector2 ReadMoveInput() { return Vector2.zero; }
        /// <summary>True on the frame the submit button goes down.</summary>
        protected virtual bool ReadSubmitDown() { return false; }
        /// <summary>True on the frame the cancel button goes down.</summary>
        protected virtual bool ReadCancelDown() { return false; }

        public override void ActivateModule()
        {
            base.ActivateModule();
            m_LastMoveDir = MoveDirection.None;
            m_ConsecutiveMoveCount = 0;
        }

        public override void Process()
        {
            EventSystem es = eventSystem;
            if (es == null) return;

            bool usedEvent = es.SendUpdateSelected();
            if (!es.sendNavigationEvents) return;

            if (!usedEvent)
                SendMoveEventFromInput();
            if (!usedEvent)
            {
                if (ReadSubmitDown()) es.SendSubmit();
                if (ReadCancelDown()) es.SendCancel();
            }
        }

        private void SendMoveEventFromInput()
        {
            Vector2 move = ReadMoveInput();
            MoveDirection dir = DetermineMoveDirection(move.x, move.y, 0.6f);
            float now = Time.unscaledTime;

            if (dir == MoveDirection.None)
            {
                m_LastMoveDir = MoveDirection.None;
                m_ConsecutiveMoveCount = 0;
                return;
            }

            bool freshPress = dir != m_LastMoveDir;
            if (!freshPress && now <= m_NextAction)
                return;

            if (freshPress) m_ConsecutiveMoveCount = 0;
            eventSystem.SendMove(dir);
            m_NextAction = now + (m_ConsecutiveMoveCount == 0 ? m_RepeatDelay : 1f / m_InputActionsPerSecond);
            m_ConsecutiveMoveCount++;
            m_LastMoveDir = dir;
        }
    }
}
