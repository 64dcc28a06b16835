/*
 * Eases _sprite.color toward _sprite.baseColor over about COLOR_CHANGE_TIME seconds whenever the
 * two differ. The ease restarts when baseColor changes midway. Awake disables the component, so it
 * runs only after something else enables it. ModifyColor multiplies colors, and subclasses can
 * override that.
 */
using UnityEngine;

public class Tk2dColorManager : MonoBehaviour
{
	protected virtual void Start()
	{
		this._targetColor = this._sprite.color;
	}

	private void Awake()
	{
		base.enabled = false;
	}

	public virtual Color ModifyColor(Color oldColor, Color color)
	{
		return oldColor * color;
	}

	protected virtual void Update()
	{
		if (this._sprite.color != this._sprite.baseColor)
		{
			if (this._targetColor != this._sprite.baseColor)
			{
				this._changeTimer = 0f;
				this._targetColor = this._sprite.baseColor;
			}
			this._changeTimer += Time.deltaTime;
			// Each frame lerps from the current color, so the progress compounds. Once
			// _changeTimer reaches 0.5, the clamped factor is 1 and the color equals baseColor
			// exactly.
			this._sprite.color = Color.Lerp(this._sprite.color, this._sprite.baseColor, this._changeTimer / 0.5f);
		}
		else
		{
			this._changeTimer = 0f;
		}
	}

	protected float _changeTimer;

	protected Color _targetColor;

	protected const float COLOR_CHANGE_TIME = 0.5f;

	[HideInInspector]
	public tk2dBaseSprite _sprite;
}
