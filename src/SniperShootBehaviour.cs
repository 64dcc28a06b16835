/*
 * Fires a laser for _shootTime seconds. It pauses the animation, turns the laser object toward the
 * closest target, shows the effect and schedules Terminate. Termination hides the effect, resumes
 * the animation and cancels any pending Invoke.
 */
using UnityEngine;

public class SniperShootBehaviour : CooldownBehaviour
{
	public float _shootTime = 2f;
	public ObjectTarget _aimTarget;
	public Transform _rotatingLaserObject;
	public GameObject _laserFX;
	public float _minDistanceForExtraAngle;
	public float _extraRotationAngle = 10f;

	protected override void InitiateInternal()
	{
		if (this._animator.CurrentClip == null || this._animator.CurrentClip.name != this._animationName)
		{
			this._animator.Play(this._animationName);
		}

		this._animator.Pause();

		Vector2 target = this._aimTarget.GetClosestTarget(this.transform, float.MaxValue).transform.position;
		var diffToTarget = target - (Vector2)this.transform.position;

		// This is the aim direction seen from the laser object itself; currentRotation below is
		// the aim direction seen from this object's origin.
		var defaultRotation = Quaternion.FromToRotation(Vector2.right, (target - (Vector2)this._rotatingLaserObject.transform.position).normalized);
		var currentRotation = Quaternion.FromToRotation(Vector2.right, diffToTarget.normalized);
		bool isFar = diffToTarget.sqrMagnitude > this._minDistanceForExtraAngle * this._minDistanceForExtraAngle;

		// Starts from the origin-based direction and turns up to _extraRotationAngle degrees
		// toward the laser-based one. The turn applies only when the target is beyond
		// _minDistanceForExtraAngle; comparing squared lengths avoids a square root.
		this._rotatingLaserObject.rotation = Quaternion.RotateTowards(currentRotation, defaultRotation, isFar ? this._extraRotationAngle : 0f);

		this._laserFX.gameObject.SetActive(true);

		base.InitiateInternal();

		base.Invoke("Terminate", this._shootTime);
	}

	public override void UpdateAnimation()
	{

	}

	protected override void TerminateInternal()
	{
		this._laserFX.gameObject.SetActive(false);
		this._animator.Resume();
		base.TerminateInternal();
		// Clears the scheduled Terminate, so an early end does not trigger it again later.
		this.CancelInvoke();
	}
}
