using System.Collections.Generic;

/// <summary>
/// The level's colour weights. levelColorWeight[i] is the weight of ElementColor value i + 1.
/// </summary>
public class LevelGenerateWeightModel
{
    public int[] levelColorWeight;
    public List<GenerateTypeConfig> genTypeConfs;

    public LevelGenerateWeightModel(LevelGenerateWeightConfig conf)
    {
        levelColorWeight = conf.levelColorWeight != null ? conf.levelColorWeight.ToArray() : new int[0];
        genTypeConfs = conf.genTypeConfs;
    }

    /// <summary>
    /// A colour drawn by weight; None when every weight is 0.
    /// </summary>
    public ElementColor CreateRandomColor()
    {
        int total = 0;
        for (int i = 0; i < levelColorWeight.Length; i++)
        {
            total += levelColorWeight[i];
        }
        if (total <= 0)
        {
            return ElementColor.None;
        }
        int value = UnityEngine.Random.Range(0, total);
        for (int i = 0; i < levelColorWeight.Length; i++)
        {
            value -= levelColorWeight[i];
            if (value < 0)
            {
                return (ElementColor)(i + 1);
            }
        }
        return ElementColor.None;
    }
}
