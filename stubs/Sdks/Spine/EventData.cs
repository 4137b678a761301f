// Stand-in for the Spine runtime's EventData (Spine): the name of an animation event.
namespace Spine
{
    public class EventData
    {
        public EventData(string name)
        {
            Name = name;
        }

        public string Name { get; private set; }
    }
}
