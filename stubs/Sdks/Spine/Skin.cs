// Stand-in for the Spine runtime's Skin (Spine): a named skin.
namespace Spine
{
    public class Skin
    {
        public Skin(string name)
        {
            Name = name;
        }

        public string Name { get; private set; }
    }
}
