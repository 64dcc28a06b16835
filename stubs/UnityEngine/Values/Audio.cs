// Stand-in for the UnityEngine engine (AudioSource, AudioClip, AudioListener, mixers); not the engine's code.
// No sound is made. A source plays for its clip's length in real time (slowed or sped by pitch,
// held while paused or while the listener is paused), so isPlaying and time behave as the game expects.
using System;
using System.Collections.Generic;
using UnityEngine.Audio;

namespace UnityEngine
{
    public enum AudioClipLoadType { DecompressOnLoad = 0 }

    public class AudioClip : Object
    {
        [SerializeField] private int m_Samples;
        [SerializeField] private int m_Frequency = 44100;
        [SerializeField] private int m_Channels = 2;
        public AudioClipLoadType loadType = AudioClipLoadType.DecompressOnLoad;
        private float[] _data;

        public int samples { get { return m_Samples; } }
        public int frequency { get { return m_Frequency; } }
        public float length { get { return m_Frequency > 0 ? (float)m_Samples / m_Frequency : 0f; } }

        // Interleaved samples; a clip with no sound data reads as silence.
        public bool GetData(float[] data, int offsetSamples)
        {
            int ch = Math.Max(1, m_Channels);
            for (int i = 0; i < data.Length; i++)
            {
                int at = offsetSamples * ch + i;
                data[i] = _data != null && at >= 0 && at < _data.Length ? _data[at] : 0f;
            }
            return true;
        }

        /// <summary>
        /// stream is ignored and no sample buffer is made, so GetData gives silence; in Unity,
        /// stream chooses a streamed clip.
        /// </summary>
        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            AudioClip c = new AudioClip();
            c.name = name;
            c.m_Samples = lengthSamples;
            c.m_Channels = channels;
            c.m_Frequency = frequency;
            return c;
        }
    }

    public class AudioListener : Behaviour
    {
        private static bool s_Paused;
        private static float s_PausedSince;
        private static float s_PausedTotal;

        /// <summary>
        /// volume is only stored, and no source here reads it, while in Unity it scales all audio
        /// that is heard.
        /// </summary>
        public static float volume = 1f;

        public static bool pause
        {
            get { return s_Paused; }
            set
            {
                if (value == s_Paused) return;
                if (value) s_PausedSince = Time.unscaledTime;
                else s_PausedTotal += Time.unscaledTime - s_PausedSince;
                s_Paused = value;
            }
        }

        // Real time during which the listener has not been paused.
        internal static float UnpausedClock
        {
            get { return Time.unscaledTime - s_PausedTotal - (s_Paused ? Time.unscaledTime - s_PausedSince : 0f); }
        }
    }

    public class AudioSource : Behaviour
    {
        [SerializeField] private AudioClip m_Clip;
        public float volume = 1f;
        public float pitch = 1f;
        public bool loop;
        public bool playOnAwake = true;
        public int priority = 128;
        public float spatialBlend;
        public float panStereo;
        public bool ignoreListenerVolume;
        public AudioMixerGroup outputAudioMixerGroup;
        [SerializeField] private bool m_IgnoreListenerPause;

        private bool _playing;
        private bool _paused;
        private float _position;
        private float _delay;
        private float _lastClock;
        private readonly List<float> _oneShotsLeft = new List<float>();

        public AudioClip clip
        {
            get { return m_Clip; }
            set
            {
                Advance();
                m_Clip = value;
            }
        }

        public bool ignoreListenerPause
        {
            get { return m_IgnoreListenerPause; }
            set
            {
                Advance();
                m_IgnoreListenerPause = value;
                _lastClock = Clock;
            }
        }

        private float Clock { get { return m_IgnoreListenerPause ? Time.unscaledTime : AudioListener.UnpausedClock; } }

        // Moves playback on by the real time passed since the last look.
        private void Advance()
        {
            float now = Clock;
            float dt = now - _lastClock;
            _lastClock = now;
            if (dt <= 0f || _paused) return;
            float rate = Math.Abs(pitch);
            for (int i = _oneShotsLeft.Count - 1; i >= 0; i--)
            {
                _oneShotsLeft[i] -= dt * rate;
                if (_oneShotsLeft[i] <= 0f) _oneShotsLeft.RemoveAt(i);
            }
            if (!_playing) return;
            if (_delay > 0f)
            {
                float used = Math.Min(_delay, dt);
                _delay -= used;
                dt -= used;
            }
            if (dt <= 0f) return;
            _position += dt * rate;
            float len = m_Clip != null ? m_Clip.length : 0f;
            if (loop)
            {
                if (len > 0f) _position %= len;
                else _position = 0f;
            }
            else if (_position >= len)
            {
                _playing = false;
                _position = 0f;
            }
        }

        public bool isPlaying
        {
            get
            {
                Advance();
                return !_paused && (_playing || _oneShotsLeft.Count > 0);
            }
        }

        public float time
        {
            get { Advance(); return _position; }
            set
            {
                Advance();
                float len = m_Clip != null ? m_Clip.length : 0f;
                _position = Mathf.Clamp(value, 0f, len);
            }
        }

        public int timeSamples
        {
            get { return m_Clip != null ? (int)(time * m_Clip.frequency) : 0; }
        }

        public void Play() { PlayDelayed(0f); }

        public void PlayDelayed(float delay)
        {
            Advance();
            if (m_Clip == null) return;
            _playing = true;
            _paused = false;
            _position = 0f;
            _delay = Math.Max(0f, delay);
            _lastClock = Clock;
        }

        public void PlayOneShot(AudioClip clip) { PlayOneShot(clip, 1f); }
        /// <summary>
        /// volumeScale is ignored because nothing is mixed, unlike Unity, where it scales this
        /// one-shot's volume.
        /// </summary>
        public void PlayOneShot(AudioClip clip, float volumeScale)
        {
            Advance();
            if (clip == null) return;
            _oneShotsLeft.Add(clip.length);
        }

        public void Stop()
        {
            Advance();
            _playing = false;
            _paused = false;
            _position = 0f;
            _delay = 0f;
            _oneShotsLeft.Clear();
        }

        public void Pause()
        {
            Advance();
            if (_playing) _paused = true;
        }

        private void OnEnable()
        {
            _lastClock = Clock;
            if (playOnAwake && m_Clip != null) Play();
        }

        private void OnDisable() { Stop(); }
    }
}

namespace UnityEngine.Audio
{
    public class AudioMixer : Object
    {
        private readonly Dictionary<string, float> _params = new Dictionary<string, float>();
        private readonly List<AudioMixerGroup> _groups = new List<AudioMixerGroup>();

        public AudioMixer() { name = ""; }

        /// <summary>
        /// Any non-null name is accepted and stored, unlike Unity, which returns false when the
        /// mixer has no exposed parameter of that name.
        /// </summary>
        public bool SetFloat(string name, float value)
        {
            if (name == null) return false;
            _params[name] = value;
            return true;
        }

        /// <summary>
        /// Only names already given to SetFloat are found here, unlike Unity, which also reports
        /// the current value of an exposed parameter that was never set.
        /// </summary>
        public bool GetFloat(string name, out float value)
        {
            return _params.TryGetValue(name ?? "", out value);
        }

        public AudioMixerGroup AddGroup(string groupName)
        {
            AudioMixerGroup g = new AudioMixerGroup(this, groupName);
            _groups.Add(g);
            return g;
        }
    }

    public class AudioMixerGroup : Object
    {
        [SerializeField] private AudioMixer m_AudioMixer;

        public AudioMixerGroup() { name = ""; }
        internal AudioMixerGroup(AudioMixer mixer, string groupName) { m_AudioMixer = mixer; name = groupName; }

        public AudioMixer audioMixer { get { return m_AudioMixer; } }
    }
}
