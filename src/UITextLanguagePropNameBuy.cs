/*
 * Buy button variant of the name label: SetProp puts the localised "propBuy.button" text, a space
 * and the localised prop name into langKey, then refreshes; the match check always passes.
 */
using UnityEngine;
using UnityEngine.UI;
using QuabeRex;

[RequireComponent(typeof(Text))]
public class UITextLanguagePropNameBuy : UITextLanguagePropName
{

    protected override bool CheckHasAnyKeyMatch(LangConfig lang)
    {
        return true;
    }

    public override void SetProp(StartPropType type)
    {
        langKey = LangConfig.Current.GetLangByKey("propBuy.button") + " " + LangConfig.Current.GetLangByKey("startProp.name." + type);
        Refresh();
    }

    public override void SetProp(PropsType type)
    {
        langKey = LangConfig.Current.GetLangByKey("propBuy.button") + " " + LangConfig.Current.GetLangByKey("gameProp.name." + type);
        Refresh();
    }
}
