/*
 * While the language is Arabic, mirrors the input field's text, converted by
 * EasyArabicCore.CorrectString, into a separate visible Text with a blinking bar prefix, and hides
 * the field's own text.
 */
using EasyAlphabetArabic;
using UnityEngine;
using UnityEngine.UI;

public class Arabic_UGUI_InputField : MonoBehaviour {

    [SerializeField]
    private string _realContent;

    [SerializeField]
    private Text _hideText;
    [SerializeField]
    private Text _realText;

    [SerializeField]
    private InputField _inputText;

    /// <summary>
    /// Blink clock: while negative no bar is drawn, and a value change restarts it from zero.
    /// </summary>
    private float _passTime;

    private void Awake()
    {
        if (GetComponent<UITextAutoUpdateArabic>() != null)
        {
            GetComponent<UITextAutoUpdateArabic>().enabled = false;
        }

        if (LangConfig.Current.IsArabic())
        {
            _realText.gameObject.SetActive(true);
            _hideText.color = new Color(_hideText.color.r, _hideText.color.g, _hideText.color.b, 0);
        }
    }

    public void OnEndEditing()
    {
        // float.MinValue stays negative after adding frame times, so the bar stays hidden until
        // the next value change.
        _passTime = float.MinValue;

    }
    public void OnValueChanged()
    {
        if (LangConfig.Current.IsArabic())
        {
            if (_passTime < 0)
            {
                _passTime = 0;
            }
            _realContent = EasyArabicCore.CorrectString(GetComponent<InputField>().text, 0, true);

        }
    }
    
    void Update()
    {
        _passTime += Time.deltaTime;

        // The bar shows in each second's second half, e.g. 1.7 leaves 0.7 and shows it, 2.2 leaves
        // 0.2 and hides it.
        _realText.text = _passTime > 0 && _passTime % 1f > 0.5f ? "|" + _realContent : _realContent;

    }
}
