/*
 * Chooses which object counts as the player target. Decoys in the static _playerDecoys list take
 * priority; otherwise the local player or one entry of the static _otherPlayers list is picked.
 * Both lists are static, so every instance shares them.
 */
using UnityEngine;
using System.Collections.Generic;

public class PlayerTarget : ObjectTarget
{
	public static List<GameObject> _playerDecoys = new List<GameObject>();
	public static List<GameObject> _otherPlayers = new List<GameObject>();

	public PlayerTarget()
	{
	}

	public override GameObject GetTarget()
	{
		if (_playerDecoys.Count == 0)
		{
			// With n other players the local player is kept with chance 1/(n+1), else a random other
			// player is picked. Every player is thus equally likely to be chosen.
			if (_otherPlayers.Count > 0 && Random.value > (1f / (_otherPlayers.Count + 1)))
			{
				return _otherPlayers[Random.Range(0, _otherPlayers.Count)];
			}
			return GameUtil.PlayerObject;
		}

		// With decoys present, a uniformly random decoy is returned.
		return _playerDecoys[Random.Range(0, _playerDecoys.Count)];
	}

	public override GameObject GetClosestTarget(Transform requestSource, float maxDistance)
	{
		if (_playerDecoys.Count == 0)
		{
			if (_otherPlayers.Count > 0)
			{
				GameObject output = GameUtil.PlayerObject;
				// Squared distances order the candidates the same as real distances without a
				// square root. On ties the earlier candidate is kept, with the local player first.
				float outputDist = (output.transform.position - requestSource.position).sqrMagnitude;

				foreach (GameObject player in _otherPlayers)
				{
					float playerDist = (player.transform.position - requestSource.position).sqrMagnitude;
					if (playerDist < outputDist)
					{
						outputDist = playerDist;
						output = player;
					}
				}

				return output;
			}
			return GameUtil.PlayerObject;
		}

		float minDist = float.MaxValue;
		GameObject minObject = null;

		foreach (GameObject playerDecoy in _playerDecoys)
		{
			float dist = (playerDecoy.transform.position - requestSource.position).sqrMagnitude;
			if (dist < minDist)
			{
				minDist = dist;
				minObject = playerDecoy;
			}
		}

		return minObject != null ? minObject : GameUtil.PlayerObject;
	}
}
