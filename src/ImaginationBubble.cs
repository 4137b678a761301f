/*
 * A bubble that shows a sprite from Resources/ImaginationBubble at its native size over a target,
 * with optional padding clamping. With autoStop it hides after _duration seconds. A click fires
 * OnClickEvent through EventManager with the argument given to Image, unless that argument is
 * empty or Stop has cleared it.
 */
using QuabeRex;
using QuabeRex.Utils;
using UnityEngine;
using UnityEngine.UI;

public class ImaginationBubble : Bubble<ImaginationBubble>
{
    public static string OnClickEvent = "ImaginationBubbleOnClickEvent";

    [SerializeField, Tooltip("Dislay duration used when autoStop is toggled.")]
    private float _duration = 1.0f;

    private string _clickEventArg;
    private Image _image;

    private Image ImageView
    {
        get
        {
            if (_image == null)
            {
                // The nested image is looked up on first use and cached.
                _image = content.transform.Find("BackgroundImage/ImaginationImage").GetComponent<Image>();
            }

            return _image;
        }
    }

    public void Image(float delayTime, string spriteName, bool autoStop, bool usePadding, string clickEventArg)
    {
        // Activation comes first because a change of IsActive resets the delay and show time that
        // the lines below assign.
        IsActive = true;

        ImageUtil.SetImageWithSpriteNativeSize(ImageView, Resources.Load<Sprite>("ImaginationBubble/" + spriteName));

        _clickEventArg = clickEventArg;
        _delayTime = delayTime;
        _usePadding = usePadding;

        if (autoStop)
        {
            _showTime = _duration;
        }
        else
        {
            _showTime = -1;
        }

        if (_delayTime <= 0)
        {
            ShowAnim();
        }
        // Running Update directly places the bubble and applies the delay in the same frame.
        Update();
    }

    public override void Stop()
    {
        _clickEventArg = string.Empty;
        base.Stop();
    }

    protected override void Awake()
    {
        base.Awake();

        var onPointerClick = EventTriggerListener.Get(gameObject);
        onPointerClick.onClick += OnPointerClick;
            
    }

    private void OnPointerClick(GameObject obj)
    {
        if (!string.IsNullOrEmpty(_clickEventArg))
        {
            EventManager.ExecuteEvent(OnClickEvent, _clickEventArg);
        }
    }
}
