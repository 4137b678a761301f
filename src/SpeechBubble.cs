/*
 * A bubble that speaks a localized string split on the </n> marker into pages, one at a time.
 * ShowAnim takes the next page, sizes the background to it and sets its show time. When that time
 * runs out, HideAnim either schedules the next page or, after the last page with auto-stop on,
 * plays the out curve. SpeechBubbleArrow points the arrow toward the target each frame.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections.Generic;

[ExecuteInEditMode]
public class SpeechBubble : Bubble<SpeechBubble>
{
    [Tooltip("Arrow image pointing left."), SerializeField]
    private SpeechBubbleArrow Arrow;

    private Text _text;

    private Queue<string> _texts;
    private bool _autoStop = false;

    [SerializeField, Tooltip("English characters per second, 1 Chinese character is treated as 3-5 English characters.")]
    private float _readSpeed = 3.0f;

    public UIElementEffectCurveTemplateAction inOutCurve;
    public string ShowCurve = "Dialog_in";
    public string HideCurve = "Dialog_out";

    private float ReadTime
    {
        get
        {
            return _text.text.Length / _readSpeed;
        }
    }

    public void Speak(float delayTime, string content, bool autoStop = true, bool usePadding = false)
    {
        if (TestSpeechBubble.IsTestBubbleKey())
        {
            _texts = Split(LangConfig.Current.GetLangByKey(TestSpeechBubble.TestBubbleKey()));
        }
        else
        {
            _texts = Split(LangConfig.Current.GetLangByKey(content, MapManager.Current.User));
        }
        _usePadding = usePadding;
        // With no pages nothing is activated, though padding is already updated and Update still
        // runs.
        if (_texts.Count > 0)
        {
            IsActive = true;
            _autoStop = autoStop;
            _delayTime = delayTime;
            if (_delayTime <= 0)
            {
                ShowAnim();
            }
        }
        Update();
    }

    protected override void Awake()
    {
        base.Awake();
        _text = GetComponentInChildren<Text>();
    }

    private static Queue<string> Split(string text)
    {
        // Empty pieces are dropped, so "A</n></n>B" gives two pages and a string of only markers
        // gives none.
        var texts = text.Split(new string[] { "</n>" }, StringSplitOptions.RemoveEmptyEntries);
        return new Queue<string>(texts);
    }

    protected override void UpdateViews()
    {
        base.UpdateViews();
        Arrow.UpdateViews(DirectionToTarget);
    }

    protected override void ShowAnim()
    {
        if (_texts != null && _texts.Count > 0)
        {
            var backgroundImage = _text.transform.GetComponent<RectTransform>();
            // Width is reset to 600 before each page so preferredWidth is measured against the
            // same limit. The background takes the smaller of 600 and the preferred width, plus
            // 35; a 420-wide line gives 455.
            backgroundImage.sizeDelta = new Vector2(600, backgroundImage.sizeDelta.y);
            _text.text = _texts.Dequeue();
            // Every page gets a read time, but after the last page, HideAnim does nothing unless
            // _autoStop is set, so the bubble stays up.
            _showTime = ReadTime;

            var paddings = 35;
            var background = transform.Find("Content/BackgroundImage").GetComponent<RectTransform>();
            background.sizeDelta = new Vector2(Math.Min(backgroundImage.sizeDelta.x, _text.preferredWidth) + paddings, _text.preferredHeight + paddings);

            content.transform.localScale = Vector3.one;
            inOutCurve.name = ShowCurve;
            inOutCurve.StartAction(content.transform);
        }
        else if (_autoStop)
        {
            base.HideAnim();
        }
    }

    protected override void HideAnim()
    {
        if (_texts != null && _texts.Count > 0)
        {
            // Instead of hiding, a 0.1 s delay makes the base Update hide the content briefly and
            // then call ShowAnim for the next page.
            _delayTime = 0.1f;
        }
        else if (_autoStop)
        {
            inOutCurve.name = HideCurve;
            inOutCurve.StartAction(content.transform, base.HideAnim);
        }
    }

    public override void Stop()
    {
        if (_texts != null)
        {
            _texts.Clear();
        }
        // Forcing auto-stop makes HideAnim take the out-curve branch even for a bubble speaking
        // without auto-stop.
        _autoStop = true;
        HideAnim();
    }
}

public class SpeechBubbleArrow :MonoBehaviour
{
    [Tooltip("Arrow's position is related to Relative Point on this image."), SerializeField]
    private RectTransform _backgroundImage;
    [Tooltip("Offset add to Relative Point."), SerializeField]
    private Vector2 _offset;

    private RectTransform rectTransform;
    private Vector2 lastDirection = Vector2.zero;

    private void Awake()
    {
        rectTransform = transform.GetComponent<RectTransform>();
    }

    public void UpdateViews(Vector2 dirction)
    {
        // Changes under one canvas unit on both axes are ignored.
        if (Mathf.Abs(dirction.x - lastDirection.x) < 1 && Mathf.Abs(dirction.y - lastDirection.y) < 1)
        {
            return;
        }
        lastDirection = dirction;
        var targetPoint = Vector2.zero;
        var scale = Vector2.one;
        //X
        targetPoint.x = dirction.x + _backgroundImage.sizeDelta.x / 2;
        if (targetPoint.x < _offset.x)
        {
            targetPoint.x = _offset.x;
        }
        else if (targetPoint.x > _backgroundImage.sizeDelta.x - _offset.x)
        {
            targetPoint.x = _backgroundImage.sizeDelta.x - _offset.x;
        }
        //Y
        if (dirction.y > 0)
        {
            targetPoint.y = _backgroundImage.sizeDelta.y - _offset.y;
            scale.y = -1;
        }
        else
        {
            targetPoint.y = _offset.y;
        }
        if (dirction.x > 0)
        {
            scale.x = -1;
        }
        rectTransform.anchoredPosition = _backgroundImage.anchoredPosition + targetPoint;
        rectTransform.localScale = new Vector3(scale.x, scale.y, 1);
    }
}
