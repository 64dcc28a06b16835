/*
 * Marks the root of a room-bundle scene; in play mode an active bundle outside the active scene is
 * warned about and deactivated, and every bundle moves to 10000 on each axis in Awake.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;

[Serializable]
public class RoomBundleHeader
{
	public string roomSceneName;
	public RoomDefinition definition;
}

public class RoomBundle : MonoBehaviour
{
	public GameObject _headersHolder;
	[NonSerialized]
	public bool _testMode;
	[HideInInspector]
	public bool _isClaimedByGenerator = false;
	
	void Awake()
	{
		if (Application.isPlaying && gameObject.activeSelf && gameObject.scene != SceneManager.GetActiveScene())
		{
			Debug.LogWarning("Room bundle " + gameObject.scene.name + " is active, please deactivate it");
			gameObject.SetActive(false);
		}
		
		transform.position = Vector3.one * 10000;
	}
}
