/*
 * Name label for a prop with no refresh on Start; the virtual SetProp sets the key to
 * "startProp.name." or "gameProp.name." plus the enum value and refreshes.
 */
using UnityEngine;
using UnityEngine.UI;
using QuabeRex;

[RequireComponent(typeof(Text))]
public class UITextLanguagePropName : UITextLanguage
{

    protected override void Start()
    {
    }

    protected override bool CheckHasAnyKeyMatch(LangConfig lang)
    {
        return true;

    }

    public virtual void SetProp(StartPropType type)
    {
        langKey = "startProp.name." + type;
        Refresh();
    }

    public virtual void SetProp(PropsType type)
    {
        langKey = "gameProp.name." + type;
        Refresh();

    }
}
