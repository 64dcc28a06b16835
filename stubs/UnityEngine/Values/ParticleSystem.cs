// Stand-in for the UnityEngine engine (ParticleSystem); not the engine's code.
// Holds its particles and play state; nothing is simulated or drawn.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class ParticleSystem : Component
    {
        public struct Particle
        {
            public Vector3 position;
            public Vector3 velocity;
        }

        private readonly List<Particle> _particles = new List<Particle>();
        private bool _playing;
        private bool _paused;

        public int particleCount { get { return _particles.Count; } }

        public void Play() { Play(true); }
        public void Play(bool withChildren)
        {
            if (!_playing || _paused)
            {
                _playing = true;
                _paused = false;
            }
            if (withChildren) ForChildren(p => p.Play(false));
        }

        public void Stop() { Stop(true); }
        public void Stop(bool withChildren)
        {
            _playing = false;
            _paused = false;
            if (withChildren) ForChildren(p => p.Stop(false));
        }

        public int GetParticles(Particle[] particles)
        {
            int n = Math.Min(particles.Length, _particles.Count);
            for (int i = 0; i < n; i++) particles[i] = _particles[i];
            return n;
        }

        public void SetParticles(Particle[] particles, int size)
        {
            _particles.Clear();
            for (int i = 0; i < size && i < particles.Length; i++) _particles.Add(particles[i]);
        }

        private void ForChildren(Action<ParticleSystem> action)
        {
            foreach (ParticleSystem p in GetComponentsInChildren<ParticleSystem>())
            {
                if (!ReferenceEquals(p, this)) action(p);
            }
        }
    }
}
