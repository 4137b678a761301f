/// <summary>
/// The automatic player: it is told of a level's generation weights, which the engine reads from the level model.
/// </summary>
public class AI
{
    private static AI s_instance;

    public static AI Instance
    {
        get
        {
            if (s_instance == null)
            {
                s_instance = new AI();
            }
            return s_instance;
        }
    }

    public void SetLevelGenerate(LevelGenerateWeightModel model)
    {
    }
}
