/*
 * Invokes a two-string UnityEvent with inspector-set arguments on enable, and another one on
 * disable.
 */
using UnityEngine;
using UnityEngine.Events;

public class EventWithArgumentsOnStateChanged : MonoBehaviour
{
    /// <summary>
    /// A concrete subclass lets the generic UnityEvent be serialized and edited in the inspector.
    /// </summary>
    [System.Serializable]
    public class ParameteredEvent : UnityEvent<string, string>
    {
        
    }

    [System.Serializable]
    public class TwoParametersEvent
    {
        public ParameteredEvent _event;
        public string s1;
        public string s2;
    }

    public TwoParametersEvent _onEnable;
    public TwoParametersEvent _onDisable;

    void OnEnable()
    {
        _onEnable._event.Invoke(_onEnable.s1, _onEnable.s2);
    }

    void OnDisable()
    {
        _onDisable._event.Invoke(_onDisable.s1, _onDisable.s2);
    }
}
