// Stand-in for the Spine runtime's Animation (Spine): a named animation with a duration.
namespace Spine
{
    public class Animation
    {
        public float duration;

        public Animation(string name, float duration)
        {
            Name = name;
            this.duration = duration;
        }

        public string Name { get; private set; }

        public float Duration { get { return duration; } }
    }
}
