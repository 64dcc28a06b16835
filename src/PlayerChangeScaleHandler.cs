/*
 * Scales the player vertically to the smallest active scale request while keeping the top of the
 * collider in place. Shrinking applies at once. Growing waits for FixedUpdate, extends downward,
 * lifts the body onto ground found below, and hands overlapping platforms to the platform manager.
 * At most one change applies between FixedUpdate calls.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class PlayerChangeScaleHandler : MonoBehaviour
{
	public Transform _target;

	public CapsuleCollider2D _playerCollider;

	public PlayerOneWayPlatformManager _platformManager;

	public ContactFilter2D _groundFilter;

	private List<float> _activeScaleChanges = new List<float>();

	private float _lastUsedScale = 1f;

	private RaycastHit2D[] _results = new RaycastHit2D[10];

	private float _offsetApplied;

	private bool _updatedThisFixedUpdate;

	public void AddChangeScale(float scale)
	{
		_activeScaleChanges.Add(scale);
		UpdateScale(false);
	}

	public void RemoveChangeScale(float scale)
	{
		// Removes one matching entry, so each Add needs its own Remove.
		_activeScaleChanges.Remove(scale);
		UpdateScale(false);
	}

	private void FixedUpdate()
	{
		UpdateScale(true);
		_updatedThisFixedUpdate = false;
	}

	private void UpdateScale(bool canGrow)
	{
		float targetScale = ((_activeScaleChanges.Count <= 0) ? 1f : _activeScaleChanges.Min());
		bool isGrowing = targetScale > _lastUsedScale;
		if (_updatedThisFixedUpdate || _lastUsedScale == targetScale || (isGrowing && !canGrow))
		{
			return;
		}
		float highestGroundY = float.MinValue;
		Collider2D groundCollider = null;
		if (isGrowing)
		{
			// Casts down by the extra height: a collider 2 units tall going from scale 0.5 to 1
			// gains 2 units.
			float distance = _playerCollider.bounds.size.y * (targetScale / _lastUsedScale - 1f);
			int hitCount = _playerCollider.Cast(Vector2.down, _groundFilter, _results, distance);
			for (int i = 0; i < hitCount; i++)
			{
				if (!_results[i].collider.isTrigger && _results[i].point.y <= _playerCollider.bounds.min.y && _results[i].point.y > highestGroundY)
				{
					highestGroundY = _results[i].point.y;
					groundCollider = _results[i].collider;
				}
			}
		}
		float previousTopY = _playerCollider.bounds.max.y;
		_target.localScale = new Vector3(1f, targetScale, 1f);
		float newTopY = _playerCollider.bounds.max.y;
		// Shifts the object back so the top of the collider stays where it was.
		_target.position += Vector3.up * (previousTopY - newTopY);
		_lastUsedScale = targetScale;
		if (groundCollider != null)
		{
			// Lifts the body so the bottom of the collider rests on the highest ground hit.
			float liftDistance = highestGroundY - _playerCollider.bounds.min.y;
			_playerCollider.attachedRigidbody.transform.position += Vector3.up * liftDistance;
		}
		if (isGrowing)
		{
			int layerMask = 4096;
			Collider2D[] overlappingPlatforms = Physics2D.OverlapCapsuleAll(_playerCollider.bounds.center, new Vector2(_playerCollider.size.x, _playerCollider.size.y * targetScale), _playerCollider.direction, 0f, layerMask);
			for (int j = 0; j < overlappingPlatforms.Length; j++)
			{
				// Every overlapping collider except that ground is passed to EnablePassthrough.
				if (overlappingPlatforms[j] != groundCollider)
				{
					_platformManager.EnablePassthrough(overlappingPlatforms[j]);
				}
			}
		}
		_updatedThisFixedUpdate = true;
	}
}
