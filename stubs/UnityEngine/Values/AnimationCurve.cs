// Stand-in for the UnityEngine engine (AnimationCurve, Keyframe, WrapMode); not the engine's code.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Once and Clamp are absent in this stub, though Unity defines both.
    /// </summary>
    public enum WrapMode
    {
        Loop = 2,
        PingPong = 4,
        Default = 0,
        ClampForever = 8
    }

    [Serializable]
    public struct Keyframe
    {
        public float time;
        public float value;
        public float inTangent;
        public float outTangent;

        public Keyframe(float time, float value) { this.time = time; this.value = value; inTangent = 0f; outTangent = 0f; }
        public Keyframe(float time, float value, float inTangent, float outTangent)
        {
            this.time = time; this.value = value; this.inTangent = inTangent; this.outTangent = outTangent;
        }
    }

    [Serializable]
    public class AnimationCurve
    {
        [SerializeField] private Keyframe[] m_Curve = new Keyframe[0];
        public WrapMode preWrapMode = WrapMode.ClampForever;
        public WrapMode postWrapMode = WrapMode.ClampForever;

        public AnimationCurve() { }
        public AnimationCurve(params Keyframe[] keys) { this.keys = keys; }

        public Keyframe[] keys
        {
            get { return (Keyframe[])m_Curve.Clone(); }
            set
            {
                Keyframe[] k = value == null ? new Keyframe[0] : (Keyframe[])value.Clone();
                Array.Sort(k, (a, b) => a.time.CompareTo(b.time));
                m_Curve = k;
            }
        }

        public int length { get { return m_Curve.Length; } }

        public float Evaluate(float time)
        {
            int n = m_Curve.Length;
            if (n == 0) return 0f;
            if (n == 1) return m_Curve[0].value;
            float start = m_Curve[0].time;
            float end = m_Curve[n - 1].time;
            float span = end - start;
            if (time < start) time = Wrap(time, start, span, preWrapMode);
            else if (time > end) time = Wrap(time, start, span, postWrapMode);
            if (time <= start) return m_Curve[0].value;
            if (time >= end) return m_Curve[n - 1].value;

            int i = 0;
            while (i < n - 2 && time >= m_Curve[i + 1].time) i++;
            Keyframe k0 = m_Curve[i];
            Keyframe k1 = m_Curve[i + 1];
            float dt = k1.time - k0.time;
            if (dt <= 0f) return k1.value;
            if (float.IsInfinity(k0.outTangent) || float.IsInfinity(k1.inTangent)) return k0.value;
            float s = (time - k0.time) / dt;
            float s2 = s * s;
            float s3 = s2 * s;
            float h00 = 2f * s3 - 3f * s2 + 1f;
            float h10 = s3 - 2f * s2 + s;
            float h01 = -2f * s3 + 3f * s2;
            float h11 = s3 - s2;
            return h00 * k0.value + h10 * dt * k0.outTangent + h01 * k1.value + h11 * dt * k1.inTangent;
        }

        private static float Wrap(float time, float start, float span, WrapMode mode)
        {
            if (span <= 0f) return start;
            if (mode == WrapMode.Loop) return start + Mathf.Repeat(time - start, span);
            if (mode == WrapMode.PingPong) return start + Mathf.PingPong(time - start, span);
            return time;
        }

        public static AnimationCurve Linear(float timeStart, float valueStart, float timeEnd, float valueEnd)
        {
            if (timeStart == timeEnd) return new AnimationCurve(new Keyframe(timeStart, valueStart));
            float tangent = (valueEnd - valueStart) / (timeEnd - timeStart);
            return new AnimationCurve(new Keyframe(timeStart, valueStart, 0f, tangent), new Keyframe(timeEnd, valueEnd, tangent, 0f));
        }
    }
}
