using UnityEngine;

/// <summary>
/// Turns this object off on the next level change; it stays off until something enables it again.
/// </summary>
public class DisableOnLoading : MonoBehaviour
{
	private void OnEnable()
	{
		// Subscribe to the change level event
		LevelLoader.GetInstance().LevelChanged += DisableSelf;
	}

	private void OnDisable()
	{
		// Unsubscribe from the change level event
		LevelLoader.GetInstance().LevelChanged -= DisableSelf;
	}

	private void DisableSelf()
	{
		gameObject.SetActive(false);
	}
}
