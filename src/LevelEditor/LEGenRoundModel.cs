/*
 * A condition model built on a base given null.
 */
namespace LevelEditor
{
    public class LEGenRoundModel : LEGenConditionModel
    {
        public LEGenRoundModel() : base(null)
        {
        }
    }
}
