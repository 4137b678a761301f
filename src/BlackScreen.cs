/*
 * Plays a timed mask animation over the screen. Each Zoom method shows the panel, picks one of
 * three curves and restarts the clock. Update then samples that curve every frame into the mask
 * texture's scale and offset, and hides the panel once the curve's last key time is reached.
 */
using UnityEngine;
using UnityEngine.UI;

public class BlackScreen : ContentUIBase<BlackScreen>
{
    [SerializeField]
    private AnimationCurve _scaleInOutCurve;
    [SerializeField]
    private AnimationCurve _scaleOutCurve;
    [SerializeField]
    private AnimationCurve _scaleInCurve;
    [SerializeField]
    private Image _image;

    private AnimationCurve _scaleCurve;
    private float _time;
    private bool _isScaling;

    public void ZoomInOut()
    {
        Show();
        _scaleCurve = _scaleInOutCurve;
        _time = 0;
        _isScaling = true;
    }

    public void ZoomOut()
    {
        Show();
        _scaleCurve = _scaleOutCurve;
        _time = 0;
        _isScaling = true;
    }

    public void ZoomIn()
    {
        Show();
        _scaleCurve = _scaleInCurve;
        _time = 0;
        _isScaling = true;
    }

    private const string MaskTex = "_MaskTex";

    void Awake()
    {
        Hide();
    }

    void Update()
    {
        if (_isScaling)
        {
            _time += Time.deltaTime;
            // The duration comes from the time of the chosen curve's last key, not from a separate
            // setting.
            var animTime = _scaleCurve.keys[_scaleCurve.length - 1].time;
            if (_time >= animTime)
            {
                _isScaling = false;
                Hide();
            }
            else
            {
                var scale = _scaleCurve.Evaluate(_time);
                UpdateMaskTex(scale);
            }
        }
    }

    private void UpdateMaskTex(float scale)
    {
        // The width term is multiplied by the aspect ratio so the mask keeps its proportions on a
        // non-square screen. For example, on 1920x1080 with scale 2, scaleV is (0.889, 0.5) and
        // the offset below is (0.056, 0.25), which centres the scaled texture.
        var scaleV = new Vector2(1 / scale * Screen.width / Screen.height, 1 / scale);
        _image.material.SetTextureScale(MaskTex, scaleV);
        var offset = new Vector2(-(scaleV.x / 2 - 0.5f), -(scaleV.y / 2 - 0.5f));
        _image.material.SetTextureOffset(MaskTex, offset);
    }
}
