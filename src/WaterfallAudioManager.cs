/*
 * Gives each registered object its own looping, non-spatial AudioSource on this manager's
 * GameObject, all playing the shared clip. Every frame it sets each source's volume from the
 * player's distance to that object's mesh bounds, and pans it by the horizontal offset. Bounds are
 * captured once at registration, so later movement of the object is not followed.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.Audio;

public class WaterfallAudioManager : MonoBehaviour
{
	public AudioClip _audioClip;
	public float _minDistance;
	public float _maxDistance;
	public float _minVolume;
	public float _maxVolume;
	public AudioMixerGroup _audioMixer;

	class BoundsAudioData
	{
		public Bounds bounds;
		public AudioSource audioSource;
		public GameObject gameObject;
	}

	List<BoundsAudioData> _boundsAudioPairs = new List<BoundsAudioData>();

	public void AddGameObject(GameObject go)
	{
		BoundsAudioData pair = new BoundsAudioData();
		var source = base.gameObject.AddComponent<AudioSource>();
		source.clip = _audioClip;
		source.volume = 0;
		source.spatialBlend = 0;
		source.loop = true;
		source.outputAudioMixerGroup = _audioMixer != null ? _audioMixer : GameUtil.audioAmbience;
		source.Play();
		pair.audioSource = source;
		// The object needs at least one MeshRenderer in its children, counting inactive ones.
		pair.bounds = go.GetComponentsInChildren<MeshRenderer>(true)[0].bounds;
		pair.gameObject = go;

		_boundsAudioPairs.Add(pair);
	}

	public void RemoveGameObject(GameObject go)
	{
		var pair = _boundsAudioPairs.Find(p => p.gameObject == go);
		if (pair != null)
		{
			_boundsAudioPairs.Remove(pair);
			if (pair.audioSource != null)
			{
				pair.audioSource.Stop();
				Destroy(pair.audioSource);
			}
		}
	}

	void Update()
	{
		foreach (BoundsAudioData pair in _boundsAudioPairs)
		{
			// The player point is moved to the bounds' depth, so only X and Y affect the distance.
			var transformPos = new Vector3(GameUtil.PlayerObject.transform.position.x, GameUtil.PlayerObject.transform.position.y, pair.bounds.center.z);
			var distance = Vector3.Distance(pair.bounds.ClosestPoint(transformPos), transformPos);
			// Lerp clamps its factor. For example, with distances 2 to 10 and volumes 1 to 0, a
			// distance of 6 gives 0.5.
			pair.audioSource.volume = Mathf.Lerp(_maxVolume, _minVolume, (distance - (_minDistance)) / (_maxDistance - _minDistance));

			// Panning is positive when the bounds' center is to the player's right, and reaches
			// full pan at _maxDistance.
			pair.audioSource.panStereo = Mathf.Clamp((pair.bounds.center.x - transformPos.x) / (_maxDistance), -1, 1);
		}
	}
}
