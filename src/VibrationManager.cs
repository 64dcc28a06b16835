/*
 * Rumbles the controllers of the player that owns this object when that player's sprite animation
 * fires an event whose name matches a screen shake entry. Awake collects the shake entries, the
 * exploration camera, and the player's rigidbody transform and animator. OnEnable subscribes to
 * animation events and to the level loader, whose leaving and ready events bracket a loading
 * period during which no vibration starts. The strength of each motor depends on the player's
 * horizontal position on screen.
 */
using Rewired;
using UnityEngine;

public class VibrationManager : MonoBehaviour
{
	public GameObject _screenShakeHolder;
	private AnimationScreenShake[] _animationScreenShakes;
	
	private tk2dSpriteAnimator _animator;
    private tk2dCamera _gameCamera;
    private Transform _playerTransform;

	private bool _isLevelLoading;

	void Awake()
	{
		_animationScreenShakes = _screenShakeHolder.GetComponentsInChildren<AnimationScreenShake>(true);
        _gameCamera = GameUtil.ExplorationCamera.GetComponent<tk2dCamera>();
        var playerRigidBody = GetComponentInParent<Rigidbody2D>();
       
        if ( playerRigidBody )
        {
            _playerTransform = GetComponentInParent<Rigidbody2D>().transform;
            _animator = _playerTransform.GetComponentInChildren<tk2dSpriteAnimator>();
        }
	}

	void OnEnable()
	{
		if( _animator )
        {
            _animator.AnimationEventTriggered += AnimationTriggeredCallback;
        }

		LevelLoader.GetInstance().LeavingLevel += VibrationManager_LeavingLevel;
		LevelLoader.GetInstance().LevelReady += VibrationManager_LevelReady;
	}

	private void VibrationManager_LeavingLevel()
	{
		_isLevelLoading = true;
	}

	private void VibrationManager_LevelReady()
	{
		_isLevelLoading = false;
	}

	void OnDisable()
	{
		if( _animator )
        {
            _animator.AnimationEventTriggered -= AnimationTriggeredCallback;
        }

		LevelLoader.GetInstance().LeavingLevel -= VibrationManager_LeavingLevel;
		LevelLoader.GetInstance().LevelReady -= VibrationManager_LevelReady;
	}

	protected virtual void AnimationTriggeredCallback( tk2dSpriteAnimator sprite, tk2dSpriteAnimationClip clip, int frame, string eventName )
	{
		for ( int i = 0; i < _animationScreenShakes.Length; i++ )
		{
			if ( eventName == _animationScreenShakes[i]._eventName )
			{
				// Several entries may share an event name, and each match starts its own
				// vibration.
				StartVibrations( _animationScreenShakes[i]._intensity, _animationScreenShakes[i]._Time );
			}
		}

	}

	private void StartVibrations( float maxVibrationValue, float duration)
	{
		// Skips vibration when the saved options turn it off or while a level is loading.
		if(!SaveManager.GetInstance().saveOptions.vibrationEnabled || _isLevelLoading)
        {
			return;
        }

        int playerId = GetPlayerId();

        Vector2 vibSplit = GetVibrationValues(playerId);
		
		var player = ReInput.players.GetPlayer (playerId);
		foreach (Joystick j in player.controllers.Joysticks)
		{
			if (!j.supportsVibration) continue;
            // A zero or negative duration starts nothing.
            if (duration > 0)
            {
                // Each motor gets the intensity scaled by its share from GetVibrationValues.
                j.SetVibration(maxVibrationValue * vibSplit.x, maxVibrationValue * vibSplit.y, duration, duration);
            }
		}
	}

	private void StopVibrations ()
	{
		foreach (Player player in ReInput.players.Players)
		{
			foreach (Joystick j in player.controllers.Joysticks)
			{
				if (!j.supportsVibration) continue;
				j.StopVibration();
			}
		}
	}

	/// <summary>
	/// Returns 0 for the main player, or the additional player's _id plus 1, which is then used as
	/// the Rewired player id. If Awake found no rigidbody transform, it looks the transform up
	/// again here.
	/// </summary>
	private int GetPlayerId()
    {
        AdditionalPlayer additionalPlayer;

        if (_playerTransform)
        {
            additionalPlayer = _playerTransform.GetComponent<AdditionalPlayer>();
        }
        else
        {
            _playerTransform = GetComponentInParent<Rigidbody2D>().transform;
            additionalPlayer = _playerTransform.GetComponent<AdditionalPlayer>();
        }
        if (additionalPlayer)
        {
            return additionalPlayer._id + 1;
        }
        return 0;
    }

	private Vector2 GetVibrationValues(int playerId)
	{
		var vibSplit = new Vector2(0f, 0f);
		// Id 0 reads the main player object. Any other id reads the additional player with id
		// minus 1, which undoes the offset added in GetPlayerId.
		var playerPos = playerId == 0 ? GameUtil.PlayerObject.transform.position : GameUtil.GetAdditionalPlayerByPlayerId(playerId - 1).transform.position;
        var cameraPos = _gameCamera.transform.parent.position; //parent is in flash
        var leftPart = cameraPos - new Vector3(Mathf.Abs(_gameCamera.ScreenExtents.x), 0f, 0f);
        var rightPart = cameraPos + new Vector3(Mathf.Abs(_gameCamera.ScreenExtents.x), 0f, 0f);
		// Each motor's share is the player's distance from the opposite screen edge divided by 75%
		// of the screen width, capped at 1. For example, with the screen from x -10 to 10 and the
		// player at 5, x = 5/15 = 0.33 and y = 15/15 = 1.
		vibSplit.x = (Mathf.Abs(playerPos.x - rightPart.x))/(Mathf.Abs(0.75f * (rightPart.x - leftPart.x)));
		vibSplit.y = (Mathf.Abs(playerPos.x - leftPart.x))/(Mathf.Abs(0.75f * (rightPart.x - leftPart.x)));
        vibSplit.x = vibSplit.x > 1 ? 1 : vibSplit.x;
        vibSplit.y = vibSplit.y > 1 ? 1 : vibSplit.y;
        return vibSplit;
	}
}
