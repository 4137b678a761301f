// Stand-in for Unity's legacy ParticleAnimator (UnityEngine).
namespace UnityEngine
{
    public class ParticleAnimator : Component
    {
        public Vector3 force { get; set; }
        public Vector3 rndForce { get; set; }
    }
}
