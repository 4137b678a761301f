/*
 * Description label for a prop: the empty Start skips the base refresh and event registration, and
 * SetProp builds the key from "startProp.des." or "gameProp.des." plus the enum value, then
 * refreshes; the match check always passes.
 */
using UnityEngine;
using UnityEngine.UI;
using QuabeRex;

[RequireComponent(typeof(Text))]
public class UITextLanguagePropDes : UITextLanguage
{

    protected override void Start()
    {

        
    }

    protected override bool CheckHasAnyKeyMatch(LangConfig lang)
    {
        return true;
    }

    public void SetProp(StartPropType type)
    {
        if (_text == null)
        {
            _text = GetComponent<Text>();
        }

        langKey = "startProp.des." + type;
        Refresh();
    }

    public void SetProp(PropsType type)
    {
        if (_text == null)
        {
            _text = GetComponent<Text>();
        }

        langKey = "gameProp.des." + type;
        Refresh();
    }
}
