/*
 * One reward entry (item type, a subtype object and an amount) that can be built from a
 * dash-separated code string, JSON, a system id or another item. It can be saved back to JSON and
 * formatted for display. GetAwardNum sums amounts across a list by type and an optional subtype.
 */
using System;
using System.Collections.Generic;
using QuabeRex;
using QuabeRex.Utils;
using UnityEngine;
using UnityEngine.SocialPlatforms;

[Serializable]
public class SystemAwardItem
{
    public TrackGotSource trackSource;
    public SysteItemType type;
    public object subType;
    public int num;

	public SystemAwardItem(string codeS, TrackGotSource _trackSource)
	{
		// Expects the form Type-Sub-Num: part 0 is parsed as an enum name, part 1 is resolved by
		// UserModel, and part 2 is the count. Fewer than three parts or a non-numeric count
		// throws.
		string[] str = codeS.Split('-');
        type = (SysteItemType)System.Enum.Parse(typeof(SysteItemType), str[0]);
        subType = UserModel.GetSystemItemSubtype(type, str[1]); 
		num = int.Parse(str[2]);
		trackSource = _trackSource;
	}

    public SystemAwardItem(MTJSONObject json)
    {
        type = (SysteItemType)json["type"].i;
        subType = UserModel.GetSystemItemSubtype(type, json["subType"].s);
        num = json["num"].i;
        // trackSource falls back to 0 when the key is absent.
        trackSource = (TrackGotSource)json.GetInt("trackSource", 0);
    }

    /// <summary>
    /// trackSource keeps its default value here and in the systemId constructor.
    /// </summary>
    public SystemAwardItem(SysteItemType type, object subType, int num)
    {
        this.type = type;
        this.subType = subType;
        this.num = num;
    }

    public SystemAwardItem(string systemId, int num)
    {
        UserModel.GetTypeBySystemId(systemId, out this.type, out this.subType);
        this.num = num;
    }

    public SystemAwardItem(SystemAwardItem item)
    {
        trackSource = item.trackSource;
        type = item.type;
        subType = item.subType;
        num = item.num;
    }

    public string numToString()
    {
        string displayStr = null;
        switch (type)
        {
            case SysteItemType.UnlimitEnergy:
                // For unlimited energy, num is in seconds. One hour or more is rounded up to whole
                // hours; for example, an hour and a half gives 2 and the plural key.
                if (num >= TimeUtil.SECONDS_PER_HOUR)
                {
                    int _hours = Mathf.CeilToInt(num / (float)TimeUtil.SECONDS_PER_HOUR);
                    string _lang = LangConfig.Current.GetLangByKey(_hours > 1 ? "timeDisplay.hours" : "timeDisplay.hour");
                    displayStr = String.Format(_lang, _hours);
                }
                else
                {
                    // Under an hour, tenths of an hour are shown truncated; half an hour gives 5,
                    // shown as "0.5", and anything below a tenth of an hour shows 0.
                    int _hours_tenth = num * 10 / TimeUtil.SECONDS_PER_HOUR;
                    string _lang = LangConfig.Current.GetLangByKey("timeDisplay.hour");
                    if (_hours_tenth > 0)
                    {
                        displayStr = String.Format(_lang, "0." + _hours_tenth);
                    }
                    else
                    {
                        displayStr = String.Format(_lang, 0);
                    }
                }
                break;
            case SysteItemType.Diamond:
                displayStr = StringUtil.FormatNum(num, 6);
                break;
            default:
                displayStr = StringUtil.FormatXNum(num);
                break;
        }

        // This fallback applies only if a formatter returned null.
        if (displayStr == null)
        {
            displayStr = num.ToString();
        }
        return displayStr;
    }

    public MTJSONObject SerializeToJson()
    {
        MTJSONObject jsonItem = MTJSONObject.CreateDict();
        jsonItem.Set("type", (int)type);
        jsonItem.Set("subType", subType);
        jsonItem.Set("num", num);
        jsonItem.Set("trackSource", (int)trackSource);
        return jsonItem;
    }

    public override string ToString()
    {
        return string.Format("[SystemAwardItem] type = " + type 
                             + ", subType = " + subType 
                             + ", num = " + num);
    }

    public static int GetAwardNum(List<SystemAwardItem> awardItems, SysteItemType type, object subType)
    {
        var num = 0;
        for (int i = 0; i < awardItems.Count; i++)
        {
            var item = awardItems[i];
            if (item.type == type)
            {
                // A null subType argument matches every subtype of the given type.
                if (object.Equals(item.subType, subType) ||  
                    subType == null)
                {
                    num += item.num;
                }
            }
        }
        return num;
    }
}
