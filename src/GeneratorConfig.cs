/*---example-----
{
	"id": 1,
	"elements":[
	{
		"type":8,
		"subType":4,
		"weight":1,
		"useCustom":true,
		"colorWeight":[0,0,0,0,0,0]
	},
	{
		"type":5,
		"subType":5,
		"weight":1
	},
	{
		"type":3,
		"weight":2
	},
	{
		"type":4,
		"weight":2
	}
	],
	//loopRound： after loopRound's position,start to start loop in loopStart to loopRound -1
	//               loopRound = 0 means no loop generator is init
	//	loopStart: loop start generator id
	"loopRound":0,
	"loopStart":0
}
--------------*/

using System.Collections.Generic;
using System;
using QuabeRex;
using QuabeRex.Utils;

/// <summary>
/// A generator definition read from and written back to JSON: an id, weighted element choices and
/// the loop settings described in the example above.
/// </summary>
public class GeneratorConfig
{
    public int generatorId;
    public int loopRound;
    public int loopStart;
    public bool isGift;
    public GeneratorElementConfig[] elements;

    public GeneratorConfig()
    {
        generatorId = -1;
        loopRound = 0;
        loopStart = 0;
        isGift = false;
    }

    /// <summary>
    /// Missing keys keep the defaults set first. elements stays null when "elements" is absent, and
    /// a null dictionary yields an all-default generator.
    /// </summary>
    public GeneratorConfig(System.Collections.Generic.Dictionary<string, MTJSONObject> json)
    {
        generatorId = -1;
        loopRound = 0;
        loopStart = 0;
        isGift = false;
        if (null != json) {
            if (json.ContainsKey("id"))
                generatorId = json["id"].i;

            if (json.ContainsKey("elements")) {
                List<MTJSONObject> list = json["elements"].list;
                elements = new GeneratorElementConfig[list.Count];
                for (int i = 0; i < list.Count; ++i) {
                    Dictionary<string, MTJSONObject> jo = list[i].dict;
                    elements[i] = new GeneratorElementConfig(jo);
                }
            }

            if (json.ContainsKey("loopRound"))
                loopRound = json["loopRound"].i;
            if (json.ContainsKey("loopStart"))
                loopStart = json["loopStart"].i;
            if (json.ContainsKey("isGift"))
                isGift = json["isGift"].b;
        }
    }

    /// <summary>
    /// Gives each element without custom weights its own copy of the level's color weights, so
    /// later edits to one element's array affect neither the level list nor other elements.
    /// Elements with useCustom keep their own weights. For example, level weights [2,1,1] and two
    /// non-custom elements yield two separate [2,1,1] arrays.
    /// </summary>
    public void SetLevelColorWeight(LevelGenerateWeightConfig gLevelConfig)
    {
        if (elements != null) {
            for (int i = 0; i < elements.Length; ++i) {
                GeneratorElementConfig gec = elements[i];
                if (!gec.useCustom) {
                    gec.colorWeights = new int[gLevelConfig.levelColorWeight.Count];
                    for (int j = 0; j < gLevelConfig.levelColorWeight.Count; ++j) {
                        gec.colorWeights[j] = gLevelConfig.levelColorWeight[j];
                    }
                }
            }
        }
    }

    /// <summary>
    /// Gets generator in json format.
    /// </summary>
    public MTJSONObject GetJsonData()
    {
        MTJSONObject json = MTJSONObject.CreateDict();

        json.Add("id", generatorId);
        if (elements != null) {
            MTJSONObject generators = MTJSONObject.CreateList();
            json.Add("elements", generators);

            for (int i = 0; i < elements.Length; ++i) {
                generators.Add(elements[i].GetJsonData());
            }
        }

        // Loop fields are written only when loopRound is positive, and isGift only when true.
        // Default values are left out, and the reading constructor restores them.
        if (loopRound > 0) {
            json.Add("loopRound", loopRound);
            json.Add("loopStart", loopStart);
        }

        if (isGift) {
            json.Add("isGift", isGift);
        }

        return json;
    }
}

/// <summary>
/// One weighted choice inside a generator: an element type and subtype, its weight, and its own
/// color weights, which SetLevelColorWeight overwrites unless useCustom is set.
/// </summary>
public class GeneratorElementConfig
{
    public ElementType type;
    public int subType;
    public int weight;
    public bool useCustom;
    public int[] colorWeights;

    public GeneratorElementConfig(System.Collections.Generic.Dictionary<string, MTJSONObject> jo)
    {
        // "type" is required: the dictionary indexer throws KeyNotFoundException when it is
        // missing, while every other key is optional.
        type = (ElementType)jo["type"].i;
        if (jo.ContainsKey("subType")) {
            subType = jo["subType"].i;
        }
        if (jo.ContainsKey("weight")) {
            weight = jo["weight"].i;
        }
        if (jo.ContainsKey("useCustom")) {
            useCustom = jo["useCustom"].b;
        } else {
            useCustom = false;
        }
        // A saved weight list is read even when useCustom is false; SetLevelColorWeight later
        // replaces it for such elements.
        if (jo.ContainsKey("colorWeight")) {
            List<MTJSONObject> colorWeightList = jo["colorWeight"].list;
            colorWeights = new int[colorWeightList.Count];
            for (int i = 0; i < colorWeightList.Count; ++i) {
                colorWeights[i] = colorWeightList[i].i;
            }
        }
    }

    public GeneratorElementConfig()
    {
        type = ElementType.Jelly;
        weight = 1;
        useCustom = false;
        // The array length is one less than the number of ElementColor names; for example, seven
        // names give six weights, all zero.
        int colorCount = Enum.GetNames(typeof(ElementColor)).Length - 1;
        colorWeights = new int[colorCount];
        for (int i = 0; i < colorCount; ++i) {
            colorWeights[i] = 0;
        }
    }

    /// <summary>
    /// Gets generator element config in json format.
    /// </summary>
    public MTJSONObject GetJsonData()
    {
        MTJSONObject json = MTJSONObject.CreateDict();
        json.Add("type", (int)type);
        json.Add("weight", weight);
        // subType is written only when positive, while weight and useCustom are always written.
        if (subType > 0) {
            json.Add("subType", subType);
        }
        json.Add("useCustom", useCustom);
        // colorWeight is saved only for custom elements that have at least one nonzero weight.
        // Other elements rely on SetLevelColorWeight after loading.
        if (useCustom) {
            // Disable useCustom flag if all colorWeight were zero.
            bool isDisable = true;
            for (int i = 0; i < colorWeights.Length; i++) {
                if (colorWeights[i] != 0) {
                    isDisable = false;
                    break;
                }
            }
            if (isDisable) {
                json.Add("useCustom", false);
            } else {
                MTJSONObject colorWeightsJson = MTJSONObject.CreateList();
                for (int i = 0; i < colorWeights.Length; i++) {
                    colorWeightsJson.Add(colorWeights[i]);
                }
                json.Add("colorWeight", colorWeightsJson);
            }
        }
        return json;
    }
}
