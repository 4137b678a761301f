/*
 * Holds one open/closed flag read from a JSON dictionary that must contain "isOpen", and writes it
 * back under the same key.
 */
using System.Collections.Generic;
using QuabeRex.Utils;

// 幕布配置
public class CurtainConfig
{
    public bool isOpen;

    public CurtainConfig()
    {
        isOpen = false;
    }

    public CurtainConfig(Dictionary<string, MTJSONObject> json)
    {
        isOpen = json["isOpen"].b;
    }

    public MTJSONObject GetJsonData()
    {
        MTJSONObject json = MTJSONObject.CreateDict();

        json.Add("isOpen", isOpen);

        return json;
    }
}
