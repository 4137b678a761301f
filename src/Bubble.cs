/*
 * Keeps UI bubbles pinned over world-space targets and hands them out by type. A caller first
 * registers a Resources path per bubble type and sets the parent and canvas through
 * SetBubbleParent. Calling target.Bubble<T>() then returns the bubble already on that target, a
 * free pooled one of that type, or a newly instantiated prefab. Subclasses activate a bubble and
 * set its delay and show time. Each frame, Update waits out the delay, calls ShowAnim, places the
 * bubble and its background, then counts down the show time to HideAnim. Every bubble shares the
 * static canvas and padding.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using QuabeRex;

[ExecuteInEditMode]
public class Bubble<T> : MonoBehaviour where T : Bubble<T>
{
    public GameObject content;
    public GameObject target;
    public bool isCache = true;
    [SerializeField]
    protected Vector2 _offset = Vector2.zero;

    protected RectTransform _rectTransform;
    protected RectTransform _backgroundImageRectTransform;

    protected bool _usePadding = false;
    protected float _delayTime = -1;
    protected float _showTime = -1;

    private Vector2 _backgroundImagePositionBak;

    private bool _isActive;
    private bool _pause;

    public bool IsBackgroundImageOnLeftOfTarget
    {
        get
        {
            // Compares the background's centre x in canvas units (bubble position plus background
            // offset plus half the background width) with the target's x.
            return _rectTransform.anchoredPosition.x + _backgroundImageRectTransform.anchoredPosition.x + _backgroundImageRectTransform.sizeDelta.x / 2 < TargetScreenPosition.x;
        }
    }

    private Vector2 TargetScreenPosition
    {
        get
        {
            // Viewport coordinates run from 0 to 1, so multiplying by the canvas size gives canvas
            // units. For example, viewport (0.5, 0.25) on a 1920x1080 canvas gives (960, 270).
            // This needs canvasRectTransform to have been set through SetBubbleParent.
            var targetViewport = Camera.main.WorldToViewportPoint(target.transform.position);
            targetViewport.z = 0;

            var canvasSize = BubbleExtension.canvasRectTransform.rect;
            targetViewport.x *= canvasSize.width;
            targetViewport.y *= canvasSize.height;
            
            return targetViewport;
        }
    }

    public Vector2 DirectionToTarget
    {
        get
        {
            // Uses the same point as IsBackgroundImageOnLeftOfTarget: background position plus
            // half its size, on both axes.
            var thisPosition = _backgroundImageRectTransform.anchoredPosition + _rectTransform.anchoredPosition + _backgroundImageRectTransform.sizeDelta / 2;
            return TargetScreenPosition - thisPosition;
        }
    }

    protected bool IsActive
    {
        get
        {
            return _isActive;
        }
        set
        {
            // Acts only on a real change. It resets delay, show time and pause so each activation
            // starts fresh. Deactivating a bubble whose isCache is off destroys its GameObject
            // instead of keeping it for reuse.
            if (_isActive != value)
            {
                _isActive = value;
                _delayTime = -1;
                _showTime = -1;
                _pause = false;
                gameObject.SetActive(_isActive);
                if (!_isActive && !isCache)
                {
                    GameObject.Destroy(gameObject);
                }
            }
        }
    }

    public virtual void PauseOrResume(bool pause)
    {
        // Pausing only takes effect while active. While paused, Update hides the content and
        // freezes both timers.
        if (IsActive && _pause != pause)
        {
            _pause = pause;
        }
    }

    protected virtual void Awake()
    {
        _rectTransform = GetComponent<RectTransform>();
        // Requires a child of content named BackgroundImage. Its starting position is kept as the
        // base offset that UpdateBackgroundImagePosition clamps each frame.
        _backgroundImageRectTransform = content.transform.Find("BackgroundImage").GetComponent<RectTransform>();
        _backgroundImagePositionBak = _backgroundImageRectTransform.anchoredPosition;
    }

    protected virtual void Update()
    {
        if (target == null)
        {
            IsActive = false;
            return;
        }
        if (_pause)
        {
            content.gameObject.SetActive(false);
            return;
        }
        // _delayTime is -1 when unused. A positive value counts down with the content hidden, and
        // on the frame it drops to zero or below, ShowAnim runs and the bubble is drawn in that
        // same frame.
        if (_delayTime > 0)
        {
            _delayTime -= Time.deltaTime;
            if (_delayTime > 0)
            {
                content.gameObject.SetActive(false);
                return;
            }
            else
            {
                ShowAnim();
            }
        }
        content.gameObject.SetActive(true);
        UpdateViews();
        // The show time counts down only while the content is visible. It is set to -1 before
        // HideAnim so an animated hide is started once, not every frame.
        if (_showTime > 0)
        {
            _showTime -= Time.deltaTime;
            if (_showTime <= 0)
            {
                _showTime = -1;
                HideAnim();
            }
        }
    }

    protected virtual void UpdateViews()
    {
        UpdatePosition();
        UpdateBackgroundImagePosition();
    }

    protected virtual void ShowAnim()
    {

    }

    /// <summary>
    /// The base hide deactivates at once. Animated subclasses call this at the end of their out
    /// animation.
    /// </summary>
    protected virtual void HideAnim()
    {
        IsActive = false;
    }

    public virtual void Stop()
    {
        HideAnim();
    }

    private void UpdatePosition()
    {
        _rectTransform.anchoredPosition = TargetScreenPosition + _offset;
    }

    private void UpdateBackgroundImagePosition()
    {
        // Works in canvas space: the bubble position plus the saved offset is clamped inside the
        // canvas minus the padding and the background's own size, then turned back into a local
        // offset. For example, with a 1920-wide canvas, 280 padding per side and a 400-wide
        // background, x is kept within 280 to 1240.
        var anchoredPosition = _rectTransform.anchoredPosition + _backgroundImagePositionBak;
        if (_usePadding)
        {
            anchoredPosition.x = Mathf.Clamp(anchoredPosition.x, BubbleExtension.padding.left, BubbleExtension.canvasRectTransform.sizeDelta.x - BubbleExtension.padding.right - _backgroundImageRectTransform.sizeDelta.x);
            anchoredPosition.y = Mathf.Clamp(anchoredPosition.y, BubbleExtension.padding.bottom, BubbleExtension.canvasRectTransform.sizeDelta.y - BubbleExtension.padding.top - _backgroundImageRectTransform.sizeDelta.y);
        }
        _backgroundImageRectTransform.anchoredPosition = anchoredPosition - _rectTransform.anchoredPosition;
    }

}

public static class BubbleExtension
{
    /// <summary>
    /// Holds bubbles of every type as object so one list serves all T; lookups filter them with an
    /// as cast.
    /// </summary>
    private static List<object> _bubbles = new List<object>();
    private static Dictionary<Type, string> _bubbleResoucePathes = new Dictionary<Type, string>();

    public static Transform bubbleParent = null;
    public static RectTransform canvasRectTransform = null;
    /// <summary>
    /// RectOffset takes left, right, top, bottom, so the margins are 280 at the sides, 150 at the
    /// top and 100 at the bottom. They are applied only when a bubble sets _usePadding.
    /// </summary>
    public static RectOffset padding = new RectOffset(280, 280, 150, 100);

    public static void RegisterBubbleResoucePath<T>(string resoucePath) where T : Bubble<T>
    {
        var type = typeof(T);
        // Registering the same type again replaces its path.
        if (_bubbleResoucePathes.ContainsKey(type))
        {
            _bubbleResoucePathes[type] = resoucePath;
        }
        else
        {
            _bubbleResoucePathes.Add(type, resoucePath);
        }
    }

    public static string GetBubbleResoucePath<T>() where T : Bubble<T>
    {
        var path = string.Empty;
        var type = typeof(T);
        // For an unregistered type TryGetValue writes null into path, so callers test with
        // IsNullOrEmpty.
        _bubbleResoucePathes.TryGetValue(type, out path);
        return path;
    }

    public static void SetBubbleParent(Transform parent, Canvas canvas)
    {
        bubbleParent = parent;
        if (canvas == null)
        {
            canvasRectTransform = null;
        }
        else
        {
            canvasRectTransform = (RectTransform)canvas.transform;
        }
    }

    /// <summary>
    /// Poping up a bubble on the specified target.
    /// </summary>
    /// <returns>To getter bubble, reference it to a public variable.</returns>
    /// <param name="target">Target.</param>
    /// <typeparam name="T">A Bubble Type, must register in method RegisterBubbleResoucePath() before being used.</typeparam>
    public static T Bubble<T>(this GameObject target) where T : Bubble<T>
    {
        // Nothing can be created until SetBubbleParent has supplied a parent.
        if (bubbleParent == null)
        {
            return null;
        }
        T bubble = null;
        var i = 0;
        // One pass removes null entries without advancing i. It returns immediately a T already
        // bound to this target, and otherwise remembers the first T with no target for reuse.
        while (i < _bubbles.Count)
        {
            if (_bubbles[i] == null)
            {
                _bubbles.RemoveAt(i);
            }
            else
            {
                var b = _bubbles[i] as T;
                if (b != null)
                {
                    if (b.target == target)
                    {
                        return b;
                    }
                    if (bubble == null && b.target == null)
                    {
                        bubble = b;
                    }
                }
                i++;
            }
        }
        // With no free bubble, the registered prefab is instantiated under bubbleParent, keeping
        // its local layout, and added to the pool. A missing path or prefab leaves the result
        // null.
        if (bubble == null)
        {
            string prefabName = GetBubbleResoucePath<T>();
            if (!string.IsNullOrEmpty(prefabName))
            {
                var prefab = Resources.Load<GameObject>(prefabName);
                if (prefab != null)
                {
                    GameObject brickInstance = GameObject.Instantiate(prefab);
                    if (brickInstance != null)
                    {
                        brickInstance.transform.SetParent(bubbleParent, false);
                        bubble = brickInstance.GetComponent<T>();
                        _bubbles.Add(bubble);
                    }
                }
            }

        }
        if (bubble != null)
        {
            bubble.target = target;
            // Earlier siblings draw first, so the bubble just handed out is drawn beneath older
            // ones under the same parent.
            bubble.transform.SetAsFirstSibling();
        }
        return bubble;
    }
}
