/*
 * Aims a sniper by scrubbing a paused animation whose frames are treated as evenly spaced angles
 * around a full turn from a start direction. Each update turns the angle to the closest target
 * into a frame and steps toward that frame. The stepping rate accelerates up to a cap. Reaching
 * the frame ends the behaviour, and the animation then resumes from that frame.
 */
using UnityEngine;

public class SniperAimBehaviour : BaseBehaviour
{
	public ObjectTarget _aimTarget;
	public Vector2 _startDirection = Vector2.down;
	public float _aimAcceleration;
	public float _maxAimRate = 100f;
	public GameObject _enableWhenNotOnTarget;

	float _aimRate;
	float _currentFrame;

	int _targetFrame;
	int _nbFrames;
	private Vector2 usedStartDirection;

	protected override void InitiateInternal()
	{
		// If this clip is already playing, its current frame is kept, so aiming continues from the
		// current pose.
		if (this._animator.CurrentClip == null || this._animator.CurrentClip.name != this._animationName)
		{
			this._animator.Play(this._animationName);
			this._currentFrame = 0;
		}
		else
		{
			this._currentFrame = _animator.CurrentFrame;
		}

		this._animator.Pause();

		this._aimRate = 0;
		this._targetFrame = 0;
		this._nbFrames = this._animator.CurrentClip.frames.Length;

		// The start direction is rotated into world space using the object's rotation at start.
		this.usedStartDirection = this.transform.rotation * this._startDirection;

		if (this._enableWhenNotOnTarget)
		{
			this._enableWhenNotOnTarget.SetActive(false);
		}
	}

	public override void UpdateAnimation()
	{
		Vector2 target = this._aimTarget.GetClosestTarget(this.transform, float.MaxValue).transform.position;
		var diffToTarget = (target - (Vector2)this.transform.position).normalized;

		var startToTargetRotation = Quaternion.FromToRotation(this.usedStartDirection, diffToTarget);

		float angle;
		Vector3 axis;
		startToTargetRotation.ToAngleAxis(out angle, out axis);

		// The axis from ToAngleAxis points along +z or -z. Flipping the negative-z cases turns the
		// angle into a counterclockwise angle from 0 to 360.
		if (axis.z < 0)
		{
			angle = 360f - angle;
		}

		// Example: 90 degrees with 36 frames gives frame 9.
		this._targetFrame = (int)(angle / 360f * this._nbFrames);

		var frameDist = this._targetFrame - this._currentFrame;

		this._aimRate = Mathf.Min(this._aimRate + this._aimAcceleration * Time.deltaTime, _maxAimRate);

		// Moves at most aimRate*deltaTime frames per update and never past the target frame.
		this._currentFrame += Mathf.Sign(frameDist) * Mathf.Min(Mathf.Abs(frameDist), this._aimRate * Time.deltaTime);

		this._animator.SetFrame((int)_currentFrame);

		// The behaviour ends only when the current frame equals the target frame exactly. Until
		// then, the not-on-target object is shown.
		if (frameDist == 0)
		{
			this.Terminate();
		}
		else if (this._enableWhenNotOnTarget)
		{
			this._enableWhenNotOnTarget.SetActive(true);
		}
	}

	protected override void TerminateInternal()
	{
		this._animator.PlayFromFrame((int)this._currentFrame);
		this._animator.Resume();

		if (this._enableWhenNotOnTarget)
		{
			this._enableWhenNotOnTarget.SetActive(false);
		}
	}
}
