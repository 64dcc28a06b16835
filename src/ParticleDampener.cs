/*
 * Each physics step, slows the attached system's particles toward zero velocity by _acceleration
 * per second. The particles are read and written back through a reusable buffer of 1000 slots.
 */
using UnityEngine;

public class ParticleDampener : MonoBehaviour {
    public float _acceleration;
    ParticleSystem ps;
    ParticleSystem.Particle[] particles = new ParticleSystem.Particle[1000];

    void OnEnable()
    {
        ps = GetComponent<ParticleSystem>();
    }

    void FixedUpdate()
    {
        ps.GetParticles(particles);

        int i = 0;
        while (i < ps.particleCount)
        {

            particles[i].velocity = Vector3.MoveTowards(particles[i].velocity, Vector3.zero, _acceleration * Time.deltaTime);

            i++;
        }

        // Apply the particle changes to the particle system
        ps.SetParticles(particles, ps.particleCount);
    }

}
