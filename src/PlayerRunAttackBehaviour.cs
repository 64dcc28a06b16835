/*
 * A directional attack that is only allowed after a sustained run and carries the run's speed into
 * the attack. FixedUpdate times how long horizontal speed has stayed above _requiredSpeed, and
 * CheckDirectionCondition adds that requirement to the base check. ExecuteInternal holds the entry
 * speed along the facing direction while reducing it over time.
 */
using UnityEngine;

public class PlayerRunAttackBehaviour : PlayerDirectionalAttackBehaviour
{
	public float _requiredSpeed = 10f;
	public float _requiredRunTime = 1f;
	public float _decelerrationSpeed = -1f;

	float _runTimer;
	float _startingSpeed;

	protected override void InitiateInternal()
	{
		_startingSpeed = Mathf.Abs(_rbProxy.velocity.x);
		base.InitiateInternal();
	}

	protected override void ExecuteInternal()
	{
		_manager.physicsManager.ChangeVelocityInternal(new Vector2(Mathf.Sign(_lastActiveDirection.x) * _startingSpeed, _rbProxy.velocity.y));
		// Reduced by _decelerrationSpeed per second and floored at 0; the new value is applied on
		// the next call.
		_startingSpeed = Mathf.Max(0f, _startingSpeed - _decelerrationSpeed * Time.deltaTime);

		base.ExecuteInternal();

		float inputSign = _manager._controller.GetInputDirection().x;
		// Once the attack is at its interruptable priority, releasing the stick or pushing the
		// other way ends it.
		if(_priority == _interruptablePriority && (inputSign == 0 || Mathf.Sign(inputSign) != Mathf.Sign(_lastActiveDirection.x)))
		{
			Terminate();
		}
	}

	protected override void TerminateInternal()
	{
		_runTimer = 0f;
		base.TerminateInternal();
	}

	void FixedUpdate()
	{
		// Time.deltaTime inside FixedUpdate is the fixed step, so the timer counts seconds; any
		// slower step resets it to 0.
		if(Mathf.Abs(_rbProxy.velocity.x) > _requiredSpeed)
		{
			_runTimer += Time.deltaTime;
		}
		else
		{
			_runTimer = 0f;
		}
	}

	protected override bool CheckDirectionCondition()
	{
		return _runTimer >= _requiredRunTime && base.CheckDirectionCondition();
	}

	protected override float GetDeccelerationSpeed()
	{
		return 0f;
	}
}
