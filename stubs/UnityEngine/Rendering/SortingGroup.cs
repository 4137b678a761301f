// Stand-in for Unity's SortingGroup (UnityEngine.Rendering): keeps its sorting state.
namespace UnityEngine.Rendering
{
    public sealed class SortingGroup : Behaviour
    {
        public string sortingLayerName { get; set; } = "Default";
        public int sortingOrder { get; set; }
    }
}
