/*
 * Checks that the attached UI Text fits its RectTransform height. For each active language, it
 * assigns every localized string whose key starts with findKey and logs the language, key and
 * value when the preferred height exceeds the rect height. The subclass first replaces name tokens
 * with a long sample name.
 */
using UnityEngine;
using UnityEngine.UI;

public class TextCheck : MonoBehaviour
{
    public string findKey;
    protected Text _text;
    public Text text
    {
        get 
        {
            // The first access caches the Text, ContentSizeFitter and RectTransform together.
            // _rectTransform is therefore set only after text has been read.
            if (_text == null)
            {
                _text = gameObject.GetComponent<Text>();
                _contentSizeFitter = gameObject.GetComponent<ContentSizeFitter>();
                _rectTransform = _text.transform as RectTransform;
            }
            return _text; 
        }
    }

    protected ContentSizeFitter _contentSizeFitter;
    protected RectTransform _rectTransform;
    
    string _nameMax = "脚脚脚脚脚脚脚脚脚";
	//用真名的最大值测试
	//代码需要格式化真名  例如 <P0>  <C4> <C9>


    virtual public void CheckText()
    {
        LangConfig setting = LangConfig.Current;
        string curLang = setting.CurLangCode;
        foreach (string lang in LangConfig.ActiveLang)
        {

            // The shared setting is switched to each language so lookups return that language's
            // text, and the original code is restored after the loops.
            setting.CurLangCode = lang;

            foreach (string key in setting.LangKeys.Keys)
            {

				if(key.StartsWith(findKey))
				{
					string value = setting.GetDefaultLangByKey(key);
					text.text = value;
					if(text.preferredHeight > _rectTransform.rect.size.y)
					{
						MTDebug.LogError(lang + " " + key + " "+ value);
					}
				}


            }
        }
        setting.CurLangCode = curLang;

    }

	/// <summary>
	/// Replaces the tokens &lt;P0&gt;, &lt;C4&gt; and &lt;C9&gt; with a nine-character sample name
	/// so the height check covers long names.
	/// </summary>
	virtual public string FormateString(string value)
	{
		if (string.IsNullOrEmpty(value))
			return value;

		value.TrimStart();

		string test = value.Replace("<P0>", _nameMax);
		test = test.Replace("<C4>", _nameMax);
		test = test.Replace("<C9>", _nameMax);

		return test;
	}


}




public class TextCheckCloseUp : TextCheck
{

    public override void CheckText()
    {
        LangConfig setting = LangConfig.Current;
        string curLang = setting.CurLangCode;
        foreach (string lang in LangConfig.ActiveLang)
        {

            setting.CurLangCode = lang;

            foreach (string key in setting.LangKeys.Keys)
            {

                if (key.StartsWith(findKey))
                {
                    string value = FormateString(setting.GetDefaultLangByKey(key));
                    text.text = value;
                    if (text.preferredHeight > _rectTransform.rect.size.y)
                    {
                        MTDebug.LogError(lang + " " + key + " " + value);
                    }
                }


            }
        }
        setting.CurLangCode = curLang;
    }

}
