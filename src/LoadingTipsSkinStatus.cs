/*
 * Holds the loading-tips skin index and the number of times it has changed, with a JSON round
 * trip. The index starts at -1 and returns to -1 on Reset.
 */
using QuabeRex.Utils;
using UnityEngine;

public class LoadingTipsSkinStatus
{
    private int _skinChangedTimes = 0;

    private int _skinIndex = -1;

    public LoadingTipsSkinStatus()
    {
    }

    public int SkinIndex { get { return _skinIndex; } set { _skinIndex = value; } }
    public int SkinChangedTimes { get { return _skinChangedTimes; } set { _skinChangedTimes = value; } }

    public void DeserializeFromJson(MTJSONObject curJson)
    {
        // The current values serve as defaults, so a missing key leaves that field unchanged.
        _skinIndex = curJson.GetInt("loadingSkinIndex", _skinIndex);
        _skinChangedTimes = curJson.GetInt("loadingSkinIndexChangedTimes", _skinChangedTimes);
    }

    public MTJSONObject SerializeToJson()
    {
        MTJSONObject js = MTJSONObject.CreateDict();
        js.Set("loadingSkinIndex", _skinIndex);
        js.Set("loadingSkinIndexChangedTimes", _skinChangedTimes);
        return js;
    }

    public void Reset()
    {
        _skinIndex = -1;
        _skinChangedTimes = 0;
    }
}
