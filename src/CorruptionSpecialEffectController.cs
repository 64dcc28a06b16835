/*
 * Finds the camera's parent animator in Start. PlaySpecialCorruption then switches it between
 * SpecialCorruptionActive and Deactivate, so Start must have run first.
 */
using UnityEngine;

public class CorruptionSpecialEffectController : MonoBehaviour
{
	private Animator _animator;
	
	// Use this for initialization
	void Start () 
	{
		if(_animator == null)
			_animator = GameUtil.ExplorationCamera.transform.GetComponentInParent<Animator>();  
	}

	public void PlaySpecialCorruption(bool activate)
	{
		if(activate)
			_animator.Play("SpecialCorruptionActive");
		else
			_animator.Play("Deactivate");
	}

}
