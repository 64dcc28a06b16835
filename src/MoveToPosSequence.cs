/*
 * Sequence step that walks the player to the target object's X by faking horizontal input each
 * physics step, optionally blocking real input meanwhile, and ends the sequence once the player is
 * close enough.
 */
using UnityEngine;

public class MoveToPosSequence : SequentiableBehaviour
{
	public bool _blockPlayerInputs;

	public GameObject _targetPositionObject;

	private Vector2 _targetPos;

	private bool _moveSequenceFinished;

	private void OnEnable()
	{
		_targetPos = _targetPositionObject.transform.position;
		_moveSequenceFinished = false;
		if (_blockPlayerInputs)
		{
			GameUtil._playerInput.enabled = false;
		}
	}

	private void OnDisable()
	{
		if (_blockPlayerInputs)
		{
			GameUtil._playerInput.enabled = true;
		}
	}

	private void FixedUpdate()
	{
		Vector2 playerPos = GameUtil.PlayerObject.transform.position;
		float deltaX = _targetPos.x - playerPos.x;
		Vector2 direction = Vector2.zero;
		// Tolerance is the distance the player covers this step, e.g. speed 6 with a 0.02 step
		// gives 0.12; a standing player gets zero, so only an exact match ends the walk.
		float arrivalTolerance = Mathf.Abs(GameUtil.PlayerObject.GetComponent<Rigidbody2D>().velocity.x * Time.deltaTime);
		if (Mathf.Abs(deltaX) <= arrivalTolerance)
		{
			GameUtil.Input.RemoveFakeButtonDown("Horizontal");
			GameUtil.Input.SetFakeDirection(Vector2.zero);
			EndSequence();
			_moveSequenceFinished = true;
			base.enabled = false;
		}
		else if (!_moveSequenceFinished)
		{
			direction.x = Mathf.Sign(deltaX);
			GameUtil.Input.AddFakeButtonDown("Horizontal");
			GameUtil.Input.SetFakeDirection(direction);
		}
	}
}
