/*
 * Activates a target object after a span of real time with no direction or button input, calling
 * the pause screen's ResumeGame first.
 */
using UnityEngine;

public class EnableWhenNoInput : MonoBehaviour 
{
	public GameObject _target;
	public float _requiredInactiveTime = 60f;

	float _lastInactiveTime;
	
	void OnEnable()
	{
		// Each enable restarts the idle clock, and real time keeps running while the timescale is
		// zero.
		_lastInactiveTime = Time.realtimeSinceStartup;
	}
	
	protected virtual void Update () 
	{
		if (GameUtil.Input.GetInputDirection(true, 0.2f) != Vector2.zero || GameUtil.AnyButtonPressed())
		{
			_lastInactiveTime = Time.realtimeSinceStartup;
		}

		if (!_target.activeSelf && Time.realtimeSinceStartup - _lastInactiveTime > _requiredInactiveTime)
		{
			PauseScreen.GetInstance().ResumeGame();
			_target.SetActive(true);
		}
	}
}
