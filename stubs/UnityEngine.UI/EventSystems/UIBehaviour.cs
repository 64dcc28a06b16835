// Stand-in for the UnityEngine.EventSystems module (UIBehaviour base); not the engine's code.
namespace UnityEngine.EventSystems
{
    /// <summary>
    /// Base of the UI components. The engine's messages reach these protected virtual methods
    /// (the core finds messages by reflection, private and protected alike), so subclasses that
    /// override them get one call per message.
    /// </summary>
    public abstract class UIBehaviour : MonoBehaviour
    {
        protected UIBehaviour() { }

        protected virtual void Awake() { }
        protected virtual void OnEnable() { }
        protected virtual void Start() { }
        protected virtual void OnDisable() { }
        protected virtual void OnDestroy() { }

        public virtual bool IsActive() { return isActiveAndEnabled; }
    }
}
