/*
 * Holds texts per language for one key; GetLocalContent returns the first entry whose code equals
 * the current language code, or an empty string when none does.
 */
using UnityEngine;

public class UITextLocalLanguageInfo : MonoBehaviour 
{
    public string key;

    public LocalLanguageInfo[] infos;

    public string GetLocalContent()
    {
        string code = LangConfig.Current.CurLangCode;

        string content = string.Empty;
        foreach (var item in infos)
        {
            if (code == item.code)
            {
                content = item.content;
                break;
            }
        }

        return content;
    }
}
