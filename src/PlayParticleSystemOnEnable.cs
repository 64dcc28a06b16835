/*
 * Starts the assigned particle system each time this component is enabled.
 */
using UnityEngine;

public class PlayParticleSystemOnEnable : MonoBehaviour
{
	public ParticleSystem _particleSystem;

	private void OnEnable()
	{
		_particleSystem.Play();
	}
}
