// Stand-in for Unity's AnimationCurve (UnityEngine): keys evaluated with Hermite interpolation as Unity does.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    [Serializable]
    public class AnimationCurve
    {
        private List<Keyframe> _keys = new List<Keyframe>();

        public AnimationCurve()
        {
        }

        public AnimationCurve(params Keyframe[] keys)
        {
            this.keys = keys;
        }

        public Keyframe[] keys
        {
            get { return _keys.ToArray(); }
            set
            {
                _keys = new List<Keyframe>(value ?? new Keyframe[0]);
                _keys.Sort((a, b) => a.time.CompareTo(b.time));
            }
        }

        public int length
        {
            get { return _keys.Count; }
        }

        public float Evaluate(float time)
        {
            if (_keys.Count == 0)
                return 0f;
            // Outside the keys this always clamps; Unity clamps so only under its default wrap
            // modes, which this stub lacks.
            if (time <= _keys[0].time)
                return _keys[0].value;
            Keyframe last = _keys[_keys.Count - 1];
            if (time >= last.time)
                return last.value;
            for (int i = 0; i < _keys.Count - 1; i++)
            {
                Keyframe k0 = _keys[i];
                Keyframe k1 = _keys[i + 1];
                if (time > k1.time)
                    continue;
                float dt = k1.time - k0.time;
                if (dt <= 0f)
                    return k1.value;
                if (float.IsInfinity(k0.outTangent) || float.IsInfinity(k1.inTangent))
                    return k0.value;
                float t = (time - k0.time) / dt;
                float t2 = t * t;
                float t3 = t2 * t;
                float h00 = 2f * t3 - 3f * t2 + 1f;
                float h10 = t3 - 2f * t2 + t;
                float h01 = -2f * t3 + 3f * t2;
                float h11 = t3 - t2;
                return h00 * k0.value + h10 * dt * k0.outTangent + h01 * k1.value + h11 * dt * k1.inTangent;
            }
            return last.value;
        }

        public static AnimationCurve Linear(float timeStart, float valueStart, float timeEnd, float valueEnd)
        {
            // Equal times still give two keys here, where Unity returns a one-key curve.
            float tangent = timeEnd != timeStart ? (valueEnd - valueStart) / (timeEnd - timeStart) : 0f;
            return new AnimationCurve(new Keyframe(timeStart, valueStart, 0f, tangent), new Keyframe(timeEnd, valueEnd, tangent, 0f));
        }
    }
}
