/*
 * Each frame, any pressed button, or a direction past the 0.2 threshold when buttons-only is off,
 * removes the flag from the current save.
 */
using UnityEngine;

public class RemoveFlagOnAnyPlayerInput : MonoBehaviour
{
	public GameFlag _flag;

	public bool _buttonsOnly = true;

	public bool _isTemporaryFlag = true;

	private void LateUpdate()
	{
		if ((!_buttonsOnly && GameUtil.Input.GetInputDirection(true, 0.2f, "Horizontal", "Vertical", false) != Vector2.zero) || GameUtil.AnyButtonPressed(true))
		{
			SaveManager.GetInstance().currentSaveGame.RemoveFlag(_flag, _isTemporaryFlag);
		}
	}
}
