/*
 * A condition model whose base is constructed with null.
 */
namespace LevelEditor
{
    public class LEGenDefaultModel : LEGenConditionModel
    {
        public LEGenDefaultModel() : base(null)
        {
        }
    }
}
