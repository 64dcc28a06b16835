using UnityEngine;

/// <summary>
/// A co-op player. _id is its index among the additional players (Rewired player _id + 1).
/// </summary>
public class AdditionalPlayer : MonoBehaviour
{
	public int _id;
	public bool _isActive = true;
}
