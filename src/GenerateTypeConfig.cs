/*---example-----
[{
	"type": 4,
	"maxIn": 3
},
{
	"type": 8,
	"maxIn": 3
}]
--------------*/

using System.Collections.Generic;
using QuabeRex;
using QuabeRex.Utils;

public class GenerateTypeConfig
{
    public ElementType type;
    public int maxIn;

    public GenerateTypeConfig()
    {
        type = ElementType.Jelly;
        maxIn = 0;
    }

    /// <summary>
    /// Missing keys leave fields at their type's zero value. For type, that is the enum's zero
    /// value rather than the Jelly set by the parameterless constructor.
    /// </summary>
    public GenerateTypeConfig(Dictionary<string, MTJSONObject> jo)
    {
        if (jo.ContainsKey("type")) {
            type = (ElementType)jo["type"].i;
        }
        if (jo.ContainsKey("maxIn")) {
            maxIn = jo["maxIn"].i;
        }
    }

    public MTJSONObject GetJsonData()
    {
        MTJSONObject json = MTJSONObject.CreateDict();
        json.Add("type", (int)type);
        json.Add("maxIn", maxIn);
        return json;
    }

    /// <summary>
    /// Writes both fields into an existing object, unlike GetJsonData, which builds a new one.
    /// </summary>
    public void UpdateJsonData(MTJSONObject jo)
    {
        jo.Set("type", (int)type);
        jo.Set("maxIn", maxIn);
    }
}
