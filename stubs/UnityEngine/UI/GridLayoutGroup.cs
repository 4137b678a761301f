// Stand-in for Unity's GridLayoutGroup (UnityEngine.UI): keeps the settings; lays out nothing.
namespace UnityEngine.UI
{
    public class GridLayoutGroup : LayoutGroup
    {
        public Vector2 cellSize { get; set; } = new Vector2(100f, 100f);
    }
}
