/*
 * Reports through ChangedFloorType whenever the overlapped collider's tag or layer differs from
 * the last one reported. A tag missing from the floor type mapping is reported as the mapping's
 * OTHER entry.
 */
using UnityEngine;

public class FloorTagWatcher : MonoBehaviour
{
	private string _lastColliderTag = "Untagged";
	/// <summary>
	/// A value of -1 matches no real layer, so the first contact always reports.
	/// </summary>
	private int _lastColliderLayer = -1;
	private Collider2D _lastCollider;
	public ActionDelegate<System.Action<string, int>> ChangedFloorType = new
	 ActionDelegate<System.Action<string, int>>();

	void OnTriggerEnter2D(Collider2D collision)
	{
		CheckForFloorChange(collision);
	}

	void OnTriggerStay2D(Collider2D collision)
	{
		// Stay runs every physics step, so this rechecks only when a different collider is
		// reported.
		if (_lastCollider != collision)
		{
			CheckForFloorChange(collision);
			_lastCollider = collision;
		}
	}

	void CheckForFloorChange(Collider2D collision)
	{
		if (ChangedFloorType != null)
		{
			int currentLayer = collision.gameObject.layer;
			// Compares tag hash codes; an unchanged tag and layer send nothing.
			if (collision.gameObject.tag.GetHashCode() != _lastColliderTag.GetHashCode() ||
			 currentLayer != _lastColliderLayer)
			{
				if (GameUtil.FloorTypeNameMapping.ContainsValue(collision.gameObject.tag))
				{
					ActionDelegateOverride.Invoke(ChangedFloorType, collision.gameObject.tag, currentLayer);
				}
				else
				{
                    string otherString;
                    GameUtil.FloorTypeNameMapping.TryGetValue(FloorType.OTHER, out otherString);
                    ActionDelegateOverride.Invoke(ChangedFloorType, otherString, collision.gameObject.layer);
                }
				_lastColliderTag = collision.gameObject.tag;
				_lastColliderLayer = currentLayer;
			}
		}
	}
}
