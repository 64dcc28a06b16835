/*
 * Raises _onPlayerInput in LateUpdate on each frame where GameUtil.AnyButtonPressed(true) reports
 * a press.
 */
using UnityEngine;
using UnityEngine.Events;

public class EventOnPlayerInput : MonoBehaviour
{
	public UnityEvent _onPlayerInput;

	private void LateUpdate() {
		if (GameUtil.AnyButtonPressed(true)) {
			_onPlayerInput.Invoke();
		}
	}
}
