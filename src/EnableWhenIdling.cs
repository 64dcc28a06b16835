using UnityEngine;

public class EnableWhenIdling : MonoBehaviour {

	public GameObject _enableWhenIdling;
	public float _idlingDelay = 30;
	public GameFlag _requiredFlag;

	private float _idlingTimer;

	void LateUpdate()
	{
		if (SaveManager.GetInstance().currentSaveGame.HasFlag(_requiredFlag))
		{
			//if game was just initialized (as if skipping the intro) then restart the timer
			if (Time.timeSinceLevelLoad < _idlingTimer)
			{
				_idlingTimer = Time.timeSinceLevelLoad;
			}

			//check input
			if (GameUtil.Input.GetInputDirection(true, 0.2f) != Vector2.zero || GameUtil.AnyButtonPressed())
			{
				_idlingTimer = Time.timeSinceLevelLoad;
			}
			else
			{
				//show the auto-gameplay object or restart the timer
				if (!_enableWhenIdling.activeSelf)
				{
					// With the default 30, the object appears after 30 seconds of level time
					// without direction or button input.
					if (Time.timeSinceLevelLoad - _idlingTimer >= _idlingDelay)
					{
						_enableWhenIdling.SetActive(true);
						_idlingTimer = 0;
					}
				}
				else
				{
					// The timer keeps restarting while the object is shown, so hiding it starts a
					// full new delay.
					_idlingTimer = Time.timeSinceLevelLoad;
				}
			}
		}
	}
}
