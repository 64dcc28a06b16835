/*
 * Destroys the assigned target each time this component becomes enabled, and skips an unset
 * target.
 */
using UnityEngine;

public class DestroyTargetOnEnable : MonoBehaviour
{
	public GameObject _target;
	
	private void OnEnable()
	{
		DestroyTarget();
	}
	
	private void OnDestroy()
	{
		CancelInvoke();
	}
	
    private void DestroyTarget()
    {
    	if (_target != null)
    		Destroy(_target);
    }
}
