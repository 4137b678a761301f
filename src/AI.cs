/// <summary>
/// Holds the level's generation weights for the automatic player.
/// </summary>
public class AI
{
    private static AI s_instance;

    private LevelGenerateWeightModel _levelGenerate;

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
        _levelGenerate = model;
    }
}
