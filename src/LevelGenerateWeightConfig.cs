/*
 * Holds per-level generation weights: one weight per element color, plus a list of drop-controller
 * generate-type settings. It is read from and written to JSON.
 */
using UnityEngine;
using System.Collections.Generic;
using QuabeRex.Utils;

public class LevelGenerateWeightConfig
{
  public List<int> levelColorWeight;   // 颜色

  public List<GenerateTypeConfig> genTypeConfs;     //线的随机方式

  /// <summary>
  /// This leaves both lists null. GetJsonData leaves out any list that is still null.
  /// </summary>
  public LevelGenerateWeightConfig()
  {
  }

	public LevelGenerateWeightConfig(System.Collections.Generic.Dictionary<string, MTJSONObject> json)
  {
    Parse(json);
  }

  /// <summary>
  /// The color list has one slot per ElementColor name minus one. For example, six names give five
  /// zero weights. With reset false, lists that already exist are kept.
  /// </summary>
  public void Init(bool reset = false)
  {
    if (reset)
    {
      genTypeConfs = null;
      levelColorWeight = null;
    }

    if (null == levelColorWeight)
    {
      levelColorWeight = new List<int>();
      int colorSize = System.Enum.GetNames(typeof(ElementColor)).Length - 1;
      for (int i = 0; i < colorSize; i++)
      {
        levelColorWeight.Add(0);
      }
    }

    if (null == genTypeConfs)
    {
      genTypeConfs = new List<GenerateTypeConfig>();
    }
  }

	public void Parse(System.Collections.Generic.Dictionary<string, MTJSONObject> json)
  {
    // Resetting first means every Parse starts from zero weights and an empty generate-type list.
    Init(true);

    if (json.ContainsKey("colorWeight"))
    {
	    var weights = json["colorWeight"].list;
      for (int i = 0; i < weights.Count; i++)
      {
        // Weights beyond the number of color slots are logged and dropped. If the JSON has fewer
        // weights, the remaining slots stay at zero.
        if (i >= levelColorWeight.Count)
        {
          MTDebug.LogError("Overlow colorWeight config!");
          break;
        }

        levelColorWeight[i] = weights[i].i;
      }
    }

    if (json.ContainsKey("dropController"))
    {
      var dropControllerWeights = json["dropController"].list;
      for (int i = 0; i < dropControllerWeights.Count; i++)
      {
        genTypeConfs.Add(new GenerateTypeConfig(dropControllerWeights[i].dict));
      }
    }
  }

  public MTJSONObject GetJsonData()
  {
    var jsonObject = MTJSONObject.CreateDict();

    if (null != levelColorWeight)
    {
      var colorConfig = MTJSONObject.CreateList();
      jsonObject.Add("colorWeight", colorConfig);

      for (int i = 0; i < levelColorWeight.Count; i++)
      {
        colorConfig.Add(levelColorWeight[i]);
      }
    }

    if (null != genTypeConfs)
    {
      var genTypeConfigJson = MTJSONObject.CreateList();
      jsonObject.Add("dropController", genTypeConfigJson);

      for (int i = 0; i < genTypeConfs.Count; i++)
      {
        genTypeConfigJson.Add(genTypeConfs[i].GetJsonData());
      }
    }

    return jsonObject;
  }
}
