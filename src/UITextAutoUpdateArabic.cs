/*
 * Each LateUpdate, while the language is Arabic, reshapes the attached Text's right-to-left
 * content once per change, finding the Text on the object if it is not assigned.
 */
using UnityEngine;
using UnityEngine.UI;
using EasyAlphabetArabic;

public class UITextAutoUpdateArabic : MonoBehaviour {

	public Text text;
	string _preText;

	protected virtual void LateUpdate()
    {
		if (text == null)
        {
			text = GetComponent<Text> ();
			if (text == null)
            {
                Debug.LogError("[UITextAutoUpdateArabic] text is null:" + gameObject.name);
				return;
			}
		}
		if (LangConfig.Current.IsArabic () && text != null && _preText != text.text)
        {
			if (!string.IsNullOrEmpty (text.text) && EasyArabicCore.IsRTL (text.text))
            {
				text.text = EasyArabicCore.CorrectWithLineWrapping (null, text, 0);
			}

			// Stores the corrected text, so the next frame sees no change and does not reshape its
			// own output again.
			_preText = text.text;
		}
	}
}
