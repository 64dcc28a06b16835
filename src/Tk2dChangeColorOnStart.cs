/*
 * Fades an array of sprites from _startColor to _endColor over _changeTime seconds. It sets
 * _endColor at once when _changeTime is zero. OnValidate moves a serialized single _sprite into
 * _sprites and clears it. With _restartOnEnable set, OnEnable replays Start after the first
 * initialization.
 */
using UnityEngine;

public class Tk2dChangeColorOnStart : MonoBehaviour
{
	private void OnValidate()
	{
		if (this._sprite != null)
		{
			this._sprites = new tk2dSprite[1];
			this._sprites[0] = this._sprite;
			this._sprite = null;
		}
	}

	private void Start()
	{
		// A zero time snaps straight to the end color, because the lerp path divides by
		// _changeTime.
		if (this._changeTime == 0f)
		{
			for (int i = 0; i < this._sprites.Length; i++)
			{
				this._sprites[i].color = this._endColor;
			}
		}
		else
		{
			this._changeTimer = this._changeTime;
			for (int j = 0; j < this._sprites.Length; j++)
			{
				// The timer starts equal to _changeTime, so t is 1 and Lerp(end, start, 1) gives
				// _startColor. As Update counts down to 0, the color reaches _endColor.
				this._sprites[j].color = Color.Lerp(this._endColor, this._startColor, this._changeTimer / this._changeTime);
			}
		}
		this._isInitialized = true;
	}

	private void OnEnable()
	{
		// Unity runs the first OnEnable before Start, so _isInitialized stops that first call from
		// doing the work twice.
		if (this._restartOnEnable && this._isInitialized)
		{
			this.Start();
		}
	}

	private void Update()
	{
		if (this._changeTimer > 0f)
		{
			this._changeTimer -= Time.deltaTime;
			// Clamping at zero makes the last frame land exactly on _endColor, after which the > 0
			// check stops further updates.
			this._changeTimer = Mathf.Max(this._changeTimer, 0f);
			for (int i = 0; i < this._sprites.Length; i++)
			{
				if (this._sprites[i] != null)
				{
					this._sprites[i].color = Color.Lerp(this._endColor, this._startColor, this._changeTimer / this._changeTime);
				}
			}
		}
	}

	[HideInInspector]
	[SerializeField]
	private tk2dSprite _sprite;

	public string _note;

	public tk2dSprite[] _sprites;

	public Color _startColor;

	public Color _endColor;

	public float _changeTime;

	public bool _restartOnEnable;

	private bool _isInitialized;

	private float _changeTimer;
}
