/*
 * A text bubble that shows a localized string over a target, playing the Dialog_in and Dialog_out
 * curve actions instead of switching instantly. With autoStop it stays up for a time based on the
 * text length.
 */
using UnityEngine;
using UnityEngine.UI;

[ExecuteInEditMode]
public class NoticeBubble : Bubble<NoticeBubble>
{
    [SerializeField]
    private Text _text;

    [SerializeField, Tooltip("English characters per second, 1 Chinese character is treated as 3-5 English characters.")]
    private float _readSpeed = 3.0f;

    public UIElementEffectCurveTemplateAction inOutCurve;
    public string ShowCurve = "Dialog_in";
    public string HideCurve = "Dialog_out";

    private float ReadTime
    {
        get
        {
            // For example, 30 characters at the default 3 per second gives 10 seconds.
            return _text.text.Length / _readSpeed;
        }
    }

    public void Speak(float delayTime, string content, bool autoStop, bool usePadding)
    {
        _text.text = LangConfig.Current.GetLangByKey(content, MapManager.Current.User);

        IsActive = true;

        _delayTime = delayTime;
        _usePadding = usePadding;

        if (autoStop)
        {
            _showTime = ReadTime;
        }
        else
        {
            _showTime = -1;
        }

        if(_delayTime <= 0)
        {
            ShowAnim();
        }
        Update();
    }

    protected override void ShowAnim()
    {
        content.transform.localScale = Vector3.one;
        inOutCurve.name = ShowCurve;
        inOutCurve.StartAction(content.transform);
    }

    protected override void HideAnim()
    {
        inOutCurve.name = HideCurve;
        // base.HideAnim is handed to the curve action rather than called here, so deactivation is
        // left to that action.
        inOutCurve.StartAction(content.transform, base.HideAnim);
    }
}
