/*
 * Marks a loaded level scene and reports it to the LevelLoader. Awake registers it as the current
 * level. Start wires each transition trigger to relay its collisions back here, then calls
 * UpdateLevel to place the player. Entering a relayed trigger looks up that trigger's define and
 * asks the loader to load the define's scene at the named start point. The level name is the name
 * of the scene that holds this object.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;

public class LevelSettings : BaseOnCollide
{
	[Serializable]
	public class LevelTransitionDefine
	{
		public string transitionScene;
		public string transitionName;
		public Collider2D transitionTrigger;
		public Transform transitionStartPoint;
		public bool disableAutomaticLayer = false;
	}

	public GameObject _startPoint;
	public List<LevelTransitionDefine> _transitionDefines = new List<LevelTransitionDefine>();
	public List<tk2dSpriteCollectionData> _usedSpriteCollections = new List<tk2dSpriteCollectionData>();

	private Transform _spawnedObjectsHolder;

	private void Reset()
	{
		gameObject.tag = "Level";
	}

	private void Awake()
	{
		LevelLoader.GetInstance().SetCurrentLevel(this);
	}

	private void Start()
	{
		foreach (LevelTransitionDefine def in _transitionDefines)
		{
			// Triggers that already carry a relay are skipped, so a trigger listed twice is wired
			// only once.
			if (def.transitionTrigger != null && def.transitionTrigger.gameObject.GetComponent<RelayTriggerToBaseOnCollide>() == null)
			{
				RelayTriggerToBaseOnCollide relay = def.transitionTrigger.gameObject.AddComponent<RelayTriggerToBaseOnCollide>();
				relay.relayTarget = gameObject;

				if (!def.disableAutomaticLayer)
				{
					//Trigger layer automatically.
					def.transitionTrigger.gameObject.layer = 13;
				}
				def.transitionTrigger.isTrigger = true;
			}
		}

		LevelLoader.GetInstance().UpdateLevel(this);
	}

	public void InitSprites()
	{
		for (int i = 0; i < _usedSpriteCollections.Count; i++)
		{
			if (_usedSpriteCollections[i] != null)
			{
				_usedSpriteCollections[i].Init();
			}
		}

		// Clearing the list makes later calls do nothing, so each collection is initialized by
		// this method at most once per instance.
		_usedSpriteCollections.Clear();
	}
	protected override void InternalRelayedOnTriggerEnter2D(Collider2D other, Collider2D self)
	{
		// First throws if no define uses this trigger; relays are added only to triggers from the
		// list.
		LevelTransitionDefine def = _transitionDefines.First(d => self == d.transitionTrigger);
		LevelLoader.GetInstance().CleanLoadLevel(def.transitionScene, def.transitionName);
	}

	public void AssignToCurrentLevel(Transform assignedTransform)
	{
		// Unparented first, because Unity moves only root objects between scenes.
		assignedTransform.transform.parent = null;
		SceneManager.MoveGameObjectToScene(assignedTransform.gameObject, gameObject.scene);
	}

	public string levelName
	{
		get
		{
			return gameObject.scene.name;
		}
	}
}
