// Stand-in for Unity's HorizontalOrVerticalLayoutGroup (UnityEngine.UI): keeps the settings; lays out nothing.
namespace UnityEngine.UI
{
    public abstract class HorizontalOrVerticalLayoutGroup : LayoutGroup
    {
        public bool childControlWidth { get; set; } = true;

        public bool childControlHeight { get; set; } = true;
    }
}
