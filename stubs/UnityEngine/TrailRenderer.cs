// Stand-in for Unity's TrailRenderer (UnityEngine): draws nothing.
namespace UnityEngine
{
    public class TrailRenderer : Renderer
    {
        public float startWidth { get; set; } = 1f;
        public float endWidth { get; set; } = 1f;

        public void Clear()
        {
        }
    }
}
