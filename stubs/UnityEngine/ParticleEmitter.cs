// Stand-in for Unity's legacy ParticleEmitter (UnityEngine).
namespace UnityEngine
{
    /// <summary>
    /// These values are only stored; nothing emits.
    /// </summary>
    public class ParticleEmitter : Component
    {
        public float minSize { get; set; }
        public float maxSize { get; set; }
        public Vector3 worldVelocity { get; set; }
        public Vector3 localVelocity { get; set; }
        public Vector3 rndVelocity { get; set; }
    }
}
