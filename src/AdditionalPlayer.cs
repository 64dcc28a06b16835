using UnityEngine;

/// <summary>
/// A co-op player, on the root of its character (the object holding its Rigidbody2D). It counts
/// among GameUtil's additional players while it is enabled: enabling it is the player joining,
/// disabling or destroying it the player leaving, and GameUtil.NumberPlayerChanged reports each
/// change.
///
/// _id is the player's own number among the additional players, starting at 0; its Rewired player
/// is _id + 1, since player 0 is the main player. _isActive tells whether the player is in play
/// (its marker is shown only then). An active player left more than
/// GameConst.ADDITIONAL_PLAYER_AUTO_TELEPORT_DISTANCE away from the main player is brought back to
/// the main player's position.
/// </summary>
public class AdditionalPlayer : MonoBehaviour
{
	public int _id;
	public bool _isActive = true;

	private Rigidbody2D _rigidbody;

	void Awake()
	{
		_rigidbody = GetComponent<Rigidbody2D>();
	}

	void OnEnable()
	{
		GameUtil.AddAdditionalPlayer(this);
	}

	void OnDisable()
	{
		GameUtil.RemoveAdditionalPlayer(this);
	}

	void Update()
	{
		GameObject mainPlayer = GameUtil.PlayerObject;
		if (!_isActive || mainPlayer == null || mainPlayer == gameObject)
		{
			return;
		}

		Vector2 mainPosition = mainPlayer.transform.position;
		Vector2 position = transform.position;
		if ((mainPosition - position).sqrMagnitude > GameConst.ADDITIONAL_PLAYER_AUTO_TELEPORT_DISTANCE * GameConst.ADDITIONAL_PLAYER_AUTO_TELEPORT_DISTANCE)
		{
			TeleportTo(mainPosition);
		}
	}

	private void TeleportTo(Vector2 position)
	{
		if (_rigidbody != null)
		{
			_rigidbody.position = position;
			_rigidbody.velocity = Vector2.zero;
		}
		transform.position = new Vector3(position.x, position.y, transform.position.z);
	}
}
