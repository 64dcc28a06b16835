/*
 * Keeps one lazily created cache of room-bundle scenes and of rooms by path, shared by generation
 * code. LoadBundle only starts an additive scene load; when Unity reports the scene loaded, the
 * cache waits until end of frame, then looks for a RoomBundle among its root objects and files it
 * under the scene name. UseBundleCache and FreeBundleCache count users, and when the count returns
 * to zero the bundle scenes are unloaded and the room cache cleared.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

[ExecuteInEditMode]
public class RoomBundleCache : MonoBehaviour
{
	private Dictionary<string, RoomBundle> _cache = new Dictionary<string, RoomBundle>();
	private Dictionary<string, RoomDefinition> _roomCache = new Dictionary<string, RoomDefinition>();
	
	private int _bundleUses;
	private Scene _lastLoadedScene;
	
	private static RoomBundleCache _instance;
	// Cache instance to save generation time
	public static RoomBundleCache GetInstance()
	{
		// In edit mode the object gets DontSave so it is not written into the scene; in play mode
		// it survives scene loads.
		if (_instance == null || _instance.gameObject == null)
		{
			GameObject theObject = new GameObject();
			theObject.name = "RoomBundleCache";
			if (!Application.isPlaying)
			{
				theObject.hideFlags = HideFlags.DontSave;
			}
			else
			{
				GameObject.DontDestroyOnLoad(theObject);
			}
			_instance = theObject.AddComponent<RoomBundleCache>();
			_instance.RegisterListener();
		}
		return _instance;
	}

	private void OnSceneLoaded(Scene scene, LoadSceneMode mode)
	{
		_lastLoadedScene = scene;
	}

	public Scene lastLoadedScene
	{
		get
		{
			return _lastLoadedScene;
		}
	}
	
	private void RegisterListener()
	{
		SceneManager.sceneLoaded += OnLevelFinishedLoading;
	}

	void OnDestroy()
	{
		_instance = null;
		UnloadCachedBundles();
		SceneManager.sceneLoaded -= OnLevelFinishedLoading;
	}
	
	private void OnLevelFinishedLoading(Scene scene, LoadSceneMode mode)
	{
		StartCoroutine(AddLoadedBundleRooms(scene));
		_lastLoadedScene = scene;
	}
	
	private void ProcessNewScene(Scene scene)
	{
		// Nothing is collected once the coordinator reports generation finished, or for a scene
		// that is no longer loaded.
		if (GenerationCoordinator.GetInstance().IsGenerationFinished() || !scene.isLoaded)
		{
			return;
		}
		bool success = false;
		foreach (GameObject gameObject in scene.GetRootGameObjects())
		{
			RoomBundle bundle = gameObject.GetComponent<RoomBundle>();
			if (bundle != null)
			{
				AddRoomBundle(bundle);
				success = true;
				break;
			}
			else
			{
				// A root without a RoomBundle can still end the search when the RoomDefinition
				// that GetComponent returns has an empty headerOfScene; no bundle is added then.
				RoomDefinition sceneDiscoverer = GetComponent<RoomDefinition>();
				if (sceneDiscoverer != null)
				{
					if (sceneDiscoverer.headerOfScene == string.Empty || sceneDiscoverer.headerOfScene == string.Empty)
					{
						success = true;
						break;
					}
				}
			}
		}
		if (!success)
		{
			Debug.LogWarning("Room bundle hard to find in " + scene.name + " please move to root of scene");
			foreach (GameObject gameObject in scene.GetRootGameObjects())
			{
				RoomBundle bundle = gameObject.GetComponentInChildren<RoomBundle>(true);
				if (bundle != null)
				{
					AddRoomBundle(bundle);
					success = true;
					break;
				}
			}
		}
	}
	
	IEnumerator AddLoadedBundleRooms(Scene scene)
	{
		yield return new WaitForEndOfFrame();
		ProcessNewScene(scene);
	}

	#region Bundle Handling

	public void UseBundleCache()
	{
		_bundleUses++;
	}

	public void FreeBundleCache()
	{
		_bundleUses--;
		if (_bundleUses == 0)
		{
			UnloadCachedBundles();
		}
	}
	
	private void UnloadCachedBundles()
	{
		// Only scenes are unloaded here; _cache keeps its keys, and an entry whose bundle was
		// destroyed is dropped by LoadBundle on the next request.
		foreach (string roomBundleName in _cache.Keys)
		{
			if (Application.isPlaying)
			{
				Scene theScene = SceneManager.GetSceneByName(roomBundleName);
				
				if (theScene.IsValid())
				{
					SceneManager.UnloadSceneAsync(theScene.name);
				}
			}
		}
		_roomCache.Clear();
	}
	
	public AsyncOperation LoadBundle(string roomBundleName)
	{
		// Only the last path segment is used as the scene name, which is also the cache key.
		string[] split = roomBundleName.Split('/');
		roomBundleName = split[split.Length - 1];
		if (ContainsBundle(roomBundleName))
		{
			// Unity's null test catches a bundle destroyed with its unloaded scene, so the stale
			// key is removed and the scene loaded again.
			if (_cache[roomBundleName] == null)
			{
				_cache.Remove(roomBundleName);
			}
		}
		// Always returns null; callers get the bundle later through GetBundle, once the load event
		// has been processed.
		if (!ContainsBundle(roomBundleName))
		{
			if (Application.isPlaying)
			{
				SceneManager.LoadScene(roomBundleName, LoadSceneMode.Additive);
				return null;
			}
			return null;
		}
		
		return null;
	}
	
	public void AddRoomBundle(RoomBundle bundle)
	{
		if (!_cache.ContainsKey(bundle.gameObject.scene.name))
		{
			_cache.Add(bundle.gameObject.scene.name, bundle);
			System.GC.Collect();

			if (Application.isPlaying)
			{
				bundle.transform.parent = transform;
			}
		}
		else
		{
			// Keys are scene names, so a second bundle from a scene with the same name is ignored.
			Debug.LogWarning("Trying to add a bundle named " + bundle.gameObject.scene.name + " twice");
		}
	}
	
	public RoomBundle GetBundle(string bundleName)
	{
		// Strips the path as LoadBundle does, so Bundles/Cave looks up Cave; ContainsBundle does
		// not strip and expects the bare name.
		string[] split = bundleName.Split('/');
		bundleName = split[split.Length - 1];
		if (_cache.ContainsKey(bundleName))
		{
			return _cache[bundleName];
		}
		return null;
	}
	
	public bool ContainsBundle(string bundleName)
	{
		return _cache.ContainsKey(bundleName);
	}
	
	public int NumberCachedBundles()
	{
		return _cache.Count;
	}

	public string GetBundlesNames()
	{
		string bundleNames = string.Empty;
		foreach (string name in _cache.Keys)
		{
			bundleNames += name + "|";
		}
		
		return bundleNames;
	}
	#endregion
	#region Room Handling
	public void AddRoomCache(string roomPath, RoomDefinition room)
	{
		if (!_roomCache.ContainsKey(roomPath))
		{
			_roomCache.Add(roomPath, room);
		}
	}
	
	public RoomDefinition GetRoomCache(string roomPath)
	{
		if (roomPath == null)
		{
			return null;
		}
		if (_roomCache.ContainsKey(roomPath))
		{
			return _roomCache[roomPath];
		}
		return null;
	}
	#endregion
}
