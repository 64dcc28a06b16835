/*
 * At start, walks the RoomCopy children collected in Reset, inactive ones included. For each copy
 * whose first child holds a RoomDefinition under an active parent, it registers the room, starts
 * distance disabling and rebuilds its recolor sprite batches, then activates every copy.
 */
using UnityEngine;

public class InitializeRoomCopies : MonoBehaviour
{
	public RoomCopy[] _roomCopies;

	void Reset()
	{
		_roomCopies = GetComponentsInChildren<RoomCopy>(true);
	}

	void Start()
	{
		for (int i = 0; i < _roomCopies.Length; i++)
		{
			RoomDefinition def = _roomCopies[i].transform.GetChild(0).GetComponent<RoomDefinition>();
			if (def != null && def.transform.parent.gameObject.activeInHierarchy)
			{
				def.RegisterToWorldList();
				def.StartDistanceDisable();
				RoomRecoloring recoloring = def.GetComponent<RoomRecoloring>();
				if (recoloring != null)
				{
					foreach (RoomRecoloring.RecolorGroup group in recoloring._recolorGroups)
					{
						foreach (tk2dStaticSpriteBatcher batch in group.spriteBatches)
						{
							if (batch != null)
							{
								batch.AwakeBuild();
							}
						}
					}
				}
			}
			_roomCopies[i].gameObject.SetActive(true);
		}
	}
}
