// Stand-in for the Spine runtime's Slot (Spine): a named slot holding one attachment.
namespace Spine
{
    public class Slot
    {
        public Slot(string name)
        {
            Name = name;
        }

        public string Name { get; private set; }

        public Attachment Attachment { get; set; }
    }
}
