/*
 * Offsets the target linearly from the local position it had when isExecute turned true. After
 * info.delay, progress runs from 0 to 1 over info.duration, and the target sits at start plus the
 * distance vector times progress. Time comes from Time.deltaTime in Update, so it follows the
 * game's time scale. Scale is only recorded at start for GetOriginalScale and is never changed.
 */
using System;
using UnityEngine;

/// <summary>
/// Moves a target by info's distances over info.duration after info.delay, then calls
/// endCallBack. Setting isExecute to false stops it and calls interruptCallBack. With
/// info.autoDestroy its object is destroyed when it ends or is stopped.
/// </summary>
public class CurveTemplate : MonoBehaviour
{
    public CurveTemplateInfo info = new CurveTemplateInfo();
    public Action endCallBack;
    public Action interruptCallBack;
    public Transform target { get; set; }

    private bool _isExecute;
    private float _timeCount;
    private Vector3 _startPos;
    private Vector3 _originalScale = Vector3.one;

    public bool isExecute
    {
        get { return _isExecute; }
        set
        {
            // Setting the current value again does nothing, so the start position is not
            // re-captured mid-run.
            if (value == _isExecute)
                return;
            _isExecute = value;
            if (value)
            {
                _timeCount = 0f;
                if (target != null)
                {
                    _startPos = target.localPosition;
                    _originalScale = target.localScale;
                }
            }
            else
            {
                // Only a stop before Length counts as an interruption; the natural end in Update
                // clears the field directly and never comes through here.
                if (_timeCount < Length && interruptCallBack != null)
                    interruptCallBack();
                if (info.autoDestroy)
                    Destroy(gameObject);
            }
        }
    }

    public float Length
    {
        get { return info.delay + info.duration; }
    }

    public Vector3 GetOriginalScale()
    {
        return _originalScale;
    }

    public float TimeCount(bool withDelay = true)
    {
        // Without the delay the time is clamped at zero, e.g. delay 0.5 with 0.3 s elapsed gives
        // 0.
        return withDelay ? _timeCount : Mathf.Max(0f, _timeCount - info.delay);
    }

    public float Progress()
    {
        // A zero duration jumps to the full distance as soon as the delay has passed.
        if (info.duration <= 0f)
            return 1f;
        // E.g. delay 1, duration 2, 2 s elapsed: (2 - 1) / 2 = 0.5.
        return Mathf.Clamp01((_timeCount - info.delay) / info.duration);
    }

    void Update()
    {
        if (!_isExecute)
            return;
        _timeCount += Time.deltaTime;
        float p = Progress();
        if (target != null && _timeCount >= info.delay)
        {
            target.localPosition = _startPos + new Vector3(info.distanceX, info.distanceY, info.distanceZ) * p;
        }
        if (_timeCount >= Length)
        {
            // A looping curve snaps back to the start and never ends on its own, so endCallBack is
            // never called.
            if (info.loop)
            {
                _timeCount = 0f;
                if (target != null)
                    target.localPosition = _startPos;
                return;
            }
            _isExecute = false;
            if (endCallBack != null)
                endCallBack();
            if (info.autoDestroy)
                Destroy(gameObject);
        }
    }
}
