/*
 * Shows the configured zone title when a 2D collider belonging to the player's hierarchy enters
 * this trigger.
 */
using UnityEngine;

public class ShowTitleTextOnTriggerEnter : MonoBehaviour {

	public ZoneTextManager.TitleTextType _titleTextType;
	public string _titleTextLocKey;
	public string _subtitleTextLocKey;
	public string _optionalTextLocKey;

	private void OnTriggerEnter2D(Collider2D other)
	{
		// IsChildOf also holds for the player transform itself, so both the root and any child
		// collider count.
		if (other.transform.IsChildOf(GameUtil.PlayerObject.transform))
		{
			GameUtil.ZoneTextManager.ShowText(_titleTextType, _titleTextLocKey, _subtitleTextLocKey, _optionalTextLocKey);
		}
	}
}
