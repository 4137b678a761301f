/*
 * Localises a Text without LangConfig keys: each UITextLocalLanguageInfo component on the same
 * object maps a key to texts per language, and Refresh(key) writes the text for the current
 * language. In Arabic it also reshapes the text and switches left alignments to right.
 * LocalLanguageInfo is one language code with its content.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System;
using EasyAlphabetArabic;

[System.Serializable]
public class LocalLanguageInfo
{
    public string code;

    public string content;
}

[RequireComponent(typeof(Text))]
public class UITextLocalLanguage : MonoBehaviour 
{
    Dictionary<string, UITextLocalLanguageInfo> _infos;

    Text _text;

    public Text Text
    {
        get
        {
            if (_text == null)
            {
                _text = GetComponent<Text>();
            }
            return _text;
        }
    }

    /// <summary>
    /// Built once, on first access, from the info components present at that moment; two infos with
    /// the same key make Dictionary.Add throw.
    /// </summary>
    public Dictionary<string, UITextLocalLanguageInfo> Infos
    {
        get
        {
            if (_infos == null)
            {
                _infos = new Dictionary<string, UITextLocalLanguageInfo>();
                UITextLocalLanguageInfo[] infos = gameObject.GetComponents<UITextLocalLanguageInfo>();
                foreach (UITextLocalLanguageInfo info in infos)
                {
                    _infos.Add(info.key, info);
                }
            }
            return _infos;
        }
    }

    public void Refresh(string key)
    {
        if (Infos.ContainsKey(key))
        {
            Text.text = Infos[key].GetLocalContent();

            //when assign arabic languge, need deal with contet rearange.
            if (LangConfig.Current.IsArabic())
            {
                Text.text = EasyArabicCore.CorrectWithLineWrapping(null, Text, 0);

                // Only the three left anchors are changed; centre and right alignments stay as
                // they are.
                if (this.Text.alignment == TextAnchor.LowerLeft)
                {
                    this.Text.alignment = TextAnchor.LowerRight;
                }
                else if (this.Text.alignment == TextAnchor.MiddleLeft)
                {
                    this.Text.alignment = TextAnchor.MiddleRight;
                }
                else if (this.Text.alignment == TextAnchor.UpperLeft)
                {
                    this.Text.alignment = TextAnchor.UpperRight;
                }
            }
        }
        else
        {
            // An unknown key clears the text.
            Text.text = string.Empty;
        }
    }

}
