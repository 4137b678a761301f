/*
 * A condition model whose base is constructed with the string presetQueue.
 */
namespace LevelEditor
{
    public class LEGenPresetQueueModel : LEGenConditionModel
    {
        public LEGenPresetQueueModel() : base("presetQueue")
        {
        }
    }
}
