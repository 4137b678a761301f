/*
 * A condition model that also passes null to its base.
 */
namespace LevelEditor
{
    public class LEGenElimModel : LEGenConditionModel
    {
        public LEGenElimModel() : base(null)
        {
        }
    }
}
