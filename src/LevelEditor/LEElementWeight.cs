/*
 * One weighted element entry: type, subtype, color, hp and weight.
 */
namespace LevelEditor
{
    public class LEElementWeight
    {
        public ElementType type;
        public int subType;
        public ElementColor color;
        public int hp;
        public int weight;
    }
}
