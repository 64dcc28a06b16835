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
            public float remainingLifetime;
            public float startLifetime;
            public float startSize;
            public float rotation;
            public Color32 startColor;
        }

        // Authored settings.
        public float duration = 5f;
        public bool loop = true;
        public bool playOnAwake = true;

        private readonly List<Particle> _particles = new List<Particle>();
        private bool _playing;
        private bool _paused;
        private float _startTime;

        public bool isPlaying
        {
            get
            {
                if (!_playing) return false;
                if (!loop && !_paused && Time.time - _startTime >= duration) _playing = false;
                return _playing;
            }
        }

        public bool isEmitting { get { return isPlaying && !_paused; } }
        public bool isPaused { get { return _paused; } }
        public bool isStopped { get { return !isPlaying && !_paused; } }

        public int particleCount { get { return _particles.Count; } }

        public void Play() { Play(true); }
        public void Play(bool withChildren)
        {
            if (!_playing || _paused)
            {
                if (!_paused) _startTime = Time.time;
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

        public void Pause() { Pause(true); }
        public void Pause(bool withChildren)
        {
            if (_playing) _paused = true;
            if (withChildren) ForChildren(p => p.Pause(false));
        }

        public void Clear() { Clear(true); }
        public void Clear(bool withChildren)
        {
            _particles.Clear();
            if (withChildren) ForChildren(p => p.Clear(false));
        }

        public void Emit(int count)
        {
            Vector3 at = transform != null ? transform.position : Vector3.zero;
            for (int i = 0; i < count; i++)
            {
                Particle p = new Particle();
                p.position = at;
                p.startSize = 1f;
                p.startColor = Color.white;
                _particles.Add(p);
            }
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
