/*
 * Shows a watched value as two clipped sprites. When the value changes, one sprite snaps to the
 * new progress, and the other later slides to match it after _delayTime, taking _updateTime. On a
 * loss the top sprite snaps and the bottom trails down; on a gain the bottom snaps and the top
 * grows up to it. The coloured sprites are tinted with the loss or gain colour. ChangeWatchable
 * moves the ValueChanged subscription to the new source and snaps both sprites.
 */
using UnityEngine;

public class UIBar : MonoBehaviour
{
	public UIWatchable _uiWatchable;
	/// <summary>
	/// The bar is clipped from the left edge with clipBottomLeft x = 1 - progress, or from the
	/// right edge with clipTopRight x = progress.
	/// </summary>
	public tk2dClippedSprite _topSprite;
	public tk2dClippedSprite _bottomSprite;
	public tk2dSprite[] _coloredSprites;
	public bool _removeFromLeft;
	public Color _lossColor = Color.red;
	public Color _gainColor = Color.green;
	public float _updateTime = 1;
	public float _delayTime = 1.5f;

	protected bool _isUpdating;
	/// <summary>
	/// Clip value of the trailing sprite when the change happened, used as the start of its lerp.
	/// </summary>
	protected Vector2 _initialValue;
	protected float _updateTimer;

	protected virtual void Start()
	{
		if (_uiWatchable != null)
		{
			ChangeWatchable(_uiWatchable);
		}
	}

	void OnDestroy()
	{
		if (_uiWatchable != null)
		{
			_uiWatchable.ValueChanged -= ValueChanged;
		}
	}

	public void ChangeWatchable(UIWatchable uiWatchable)
	{
		if (_uiWatchable != null)
		{
			_uiWatchable.ValueChanged -= ValueChanged;
		}
		_uiWatchable = uiWatchable;
		// The argument must be non-null, because it is subscribed to and read immediately.
		_uiWatchable.ValueChanged += ValueChanged;

		if (_removeFromLeft)
		{
			// For example, progress 0.75 gives clipBottomLeft (0.25, 0).
			_bottomSprite.clipBottomLeft = new Vector2(1 - _uiWatchable.GetProgress(), 0);
			_topSprite.clipBottomLeft = _bottomSprite.clipBottomLeft;
		}
		else
		{
			_bottomSprite.clipTopRight = new Vector2(_uiWatchable.GetProgress(), 1);
			_topSprite.clipTopRight = _bottomSprite.clipTopRight;
		}

		_isUpdating = false;
		_updateTimer = 0;
	}

	void LerpHealthSprite(tk2dClippedSprite sprite, tk2dClippedSprite referenceSprite, float value)
	{
		if (_removeFromLeft)
		{
			sprite.clipBottomLeft = Vector2.Lerp(_initialValue, referenceSprite.clipBottomLeft, value);
		}
		else
		{
			sprite.clipTopRight = Vector2.Lerp(_initialValue, referenceSprite.clipTopRight, value);
		}
	}

	void ChangeHealthSprite(tk2dClippedSprite sprite, tk2dClippedSprite referenceSprite, float value)
	{
		if (_removeFromLeft)
		{
			_initialValue = referenceSprite.clipBottomLeft;
			sprite.clipBottomLeft = new Vector2(1 - value, 0);
		}
		else
		{
			_initialValue = referenceSprite.clipTopRight;
			sprite.clipTopRight = new Vector2(value, 1);
		}
	}

	bool IsUpdatingDone(tk2dClippedSprite sprite, float value)
	{
		if (_removeFromLeft)
		{
			return Mathf.Approximately(sprite.clipBottomLeft.x, 1 - value);
		}
		else
		{
			return Mathf.Approximately(sprite.clipTopRight.x, value);
		}
	}

	protected virtual void LateUpdate()
	{
		if (_isUpdating && _uiWatchable != null)
		{
			// A lerp factor over 1 is clamped by Vector2.Lerp, so once _updateTime has passed the
			// trailing sprite equals its reference.
			float lerp = _updateTime > 0 ? _updateTimer / _updateTime : 1;

			// Top is checked first, which matters only on a gain, where the top sprite is the one
			// left behind.
			if (!IsUpdatingDone(_topSprite, _uiWatchable.GetProgress()))
			{
				LerpHealthSprite(_topSprite, _bottomSprite, lerp);
			}
			else if (!IsUpdatingDone(_bottomSprite, _uiWatchable.GetProgress()))
			{
				LerpHealthSprite(_bottomSprite, _topSprite, lerp);
			}
			else
			{
				// Updating stops once both sprites sit at the current progress.
				_isUpdating = false;
			}

			_updateTimer += Time.deltaTime;
		}
	}

	protected virtual void ValueChanged(float valueChange, float newValue)
	{
		// Zero changes leave the bar and colours untouched.
		if (valueChange != 0)
		{
			// A new change cancels any pending slide, so rapid hits keep the trailing sprite still
			// until the delay passes after the last one.
			CancelInvoke("StartUpdate");
			if (_delayTime > 0)
			{
				Invoke("StartUpdate", _delayTime);
				_isUpdating = false;
			}
			else
			{
				_isUpdating = true;
			}

			if (valueChange < 0)
			{
				ChangeHealthSprite(_topSprite, _bottomSprite, _uiWatchable.GetProgress());
				foreach (var sprite in _coloredSprites)
				{
					sprite.color = new Color(_lossColor.r, _lossColor.g, _lossColor.b, sprite.color.a);
				}
			}
			else
			{
				ChangeHealthSprite(_bottomSprite, _topSprite, _uiWatchable.GetProgress());
				foreach (var sprite in _coloredSprites)
				{
					sprite.color = new Color(_gainColor.r, _gainColor.g, _gainColor.b, sprite.color.a);
				}
			}
		}
	}

	void StartUpdate()
	{
		_isUpdating = true;
		// Restarts the lerp from 0 at the moment the delayed slide begins.
		_updateTimer = 0;
	}
}
