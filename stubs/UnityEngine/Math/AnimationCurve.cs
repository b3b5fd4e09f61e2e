// Stand-in for the engine's UnityEngine.AnimationCurve: keyframes evaluated linearly between them (tangents are not used).
using System;

namespace UnityEngine
{
    [Serializable]
    public struct Keyframe
    {
        public float time;
        public float value;

        public Keyframe(float time, float value)
        {
            this.time = time;
            this.value = value;
        }
    }

    [Serializable]
    public class AnimationCurve
    {
        [SerializeField] private Keyframe[] m_Keys;

        public AnimationCurve(params Keyframe[] keys)
        {
            m_Keys = keys ?? new Keyframe[0];
            Array.Sort(m_Keys, (a, b) => a.time.CompareTo(b.time));
        }

        /// <summary>The value at the time; before the first key and after the last it holds the end value, 0 with no keys.</summary>
        public float Evaluate(float time)
        {
            if (m_Keys.Length == 0) return 0f;
            if (time <= m_Keys[0].time) return m_Keys[0].value;
            for (var i = 1; i < m_Keys.Length; i++)
            {
                if (time > m_Keys[i].time) continue;
                var t = Mathf.InverseLerp(m_Keys[i - 1].time, m_Keys[i].time, time);
                return Mathf.Lerp(m_Keys[i - 1].value, m_Keys[i].value, t);
            }
            return m_Keys[m_Keys.Length - 1].value;
        }
    }
}
