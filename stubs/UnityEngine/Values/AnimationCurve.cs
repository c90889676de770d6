// Stand-in for UnityEngine.AnimationCurve and Keyframe (Unity engine, not rebuilt): Evaluate interpolates
// between keys with their tangents (Hermite, as Unity does; linear tangents give straight lines) and clamps
// outside the first and last key.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Only time, value and the two tangents are kept; Unity's Keyframe also has weights and a
    /// weighted mode.
    /// </summary>
    [Serializable]
    public struct Keyframe
    {
        public float time;
        public float value;
        public float inTangent;
        public float outTangent;

        public Keyframe(float time, float value)
        {
            this.time = time;
            this.value = value;
            inTangent = 0f;
            outTangent = 0f;
        }

        public Keyframe(float time, float value, float inTangent, float outTangent)
        {
            this.time = time;
            this.value = value;
            this.inTangent = inTangent;
            this.outTangent = outTangent;
        }
    }

    [Serializable]
    public class AnimationCurve
    {
        [SerializeField]
        private List<Keyframe> m_Curve = new List<Keyframe>();

        public AnimationCurve(params Keyframe[] keys)
        {
            this.keys = keys;
        }

        public Keyframe[] keys
        {
            get => m_Curve.ToArray();
            set
            {
                m_Curve = new List<Keyframe>(value ?? new Keyframe[0]);
                m_Curve.Sort((a, b) => a.time.CompareTo(b.time));
            }
        }

        /// <summary>
        /// There is no wrap mode here, so times outside the keys always clamp; Unity can also loop
        /// or ping-pong.
        /// </summary>
        public float Evaluate(float time)
        {
            if (m_Curve.Count == 0) return 0f;
            Keyframe first = m_Curve[0], last = m_Curve[m_Curve.Count - 1];
            if (time <= first.time) return first.value;
            if (time >= last.time) return last.value;
            int i = 1;
            while (m_Curve[i].time < time) i++;
            Keyframe k0 = m_Curve[i - 1], k1 = m_Curve[i];
            float dt = k1.time - k0.time;
            if (dt <= 0f) return k1.value;
            if (float.IsInfinity(k0.outTangent) || float.IsInfinity(k1.inTangent)) return k0.value;
            float t = (time - k0.time) / dt;
            float t2 = t * t, t3 = t2 * t;
            float m0 = k0.outTangent * dt, m1 = k1.inTangent * dt;
            return (2f * t3 - 3f * t2 + 1f) * k0.value + (t3 - 2f * t2 + t) * m0 + (-2f * t3 + 3f * t2) * k1.value + (t3 - t2) * m1;
        }

        public static AnimationCurve EaseInOut(float timeStart, float valueStart, float timeEnd, float valueEnd)
        {
            if (timeStart == timeEnd) return new AnimationCurve(new Keyframe(timeStart, valueStart));
            return new AnimationCurve(new Keyframe(timeStart, valueStart, 0f, 0f), new Keyframe(timeEnd, valueEnd, 0f, 0f));
        }
    }
}
