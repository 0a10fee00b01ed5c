// Stands in for Unity's UnityEngine.AnimationCurve: keys evaluated as Unity does, a cubic
// Hermite segment between neighbouring keys (the left key's out-tangent and the right key's
// in-tangent, each scaled by the key interval), clamped to the end values outside the keys.
using System;

namespace UnityEngine
{
    public class AnimationCurve
    {
        private Keyframe[] _keys;

        /// <summary>An empty curve, for the stand-in's serialization (a blank inspector curve).</summary>
        private AnimationCurve() : this(new Keyframe[0])
        {
        }

        public AnimationCurve(params Keyframe[] keys)
        {
            _keys = keys == null ? new Keyframe[0] : (Keyframe[])keys.Clone();
            Array.Sort(_keys, (a, b) => a.time.CompareTo(b.time));
        }

        /// <summary>A straight line from (timeStart, valueStart) to (timeEnd, valueEnd).</summary>
        public static AnimationCurve Linear(float timeStart, float valueStart, float timeEnd, float valueEnd)
        {
            if (timeStart == timeEnd)
            {
                return new AnimationCurve(new Keyframe(timeStart, valueStart, 0f, 0f));
            }
            float tangent = (valueEnd - valueStart) / (timeEnd - timeStart);
            return new AnimationCurve(new Keyframe(timeStart, valueStart, 0f, tangent),
                new Keyframe(timeEnd, valueEnd, tangent, 0f));
        }

        /// <summary>The curve's value at time; 0 for a curve with no keys.</summary>
        public float Evaluate(float time)
        {
            int count = _keys.Length;
            if (count == 0)
            {
                return 0f;
            }
            if (count == 1 || time <= _keys[0].time)
            {
                return _keys[0].value;
            }
            if (time >= _keys[count - 1].time)
            {
                return _keys[count - 1].value;
            }
            int i = 0;
            while (time >= _keys[i + 1].time)
            {
                i++;
            }
            Keyframe k0 = _keys[i];
            Keyframe k1 = _keys[i + 1];
            float dt = k1.time - k0.time;
            if (float.IsInfinity(k0.outTangent) || float.IsInfinity(k1.inTangent))
            {
                // An infinite tangent makes the segment a step that holds the left value.
                return k0.value;
            }
            float t = (time - k0.time) / dt;
            float m0 = k0.outTangent * dt;
            float m1 = k1.inTangent * dt;
            float t2 = t * t;
            float t3 = t2 * t;
            float h00 = 2f * t3 - 3f * t2 + 1f;
            float h10 = t3 - 2f * t2 + t;
            float h01 = -2f * t3 + 3f * t2;
            float h11 = t3 - t2;
            return h00 * k0.value + h10 * m0 + h01 * k1.value + h11 * m1;
        }
    }
}
