/*
 * Feeds the input system a scripted button press and direction while player control is switched
 * off, then ends this sequence step. FixedUpdate walks through stages: press, hold for the set
 * time, release, then clear the direction and finish. OnDisable restores player control and clears
 * the input this faked.
 */
using UnityEngine;

public class FakePlayerInputSequence : SequentiableBehaviour {

	public Vector2 _directionInput;
	public string _buttonInput = string.Empty;
	public float _time;
	private int _stage = 0;
	private float _timer = 0;

	void OnEnable () 
	{
		//disable player control
		GameUtil._playerInput.enabled = false;

		_timer = 0;
	}

	void OnDisable()
	{
		//enable player control
		GameUtil._playerInput.enabled = true;

		//remove faked input
		if (_buttonInput != string.Empty)
		{
			GameUtil.Input.RemoveFakeButtonDown(_buttonInput);
			GameUtil.Input.RemoveFakeButton(_buttonInput);
			GameUtil.Input.RemoveFakeButtonUp(_buttonInput);
		}

		if (_directionInput != Vector2.zero)
		{
			GameUtil.Input.SetFakeDirection(Vector2.zero);
		}
	}

	void FixedUpdate()
	{
		// _timer is zero only on the first step after enable, so stage 0 runs once per enable.
		if (_timer == 0)
		{
			_stage = 0;
		}
		else if (_stage == 0 && _timer > 0)
		{
			_stage = 1;
		}
		else if (_stage == 1 && _timer > _time)
		{
			// The time is compared before this step's delta is added. With a 0.02 fixed step and a
			// time of 0.5, the release comes roughly 27 steps after enable.
			_stage = 2;
		}

		_timer += Time.deltaTime;

		switch (_stage)
		{
			case 0:
				GameUtil.Input.AddFakeButtonDown(_buttonInput);
				GameUtil.Input.AddFakeButton(_buttonInput);
				GameUtil.Input.SetFakeDirection(_directionInput);
				break;
			case 1:
				// The button-down state is removed after one step while the held state stays.
				GameUtil.Input.RemoveFakeButtonDown(_buttonInput);
				break;
			case 2:
				GameUtil.Input.AddFakeButtonUp(_buttonInput);
				GameUtil.Input.RemoveFakeButton(_buttonInput);
				// Setting the stage here lets the next step clean up, since the time checks above
				// never move past stage 2.
				_stage = 3;
				break;
			case 3:
				GameUtil.Input.RemoveFakeButtonDown(_buttonInput);
				GameUtil.Input.SetFakeDirection(Vector2.zero);
				_stage = 4;
				// Stage 4 matches no case, so later steps only advance the timer.
				EndSequence();
				break;
		}
	}
}
