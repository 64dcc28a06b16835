/*
 * Unless it sits under a SectionGenerator, has _disableRootChange set or no current level exists,
 * Awake hands its transform to the current level's AssignToCurrentLevel.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class RoomCopy : MonoBehaviour
{
	public string _roomBundleName;
	public string _roomName;
	public bool _disableRootChange;

	[SerializeField]
	[HideInInspector]
	private GameObject _roomCopy = null;

	private void Awake()
	{
		if (GetComponentInParent<SectionGenerator>() == null && LevelLoader.GetInstance().CurrentLevel != null && !_disableRootChange)
		{
			LevelLoader.GetInstance().CurrentLevel.AssignToCurrentLevel(transform);
		}
	}
}
