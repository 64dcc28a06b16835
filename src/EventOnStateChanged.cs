/*
 * Fires one UnityEvent when the component is enabled and another when it is disabled.
 */
using UnityEngine;

public class EventOnStateChanged : MonoBehaviour 
{
    public UnityEngine.Events.UnityEvent _onEnable;
    public UnityEngine.Events.UnityEvent _onDisable;

    void OnEnable()
    {
        _onEnable.Invoke();
    }
    
    void OnDisable()
    {
        _onDisable.Invoke();
    }
}
