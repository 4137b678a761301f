/*
 * Value type holding an integer angle range and a float distance-ratio range; its constructor
 * copies all four arguments into the same-named fields as given.
 */
using UnityEngine;

namespace QuabeRex.Effects
{
    public struct TrailConfig
    {
        public int MinAngle;
        public int MaxAngle;
        public float MinDistRatio;
        public float MaxDistRatio;

        public TrailConfig(int MinAngle, int MaxAngle, float MinDistRatio, float MaxDistRatio)
        {
            this.MinAngle = MinAngle;
            this.MaxAngle = MaxAngle;
            this.MinDistRatio = MinDistRatio;
            this.MaxDistRatio = MaxDistRatio;
        }
    }
}
