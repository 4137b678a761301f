/*
 * Holds the Times counter and two flags, with Reset and a JSON round trip under the keys
 * playerRateTimes, triggerOnTask and needPopUpBox.
 */
using QuabeRex.Utils;
using UnityEngine;

public class PlayerRateStatus
{
    private int _times = 0;

    private bool _triggedOnAnyTaskFinished = false;

    private bool _needPopUpBox = false;

    public PlayerRateStatus()
    {
    }

    public int Times { get { return _times; } set { _times = value; } }

    public bool TriggerOnAnyTaskFinished { get { return _triggedOnAnyTaskFinished; } set { _triggedOnAnyTaskFinished = value; } }

    public bool NeedPopUpBox { get { return _needPopUpBox; } set { _needPopUpBox = value; } }

    public void Reset()
    {
        _times = 0;
        _triggedOnAnyTaskFinished = false;
        _needPopUpBox = false;
    }


    public void DeserializeFromJson(MTJSONObject curJson)
    {
        // Missing keys fall back to 0 and false, not to the current values, so loading partial
        // JSON clears any field it lacks.
        _times = curJson.GetInt("playerRateTimes", 0);
        _triggedOnAnyTaskFinished = curJson.GetBool("triggerOnTask", false);
        _needPopUpBox = curJson.GetBool("needPopUpBox", false);
    }

    public MTJSONObject SerializeToJson()
    {
        MTJSONObject js = MTJSONObject.CreateDict();
        js.Set("playerRateTimes", _times);
        js.Set("triggerOnTask", _triggedOnAnyTaskFinished);
        // Written through the property, which returns the same field the other lines write
        // directly.
        js.Set("needPopUpBox", NeedPopUpBox);
        return js;
    }
}
