/*
 * Steers the attached system's particles toward _target each physics step. Each velocity moves
 * toward _maxSpeed along the direction to the target, by at most _acceleration times the step
 * time.
 */
using UnityEngine;

public class ParticlesAttractor : MonoBehaviour 
{
    public Transform _target;
    public float _maxSpeed;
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
            // A particle's point is taken as the system's position plus the particle's stored
            // position.
            particles[i].velocity = Vector3.MoveTowards(particles[i].velocity, (_target.position - ps.transform.position - particles[i].position).normalized * _maxSpeed, _acceleration * Time.deltaTime);

            i++;
        }

        // Apply the particle changes to the particle system
        ps.SetParticles(particles, ps.particleCount);
    }
}
