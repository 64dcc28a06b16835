/*
 * Extends the UI bar so that when the watched maximum changes, the bar's length grows or shrinks
 * in proportion to it after a white flash. MaxValueChanged starts the sequence, and LateUpdate
 * steps it through a flash phase, a resize phase and a final snap. While the sequence runs,
 * ValueChanged only retargets the fill clipping, so the resize carries the fill to the new
 * progress. The length comes from the distance to _positionAtMaxSize, which is rechecked every
 * frame.
 */
using UnityEngine;

/// <summary>
/// Custom Option: 
///
/// This item affects the nuons UI bar and adapts depending on the designer needs
/// 
/// </summary>
public class PlayerUIBar : UIBar
{
	public string _watchableTag;
	/// <summary>
	/// The watched maximum that maps to the full distance to _positionAtMaxSize.
	/// </summary>
	public float _maxValue = 1540.5f;
	public MultipartHorizontalSprite[] _healthBars;
	public Transform _positionAtMaxSize;
	public GameObject _valueObject;
	public float _animationTime = 2f;
	public float _flashTime = 1f;

	private float _oldSize;
	private float _targetSize;
	/// <summary>
	/// Starts past every phase; _colorRestored decides whether the sequence runs.
	/// </summary>
	private float _timer = Mathf.Infinity;
	private Color _trueColor;
	private bool _colorRestored = true;
	private tk2dBaseSprite[] _healthSprites;
	private Vector2 _targetValue;
	private float _lastUsedXAnchor;

	protected override void Start()
	{
		base.Start();

		UpdateTargetSize();
		// OnEnable runs before Start and starts a sequence, so setting the old size equal to the
		// target makes that first run flash without changing the length.
		_oldSize = _targetSize;

		_healthSprites = _valueObject.GetComponentsInChildren<tk2dBaseSprite>();
		// The color restored after a flash; this needs at least one sprite under _valueObject.
		_trueColor = _healthSprites[0].color;
	}

	private void Awake()
	{
		if (_uiWatchable == null)
			_uiWatchable = GameObject.FindGameObjectWithTag(_watchableTag).GetComponent<UIWatchable>();
	}

	void OnEnable()
	{
		_uiWatchable.MaxValueChanged += MaxValueChanged;
		MaxValueChanged(_uiWatchable.GetMaxValue());
		ValueChanged(1f, _uiWatchable.GetProgress());
	}

	void OnDisable()
	{
		_uiWatchable.MaxValueChanged -= MaxValueChanged;
	}

	void UpdateTargetSize()
	{
		float targetX = Mathf.Abs(_positionAtMaxSize.position.x - transform.position.x);
		// Example: an anchor 10 units away, _maxValue 100 and a watched maximum of 50 give a
		// length of 5.
		float targetRatio = targetX / _maxValue;

		_targetSize = _uiWatchable.GetMaxValue() * targetRatio;
		_lastUsedXAnchor = _positionAtMaxSize.position.x;
		foreach(MultipartHorizontalSprite sprite in _healthBars)
			sprite._targetLength = _targetSize;
	}

	protected override void LateUpdate()
	{
		base.LateUpdate();

		if(_positionAtMaxSize.position.x != _lastUsedXAnchor)
		{
			UpdateTargetSize();
		}

		if (!_colorRestored)
		{
			if (_timer < _flashTime)
			{
				UpdateBarSize(0f);
				// PingPong over 0.5, doubled, goes from 0 to 1 and back, so the color peaks at
				// white halfway through _flashTime.
				Color targetColor = Color.Lerp(_trueColor, Color.white, Mathf.SmoothStep(0f, 1f, Mathf.PingPong(_timer / _flashTime, 0.5f) * 2f));

				foreach(tk2dBaseSprite sprite in _healthSprites)
					sprite.color = targetColor;
			}
			else if (_timer < _animationTime + _flashTime)
			{
				UpdateBarSize((_timer - _flashTime) / _animationTime);
			}
			else if (!_colorRestored)
			{
				UpdateBarSize(1f);

				foreach(tk2dBaseSprite sprite in _healthSprites)
					sprite.color = _trueColor;

				_colorRestored = true;
			}

			_timer += Time.deltaTime;
		}
	}

	void UpdateBarSize(float value)
	{
		float smoothValue = Mathf.SmoothStep(_oldSize, _targetSize, value);
		foreach(MultipartHorizontalSprite barSprite in _healthBars)
			barSprite._targetLength = smoothValue;

		if (_removeFromLeft)
		{
			_topSprite.clipBottomLeft = Vector2.Lerp(_initialValue, _targetValue, value);
			_bottomSprite.clipBottomLeft = Vector2.Lerp(_initialValue, _targetValue, value);
		}
		else
		{
			_topSprite.clipTopRight = Vector2.Lerp(_initialValue, _targetValue, value);
			_bottomSprite.clipTopRight = Vector2.Lerp(_initialValue, _targetValue, value);
		}
	}

	void MaxValueChanged(float newMaxHealth)
	{
		_colorRestored = false;

		// A timer of zero means a sequence was already started this frame, so the existing start
		// length is kept. Otherwise the current length becomes the start, so an interrupted resize
		// carries on from where it stopped.
		if (_timer != 0f)
			_oldSize = _healthBars[0]._targetLength;

		_timer = 0f;
		UpdateTargetSize();
		UpdateBarSize(0f);

		if (_removeFromLeft)
		{
			_initialValue = _bottomSprite.clipBottomLeft;
			// Example: progress 0.25 clips from the left at 0.75 here, or from the right at 0.25
			// below.
			_targetValue = new Vector2(1f - _uiWatchable.GetProgress(), 0f);
		}
		else
		{
			_initialValue = _bottomSprite.clipTopRight;
			_targetValue = new Vector2(_uiWatchable.GetProgress(), 1f);
		}
	}

	protected override void ValueChanged(float healthChange, float newHealth)
	{
		if (_colorRestored)
		{
			// The base handling runs only once the sequence has finished.
			base.ValueChanged(healthChange, newHealth);
		}
		else
		{
			if (_removeFromLeft)
			{
				_initialValue = _bottomSprite.clipBottomLeft;
				_targetValue = new Vector2(1f - _uiWatchable.GetProgress(), 0f);
			}
			else
			{
				_initialValue = _bottomSprite.clipTopRight;
				_targetValue = new Vector2(_uiWatchable.GetProgress(), 1f);
			}
		}
	}
}
