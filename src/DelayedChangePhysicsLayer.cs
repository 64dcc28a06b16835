/*
 * Moves the GameObject to another layer a delay after Start, and cancels the pending switch if the
 * object is destroyed first.
 */
using UnityEngine;

public class DelayedChangePhysicsLayer : MonoBehaviour
{
    public float _delay;
    public LayerType _newLayerType;
	
    void Start()
    {
        Invoke("ChangeLayer", _delay);
    }
	
    void OnDestroy()
    {
        CancelInvoke("ChangeLayer");
    }
	
    void ChangeLayer()
    {
        gameObject.layer = (int)_newLayerType;
    }
}
