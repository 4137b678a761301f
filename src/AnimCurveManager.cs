/*
 * Keeps one live instance of each named fly-curve prefab and hands new flights to the matching
 * template. Awake sets the static instance and builds the name-to-template table. CurveFlyTo then
 * routes an AnimCurveInfo to its template, whose own Update drives the motion. Callers reach the
 * manager through Current, which is null before Awake runs and again after the manager is
 * destroyed.
 */
using System.Collections.Generic;
using UnityEngine;
using QuabeRex.Utils;

/// <summary>
/// 使用动画曲线飞粒子的管理器
/// </summary>
public class AnimCurveManager : MonoBehaviour
{
    Dictionary<string , AnimCurveTemplate> animCurves;

    private static AnimCurveManager current;

    public static AnimCurveManager Current
    {
        get { return current; }
    }

    void Awake()
    {
        current = this;

        animCurves = new Dictionary<string,AnimCurveTemplate>();

        // Each name is both the dictionary key and the prefab name under "Popup/", so a repeated
        // name here makes Dictionary.Add throw.
        RegisterAnimCurveTemplate("ItemFlyCurve1");
        RegisterAnimCurveTemplate("ItemFlyCurve2");
        RegisterAnimCurveTemplate("CollectionFlyCurve");
        RegisterAnimCurveTemplate("CollectionFlyCurve1");
        RegisterAnimCurveTemplate("ThrowFlyCurve");
		RegisterAnimCurveTemplate("starFlyCurve");
        RegisterAnimCurveTemplate("Plus5FlyCurve");
        RegisterAnimCurveTemplate("GoldFlyCurve");
        RegisterAnimCurveTemplate("GoldFlyCurve1");
        RegisterAnimCurveTemplate("PopcornFlyCurve");
        RegisterAnimCurveTemplate("MusicBalloonFlyCurve");
        RegisterAnimCurveTemplate("ChandelierFlyCurve");
        RegisterAnimCurveTemplate("CandlelabraCurue");
        RegisterAnimCurveTemplate("UmbrellaFlyCurve");
        RegisterAnimCurveTemplate("TableFlyCurve");
        RegisterAnimCurveTemplate("KeyCurve");
        RegisterAnimCurveTemplate("DoorFlyCurve");
        RegisterAnimCurveTemplate("LampFlyCurve");
        RegisterAnimCurveTemplate("LawnmowerCollectJellyCurve");
        RegisterAnimCurveTemplate("StatueFlyCurve");
        RegisterAnimCurveTemplate("TelephoneFlyCurve");
    }

    void OnDestroy()
    {
        current = null;
    }

    void RegisterAnimCurveTemplate(string curveName)
    {
        string prefabName = "Popup/";
        var obj = AssetUtility.InstantiatePrefab(prefabName + curveName, true, true, true);
        // Parenting the instances under the manager ties their lifetime to it.
        obj.transform.SetParent(this.transform);
        // If the prefab has no AnimCurveTemplate, null is stored under that name.
        AnimCurveTemplate template = obj.GetComponent<AnimCurveTemplate>();
        animCurves.Add(curveName, template);
    }

    /// <summary>
    /// With no curve name given, the flight uses "GoldFlyCurve".
    /// </summary>
    public void CurveFlyTo(AnimCurveInfo info, string curveName = "GoldFlyCurve")
    {
        AnimCurveTemplate template;
        if (animCurves.TryGetValue(curveName, out template))
        {
            template.AddInfo(info);
        }
        else
        {
            // An unknown name only logs, so the info is never animated and its endCallBack never
            // runs.
            MTDebug.LogError("cantFind "+ curveName);
        }
    }
}
