/*
 * Plays the particle system while this component is enabled and stops it on disable. By default,
 * the system's GameObject is first switched off and on again so it restarts from scratch.
 */
using UnityEngine;

public class ToggleParticleSystemOnEnable : MonoBehaviour
{
    public ParticleSystem _particleSystem;
    public bool _resetParticleSystemOnStart = true;

    private void OnEnable()
    {
        if (_resetParticleSystemOnStart)
        {
            _particleSystem.gameObject.SetActive(false);
            _particleSystem.gameObject.SetActive(true);
        }

        _particleSystem.Play();
    }

    private void OnDisable()
    {
        _particleSystem.Stop();
    }
}
