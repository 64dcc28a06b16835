/*
 * When the body collider touches anything and the body is not moving purely downward, this
 * component hands the animator to its parent, continues the end animation from the current time,
 * and destroys itself.
 */
using UnityEngine;

public class EschatonMask : MonoBehaviour 
{

	public tk2dSpriteAnimator _animator;
	public PhysicsManager _physicsManager;
	public Rigidbody2D _rigidbody;

	public string _endAnimation;
	
	// Update is called once per frame
	void Update () 
	{
		if(_physicsManager._bodyCollider.IsTouchingLayers())
		{
			if(_rigidbody.velocity.y >= 0 || _rigidbody.velocity.x != 0)
			{
				_animator.PlayFrom(_endAnimation, _animator.ClipTimeSeconds);
				_animator.gameObject.transform.parent = transform.parent;
				Destroy(gameObject);
			}
		}
	}
}
