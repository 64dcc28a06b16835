// Stand-in for the UnityEngine engine (Animator, Animation, AnimationClip); not the engine's code.
// Nothing is animated; states, parameters and play time are kept and advance with frame time.
using System;
using System.Collections.Generic;
using System.Text;

namespace UnityEngine
{
    public class AnimationClip : Object
    {
        public float length;
        public WrapMode wrapMode = WrapMode.Default;

        public AnimationClip() { name = ""; }
    }

    public class RuntimeAnimatorController : Object
    {
        public AnimationClip[] animationClips = new AnimationClip[0];

        public RuntimeAnimatorController() { name = ""; }
    }

    public struct AnimatorStateInfo
    {
        internal float m_NormalizedTime;

        public float normalizedTime { get { return m_NormalizedTime; } }
    }

    public class Animator : Behaviour
    {
        public RuntimeAnimatorController runtimeAnimatorController;
        public float speed = 1f;

        private readonly Dictionary<int, bool> _bools = new Dictionary<int, bool>();
        private readonly Dictionary<int, string> _stateNames = new Dictionary<int, string>();
        private int _stateHash;
        private float _normalizedTime;

        public static int StringToHash(string name)
        {
            uint crc = 0xFFFFFFFFu;
            foreach (byte b in Encoding.UTF8.GetBytes(name ?? ""))
            {
                crc ^= b;
                for (int k = 0; k < 8; k++) crc = (crc & 1) != 0 ? 0xEDB88320u ^ (crc >> 1) : crc >> 1;
            }
            return (int)(crc ^ 0xFFFFFFFFu);
        }

        /// <summary>
        /// SetBool only stores the value under the name's hash, and nothing here reads it back, so
        /// parameters never change the state, unlike Unity, where the controller's transitions act
        /// on them.
        /// </summary>
        public void SetBool(string name, bool value) { _bools[StringToHash(name)] = value; }

        public void Play(string stateName) { Play(stateName, -1, float.NegativeInfinity); }
        public void Play(string stateName, int layer, float normalizedTime)
        {
            int h = StringToHash(stateName);
            _stateNames[h] = stateName;
            Play(h, layer, normalizedTime);
        }
        public void Play(int stateNameHash, int layer, float normalizedTime)
        {
            bool same = stateNameHash == _stateHash;
            _stateHash = stateNameHash;
            if (!float.IsNegativeInfinity(normalizedTime)) _normalizedTime = normalizedTime;
            else if (!same) _normalizedTime = 0f;
        }

        /// <summary>
        /// layerIndex is ignored and the one shared state is reported, unlike Unity, which keeps a
        /// separate current state for each layer.
        /// </summary>
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            AnimatorStateInfo info = new AnimatorStateInfo();
            info.m_NormalizedTime = _normalizedTime;
            return info;
        }

        // The state's clip is the controller's clip of the same name, if there is one.
        private AnimationClip CurrentClip()
        {
            string stateName;
            if (runtimeAnimatorController == null || !_stateNames.TryGetValue(_stateHash, out stateName)) return null;
            foreach (AnimationClip c in runtimeAnimatorController.animationClips)
            {
                if (c != null && c.name == stateName) return c;
            }
            return null;
        }

        private void Update()
        {
            AnimationClip clip = CurrentClip();
            if (clip != null && clip.length > 0f) _normalizedTime += speed * Time.deltaTime / clip.length;
        }
    }

    public class AnimationState
    {
        public AnimationClip clip;
        public float time;
        public float speed = 1f;
        public bool enabled;
        public WrapMode wrapMode;

        public float length { get { return clip != null ? clip.length : 0f; } }
    }

    public class Animation : Behaviour
    {
        public AnimationClip clip;
        public bool playAutomatically = true;
        public WrapMode wrapMode = WrapMode.Default;
        [SerializeField] private AnimationClip[] m_Animations = new AnimationClip[0];
        private readonly Dictionary<string, AnimationState> _states = new Dictionary<string, AnimationState>();

        private AnimationState GetState(string name)
        {
            AnimationState s;
            if (_states.TryGetValue(name, out s)) return s;
            AnimationClip found = null;
            foreach (AnimationClip c in m_Animations)
            {
                if (c != null && c.name == name) { found = c; break; }
            }
            if (found == null && clip != null && clip.name == name) found = clip;
            if (found == null) return null;
            s = new AnimationState();
            s.clip = found;
            s.wrapMode = found.wrapMode != WrapMode.Default ? found.wrapMode : wrapMode;
            _states[name] = s;
            return s;
        }

        public bool Play(string animation)
        {
            AnimationState s = GetState(animation);
            if (s == null) return false;
            foreach (AnimationState other in _states.Values) other.enabled = false;
            s.time = 0f;
            s.enabled = true;
            return true;
        }

        public bool isPlaying
        {
            get
            {
                foreach (AnimationState s in _states.Values) if (s.enabled) return true;
                return false;
            }
        }

        private void OnEnable()
        {
            if (playAutomatically && clip != null && !isPlaying) Play(clip.name);
        }

        private void Update()
        {
            foreach (AnimationState s in _states.Values)
            {
                if (!s.enabled) continue;
                s.time += Time.deltaTime * s.speed;
                bool keeps = s.wrapMode == WrapMode.Loop || s.wrapMode == WrapMode.PingPong || s.wrapMode == WrapMode.ClampForever;
                if (!keeps && s.time >= s.length)
                {
                    s.enabled = false;
                    s.time = 0f;
                }
            }
        }
    }
}
