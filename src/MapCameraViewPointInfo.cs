using System;
using UnityEngine;

/// <summary>
/// One glide segment of the map camera: to a local position and, when above zero, an orthographic
/// size, over a duration with an easing function (linear when null).
/// </summary>
public class MapCameraViewPointInfo
{
    private Vector3 _targetPos;
    private float _targetSize;
    private float _duration;
    private Func<float, float> _ease;

    private Vector3 _startPos;
    private float _startSize;
    private float _passedTime;

    public MapCameraViewPointInfo(Vector3 targetPos, float targetOrthographicSize, float duration, Func<float, float> ease)
    {
        _targetPos = targetPos;
        _targetSize = targetOrthographicSize;
        _duration = duration;
        _ease = ease;
    }

    public void Tigger(MapCamera mapCamera)
    {
        _startPos = mapCamera.camera.transform.localPosition;
        _startSize = mapCamera.camera.orthographicSize;
        _passedTime = 0f;
    }

    public float NeedTime()
    {
        return Mathf.Max(0f, _duration - _passedTime);
    }

    public void Update(MapCamera mapCamera, float deltaTime)
    {
        _passedTime += deltaTime;
        float t = _duration <= 0f ? 1f : Mathf.Clamp01(_passedTime / _duration);
        if (_ease != null)
            t = _ease(t);
        mapCamera.camera.transform.localPosition = _startPos + (_targetPos - _startPos) * t;
        if (_targetSize > 0f)
        {
            mapCamera.camera.orthographicSize = _startSize + (_targetSize - _startSize) * t;
        }
    }
}
