/*
 * Each LateUpdate, compares the exploration camera's x or y position with this object's. It sets
 * the alpha of every sprite in _spritesToFade from their difference divided by _fullFadeOffset.
 * ChangeOpacity is virtual and stores its result in opacity, so subclasses can reuse the same
 * positions and value.
 */
using UnityEngine;

public class Tk2dFadeSpriteBasedOnCharacterPosition : MonoBehaviour
{
	private void Awake()
	{
		// A zero offset would be a divisor in ChangeOpacity, so the component switches itself off.
		// Awake still caches the camera transform.
		if (this._fullFadeOffset == 0f)
		{
			base.enabled = false;
		}
		this._cameraTransform = GameUtil.ExplorationCamera.transform;
	}

	private void LateUpdate()
	{
		if (this._fadeBasedOnX)
		{
			this._currentTargetPosition = this._cameraTransform.position.x;
			this._currentPosition = base.transform.position.x;
		}
		else
		{
			this._currentTargetPosition = this._cameraTransform.position.y;
			this._currentPosition = base.transform.position.y;
		}
		this.ChangeOpacity();
	}

	public virtual void ChangeOpacity()
	{
		// This passes only when the positions differ and the offset is positive. A negative offset
		// leaves the sprites untouched.
		if ((this._currentTargetPosition > this._currentPosition && this._fullFadeOffset > 0f) || (this._currentTargetPosition < this._currentPosition && this._fullFadeOffset > 0f))
		{
			// Alpha rises as the camera falls behind this object along the axis. An offset of 5,
			// an object at 3 and a camera at 1 gives 0.4, and a camera past the object gives 0.
			this.opacity = Mathf.Lerp(0f, 1f, (this._currentPosition - this._currentTargetPosition) / this._fullFadeOffset);
			for (int i = 0; i < this._spritesToFade.Length; i++)
			{
				tk2dSprite sprite = this._spritesToFade[i];
				Color color = sprite.color;
				color.a = this.opacity;
				sprite.color = color;
			}
		}
	}

	[Tooltip("Offset applied to this object's position to determine threshold where object reaches zero opacity")]
	public float _fullFadeOffset;

	[Tooltip("When false, uses Y instead")]
	public bool _fadeBasedOnX;

	public tk2dSprite[] _spritesToFade;

	protected float _currentTargetPosition;

	protected float _currentPosition;

	protected float opacity;

	private Transform _cameraTransform;
}
