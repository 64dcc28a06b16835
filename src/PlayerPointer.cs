/*
 * Shows an on-screen marker for the main player or an additional player. Each frame it either
 * places the marker on the target or, once the target is far enough outside the camera bounds,
 * pins it to the edge of the bounds and turns it toward the target. Switching between these two
 * states fades the marker's sprites out over _changeStateTime, flips the state, then fades them
 * back in. The position is worked out in exploration camera space and then mapped into UI camera
 * space through viewport coordinates. A save flag listener moves the sprites to the "Default"
 * sorting layer while the big map flag is set.
 */
using UnityEngine;

/// <summary>
/// Custom Option: 
///
/// This code deals with the player pointer and/or additional player pointer when they move away from sight
/// 
/// </summary>
public class PlayerPointer : MonoBehaviour, IFlagListener
{
	public int _playerId;
	public float _rotationSpeed = 50f; // in degrees per second
	public float _xMargin = 0f;
	public float _yMargin = 0f;
	public float _scaleRate = 0.5f;
	/// <summary>
	/// Distance outside the camera bounds beyond which the marker pins to the edge; it is compared
	/// squared.
	/// </summary>
	public float _lockInDistance = 1f;
	public float _changeStateTime = 0.1f;
	public float _distanceRate = 0.1f;			// increased the speed for when the markers changes its distance (when zooming in and out)
	public string _sortingLayer = "Foreground_Front";
	private float _alphaValue = 1f;
	public GameObject _pointer;
	public GameObject _pointerDistance;
	private GameObject _pointOn;
	private tk2dCamera _gameCamera;
	private Vector3 _initialScale;
	private Vector3 _initialDistance;
	private bool _canShow;
	private tk2dBaseSprite[] _sprites;
	private bool _lockedInCamera;
	private AdditionalPlayer _additionalPlayer;

	void Start()
	{
		_gameCamera = GameUtil.ExplorationCamera.GetComponent<tk2dCamera>();
		_initialScale = transform.localScale;
		_initialDistance = _pointerDistance.transform.localPosition;
		_sprites = GetComponentsInChildren<tk2dBaseSprite>(true);
		SaveManager.GetInstance().currentSaveGame.AddFlagListener(this);
	}

	void OnDestroy()
	{
		SaveManager.GetInstance().currentSaveGame.RemoveFlagListener(this);
	}

	void LateUpdate()
	{
		// && binds tighter than ||, so the boss fight flag only matters when the marker state is
		// BOSS_ONLY.
		bool active = GameUtil.nbAdditionalPlayer > 0 || 
					SaveManager.GetInstance().saveOptions.markerState == MarkerState.ALWAYS_ON ||
					SaveManager.GetInstance().saveOptions.markerState == MarkerState.BOSS_ONLY &&
					GameUtil.HasTempFlag(GameFlag.TEMP_IS_IN_BOSS_FIGHT);
					
		if(active)
		{
			if(_pointOn == null)
			{
				if(_playerId == 0)
				{
					_pointOn = GameUtil.PlayerObject;
					_additionalPlayer = null;
				}
				else
				{
					// Player id 1 maps to additional player index 0, and so on; id 0 is the main
					// player.
					_pointOn = GameUtil.GetAdditionalPlayerByPlayerId(_playerId - 1);
					if(_pointOn != null)
						_additionalPlayer = _pointOn.GetComponent<AdditionalPlayer>();
				}

				// A newly found target starts fully transparent and fades in.
				_alphaValue = 0f;
			}
		}
		else
		{
			_pointOn = null;
		}

		if(_pointOn != null && _pointOn.activeSelf)
		{
			if(_additionalPlayer == null || _additionalPlayer._isActive)
			{
				_pointer.SetActive( true );

				Vector3 center = new Vector3(_gameCamera.transform.position.x, _gameCamera.transform.position.y, _pointOn.transform.position.z);
				// Bounds takes a full size, so the margins trim the whole screen width and height;
				// SqrDistance is zero anywhere inside.
				Bounds bounds = new Bounds(center, new Vector3(_gameCamera.ScreenExtents.width - _xMargin, _gameCamera.ScreenExtents.height - _yMargin, 1f));
				float distancePointOn = bounds.SqrDistance(_pointOn.transform.position);
				bool shouldLock = distancePointOn > _lockInDistance * _lockInDistance;
				bool changedInstantly = false;

				if (shouldLock != _lockedInCamera)
				{
					// Example: with _changeStateTime 0.1 and a 0.02 s frame, alpha drops by 0.2
					// each frame, so the state flips after five frames.
					_alphaValue = Mathf.MoveTowards( _alphaValue, 0f, Time.deltaTime / _changeStateTime );
					if (_alphaValue <= 0f)
					{
						_lockedInCamera = shouldLock;
						changedInstantly = true;
					}
				}
				else if (_alphaValue < 1f)
				{
					_alphaValue = Mathf.MoveTowards( _alphaValue, 1f, Time.deltaTime / _changeStateTime );
				}


				if(_lockedInCamera)
				{
					//Check Position
					if (shouldLock)
					{
						Vector3 pointerPosition = bounds.ClosestPoint(_pointOn.transform.position);
						transform.position = pointerPosition;
						// This rotation points the sprite's local down direction from the edge
						// point toward the target.
						Quaternion shouldBeRotation = Quaternion.FromToRotation( Vector2.down, (Vector2)(_pointOn.transform.position - pointerPosition) );

						//change rotation
						if( changedInstantly )
						{
							transform.rotation = shouldBeRotation;
						}
						else
						{
							// Wraps the difference into -180..180 so the marker turns the shorter
							// way. Example: target 350 and current 10 give 340, which wraps to
							// -20; at 50 degrees per second and a 0.02 s frame, the marker turns
							// -1 degree.
							float deltaAngle = shouldBeRotation.eulerAngles.z - transform.rotation.eulerAngles.z;
							if (deltaAngle > 180f)
								deltaAngle -= 360f;
							if (deltaAngle < -180f)
								deltaAngle += 360f;

							float rotationBy = Mathf.Abs( deltaAngle );
							float smoothRotationBy = Mathf.Min( Time.deltaTime * _rotationSpeed, rotationBy );
							float sign = Mathf.Sign(deltaAngle);

							transform.Rotate(Vector3.forward, smoothRotationBy * sign);
						}
					}
				}
				else
				{
					transform.rotation = Quaternion.identity;
					transform.position = _pointOn.transform.position;
				}

				// Example: a ZoomFactor of 2 with _scaleRate 0.5 scales the marker by 1.5.
				transform.localScale = _initialScale * Mathf.Lerp(1f, GameUtil.ExplorationCamera.ZoomFactor, _scaleRate);
				_pointerDistance.transform.localPosition = _initialDistance * Mathf.Lerp(1f, GameUtil.ExplorationCamera.ZoomFactor, _distanceRate); 

				Vector3 viewPos = _gameCamera.ScreenCamera.WorldToViewportPoint(transform.position);
				transform.position = GameUtil.UICamera.ViewportToWorldPoint(viewPos);

				for(int i = 0; i < _sprites.Length; i++)
				{
					Color color = _sprites[i].color;
					color.a = _alphaValue;
					_sprites[i].color = color;
				}

				// Returning here skips the hide at the end, which runs when there is no active
				// target or the additional player is inactive.
				return;
			}
		}
		_pointer.SetActive( false );
	}

	public void FlagChanged(GameFlag flag, bool hasFlag)
	{
		if (flag == GameFlag.TEMP_ENABLE_BIG_MAP )
		{
		    foreach(var sprite in _sprites)
		        sprite.CachedRenderer.sortingLayerName = hasFlag ? "Default" : _sortingLayer;
		}
	}

	public bool IsTemporary()
	{
		return true;
	}
}
