/*
 * Adds _newBaseColor to _sprite's base colors while this component is enabled and removes it again
 * when disabled, so each add is paired with a remove.
 */
using UnityEngine;

public class Tk2dChangeBaseColor : MonoBehaviour
{
	private void Reset()
	{
		this._sprite = base.GetComponentInChildren<tk2dSprite>();
	}

	private void OnEnable()
	{
		this._sprite.AddBaseColor(this._newBaseColor);
	}

	private void OnDisable()
	{
		this._sprite.RemoveBaseColor(this._newBaseColor);
	}

	public tk2dSprite _sprite;

	public Color _newBaseColor;
}
