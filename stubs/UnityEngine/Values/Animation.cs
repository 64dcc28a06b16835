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
        public float frameRate = 60f;
        public WrapMode wrapMode = WrapMode.Default;
        public bool legacy;

        public AnimationClip() { name = ""; }
    }

    public class RuntimeAnimatorController : Object
    {
        public AnimationClip[] animationClips = new AnimationClip[0];

        public RuntimeAnimatorController() { name = ""; }
    }

    public struct AnimatorStateInfo
    {
        internal int m_FullPath;
        internal int m_Name;
        internal int m_Tag;
        internal float m_NormalizedTime;
        internal float m_Length;
        internal float m_Speed;
        internal bool m_Loop;

        public int fullPathHash { get { return m_FullPath; } }
        public int shortNameHash { get { return m_Name; } }
        public int nameHash { get { return m_FullPath; } }
        public int tagHash { get { return m_Tag; } }
        public float normalizedTime { get { return m_NormalizedTime; } }
        public float length { get { return m_Length; } }
        public float speed { get { return m_Speed; } }
        public bool loop { get { return m_Loop; } }

        public bool IsName(string name)
        {
            int h = Animator.StringToHash(name);
            return h == m_FullPath || h == m_Name;
        }

        public bool IsTag(string tag) { return Animator.StringToHash(tag) == m_Tag; }
    }

    public class Animator : Behaviour
    {
        public RuntimeAnimatorController runtimeAnimatorController;
        public float speed = 1f;
        public bool applyRootMotion;

        private readonly Dictionary<int, float> _floats = new Dictionary<int, float>();
        private readonly Dictionary<int, int> _ints = new Dictionary<int, int>();
        private readonly Dictionary<int, bool> _bools = new Dictionary<int, bool>();
        private readonly HashSet<int> _triggers = new HashSet<int>();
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

        public bool isInitialized { get { return runtimeAnimatorController != null; } }

        public void SetFloat(string name, float value) { _floats[StringToHash(name)] = value; }
        public void SetFloat(int id, float value) { _floats[id] = value; }
        public float GetFloat(string name) { return GetFloat(StringToHash(name)); }
        public float GetFloat(int id) { float v; return _floats.TryGetValue(id, out v) ? v : 0f; }

        public void SetInteger(string name, int value) { _ints[StringToHash(name)] = value; }
        public void SetInteger(int id, int value) { _ints[id] = value; }
        public int GetInteger(string name) { return GetInteger(StringToHash(name)); }
        public int GetInteger(int id) { int v; return _ints.TryGetValue(id, out v) ? v : 0; }

        public void SetBool(string name, bool value) { _bools[StringToHash(name)] = value; }
        public void SetBool(int id, bool value) { _bools[id] = value; }
        public bool GetBool(string name) { return GetBool(StringToHash(name)); }
        public bool GetBool(int id) { bool v; return _bools.TryGetValue(id, out v) && v; }

        public void SetTrigger(string name) { _triggers.Add(StringToHash(name)); }
        public void SetTrigger(int id) { _triggers.Add(id); }
        public void ResetTrigger(string name) { _triggers.Remove(StringToHash(name)); }
        public void ResetTrigger(int id) { _triggers.Remove(id); }
        public bool IsTriggerSet(string name) { return _triggers.Contains(StringToHash(name)); }

        public void Play(string stateName) { Play(stateName, -1, float.NegativeInfinity); }
        public void Play(string stateName, int layer) { Play(stateName, layer, float.NegativeInfinity); }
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

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            AnimatorStateInfo info = new AnimatorStateInfo();
            info.m_FullPath = _stateHash;
            info.m_Name = _stateHash;
            info.m_NormalizedTime = _normalizedTime;
            AnimationClip clip = CurrentClip();
            info.m_Length = clip != null ? clip.length : 0f;
            info.m_Loop = clip != null && (clip.wrapMode == WrapMode.Loop || clip.wrapMode == WrapMode.PingPong);
            info.m_Speed = 1f;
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
        public string name;
        public float time;
        public float speed = 1f;
        public bool enabled;
        public WrapMode wrapMode;
        public float weight = 1f;

        public float length { get { return clip != null ? clip.length : 0f; } }
        public float normalizedTime
        {
            get { return length > 0f ? time / length : 0f; }
            set { time = value * length; }
        }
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
            s.name = name;
            s.wrapMode = found.wrapMode != WrapMode.Default ? found.wrapMode : wrapMode;
            _states[name] = s;
            return s;
        }

        public AnimationState this[string name] { get { return GetState(name); } }

        public void AddClip(AnimationClip clip, string newName)
        {
            List<AnimationClip> list = new List<AnimationClip>(m_Animations);
            AnimationClip named = clip;
            list.Add(named);
            m_Animations = list.ToArray();
            AnimationState s = new AnimationState();
            s.clip = clip;
            s.name = newName;
            s.wrapMode = clip.wrapMode != WrapMode.Default ? clip.wrapMode : wrapMode;
            _states[newName] = s;
        }

        public int GetClipCount() { return m_Animations.Length; }

        public bool Play() { return clip != null && Play(clip.name); }

        public bool Play(string animation)
        {
            AnimationState s = GetState(animation);
            if (s == null) return false;
            foreach (AnimationState other in _states.Values) other.enabled = false;
            s.time = 0f;
            s.enabled = true;
            return true;
        }

        public void Stop()
        {
            foreach (AnimationState s in _states.Values) { s.enabled = false; s.time = 0f; }
        }

        public void Stop(string name)
        {
            AnimationState s;
            if (_states.TryGetValue(name, out s)) { s.enabled = false; s.time = 0f; }
        }

        public bool isPlaying
        {
            get
            {
                foreach (AnimationState s in _states.Values) if (s.enabled) return true;
                return false;
            }
        }

        public bool IsPlaying(string name)
        {
            AnimationState s;
            return _states.TryGetValue(name, out s) && s.enabled;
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
