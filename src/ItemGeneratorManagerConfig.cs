/*
 * Holds a level's item-drop settings and converts them to and from JSON: item generators, weighted
 * items, an optional multi-drop mode, and the red carpet settings. The Add and Remove methods edit
 * these settings in place, and GetJsonData writes the current state back.
 */
using UnityEngine;
using System.Collections.Generic;
using QuabeRex.Utils;

public class ItemGeneratorManagerConfig
{
  public List<ItemGeneratorConfig> itemGenerators;
  public WeightedItemsConfig weightedItems;
  public MultiDropModeConfig multiDrop;
  public bool useNewMethod;
  public int MinRedCarpetOnBoard { get; private set; }
  public bool ContinuesRedCarpetRollsStop { get; private set; }

	/// <summary>
	/// With no JSON, the generator list is empty, weightedItems uses its default constructor, and
	/// multiDrop stays null. Keys missing from the JSON leave the same defaults in place.
	/// </summary>
	public ItemGeneratorManagerConfig(System.Collections.Generic.Dictionary<string, MTJSONObject> json = null)
  {
    itemGenerators = new List<ItemGeneratorConfig>();
    weightedItems = new WeightedItemsConfig();

    if (json != null)
    {
      if (json.ContainsKey("UseNewMethod"))
      {
        useNewMethod = json["UseNewMethod"].b;
      }

      if (json.ContainsKey("itemGenerators"))
      {
        var itemGeneratorJson = json["itemGenerators"].list;
        for (int i = 0; i < itemGeneratorJson.Count; i++)
        {
          itemGenerators.Add(new ItemGeneratorConfig(itemGeneratorJson[i].dict));
        }
      }

      if (json.ContainsKey("weightedItems"))
      {
        weightedItems = new WeightedItemsConfig(json["weightedItems"].list);
      }

      if (json.ContainsKey("multiDrop"))
      {
        multiDrop = new MultiDropModeConfig(json["multiDrop"].dict);
      }

      if (json.ContainsKey("minRedCarpetOnBoard"))
      {
        MinRedCarpetOnBoard = json["minRedCarpetOnBoard"].i;
      }

      if (json.ContainsKey("continuesRedCarpetRollsStop"))
      {
        ContinuesRedCarpetRollsStop = json["continuesRedCarpetRollsStop"].b;
      }
    }
  }

	public MTJSONObject GetJsonData()
  {
    var jsonObject = MTJSONObject.CreateDict();
    // UseNewMethod, weightedItems and the two red carpet settings are always written. Generators
    // are written only when present, and multiDrop only when set.
    jsonObject.Add("UseNewMethod", useNewMethod);

    if (itemGenerators.Count > 0)
    {
      var generatorConfigJson = MTJSONObject.CreateList();
      for (int i = 0; i < itemGenerators.Count; i++)
      {
        generatorConfigJson.Add(itemGenerators[i].GetJsonData());
      }
      jsonObject.Add("itemGenerators", generatorConfigJson);
    }

    jsonObject.Add("weightedItems", weightedItems.GetJsonData());

    if (multiDrop != null)
    {
      jsonObject.Add("multiDrop", multiDrop.GetJsonData());
    }

    jsonObject.Add("minRedCarpetOnBoard", MinRedCarpetOnBoard);
    jsonObject.Add("continuesRedCarpetRollsStop", ContinuesRedCarpetRollsStop);

    return jsonObject;
  }

  /// <summary>
  /// The new id is the list length plus one. For example, with 3 generators the new one gets id 4.
  /// RemoveGenerator only drops the last generator, so this count-based numbering does not repeat
  /// an id it has already handed out.
  /// </summary>
  public void AddGenerator()
  {
    ItemGeneratorConfig config = new ItemGeneratorConfig();
    config.generatorID = itemGenerators.Count + 1;
    config.AddGeneratorCondition("default");
    itemGenerators.Add(config);
  }

  public bool RemoveGenerator()
  {
    if (itemGenerators.Count > 0)
    {
      itemGenerators.RemoveAt(itemGenerators.Count - 1);
      return true;
    }

    return false;
  }

  /// <summary>
  /// Returns false without replacing anything when a multi-drop config already exists.
  /// </summary>
  public bool AddMultiDrop()
  {
    if (multiDrop == null)
    {
      multiDrop = new MultiDropModeConfig();
      return true;
    }

    return false;
  }

  public bool RemoveMultiDrop()
  {
    if (multiDrop == null)
    {
      return false;
    }

    multiDrop = null;
    return true;
  }
}
