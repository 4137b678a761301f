// Stand-in for the Spine runtime's Attachment (Spine): a named attachment of a slot.
namespace Spine
{
    public class Attachment
    {
        public Attachment(string name)
        {
            Name = name;
        }

        public string Name { get; private set; }
    }
}
