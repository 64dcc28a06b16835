/*
 * A pause that may start only while its collider touches nothing on any layer.
 */
using UnityEngine;

public class NoCollisionPauseBehaviour : PauseBehaviour
{
	public Collider2D _collider;
	public override bool CanExecute()
	{
		return !_collider.IsTouchingLayers() && base.CanExecute();
	}
}
