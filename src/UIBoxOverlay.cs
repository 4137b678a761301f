/*
 * A black overlay, cached in UIManager, that dims the screen behind the topmost active sibling
 * carrying a UIBoxOverlayInfo. Those components call StaticUpdateView when enabled or disabled;
 * UpdateView then picks the box, reorders siblings so the overlay sits just under it and fades in
 * with the box's alpha, or fades out and deactivates when no box remains, and raises update and
 * changed events. Clicks on the overlay are forwarded to the chosen box.
 */
using UnityEngine;
using QuabeRex;
using QuabeRex.Utils;

public class UIBoxOverlay : MonoBehaviour, UICacheInfo
{
    public static string UIBoxOverlayInfoUpdateEvent = "UIBoxOverlayInfoUpdate";
    public static string UIBoxOverlayInfoChangedEvent = "UIBoxOverlayInfoChangedEvent";

    private ModalOverlay _overlay;
    private ImageFade _imageFade;

    private UIBoxOverlayInfo _lastUIBoxOverlayInfo;

    #region UICacheInfo
    UIHolderType UICacheInfo.HolderType()
    {
        return UIHolderType.Box;
    }

    bool UICacheInfo.GlobalCache()
    {
        return true;
    }

    GameObject UICacheInfo.CacheGameObject()
    {
        return this.gameObject;
    }
    #endregion

    public static UIBoxOverlay Current
    {
        get
        {
            if (UIManager.Instance == null)
            {
                return null;
            }
            return UIManager.Instance.GetCacheGameObject<UIBoxOverlay>();
        }
    }

    #region Static
    public static void StaticUpdateView()
    {
        var boxOverlay = UIBoxOverlay.Current;
        if (boxOverlay != null)
        {
            boxOverlay.UpdateView();
        }
    }
    #endregion

    void Awake()
    {
        // When UIManager refuses to cache this instance, Awake stops before adding the overlay and
        // fade components.
        if (!UIManager.Instance.AddCacheGameObject<UIBoxOverlay>(this))
        {
            return;
        }

        _overlay = this.gameObject.AddComponent<ModalOverlay>();
        _overlay.color = Color.black;
        _overlay.clickHandler = OverlayClickHandler;

        _imageFade = this.gameObject.AddComponent<ImageFade>();
    }

    public static bool HasBox()
    {
        var uiBoxOverlay = UIBoxOverlay.Current;
        // True while some box holds the overlay.
        return uiBoxOverlay != null && uiBoxOverlay._lastUIBoxOverlayInfo != null;
    }

    void UpdateView()
    {
        var oldUIBoxOverlayInfo = _lastUIBoxOverlayInfo;

        _lastUIBoxOverlayInfo = null;

        var parentTF = this.transform.parent;
        // Scans siblings from last to first, so the last active box in the hierarchy, drawn on
        // top, wins.
        for (var i = parentTF.childCount; i > 0; i--)
        {
            var index = i - 1;

            GameObject child = parentTF.GetChild(index).gameObject;
            if (child.activeSelf)
            {
                _lastUIBoxOverlayInfo = child.GetComponent<UIBoxOverlayInfo>();
                if (_lastUIBoxOverlayInfo != null)
                {
                    _imageFade.AlpValue = _lastUIBoxOverlayInfo.alphaValue;
                    _imageFade.StopActionAnim();
                    _imageFade.FadeInAnim(null, false);
                    // Moving the overlay to the end and then the box after it leaves the box
                    // directly above the overlay.
                    this.transform.SetAsLastSibling();
                    break;
                }
            }
        }

        if (_lastUIBoxOverlayInfo != null)
        {
            if (_lastUIBoxOverlayInfo.gameObject.activeSelf)
            {
                _lastUIBoxOverlayInfo.transform.SetAsLastSibling();
            }
            this.gameObject.SetActive(true);
        }
        else
        {
            // FadeOutAnim deactivates the overlay when the fade ends; if the fade does not start,
            // it is called directly.
            if (!_imageFade.FadeOutAnim(FadeOutAnim))
            {
                FadeOutAnim();
            }
        }

        EventManager.ExecuteEvent(UIBoxOverlayInfoUpdateEvent);

        // The changed event fires only when a different box, or none, is now chosen.
        if (oldUIBoxOverlayInfo != _lastUIBoxOverlayInfo)
        {
            EventManager.ExecuteEvent(UIBoxOverlayInfoChangedEvent);
        }
    }

    public void FadeOutAnim()
    {
        this.gameObject.SetActive(false);
    }
        
    public void OverlayClickHandler()
    {
        if (_lastUIBoxOverlayInfo != null)
        {
            _lastUIBoxOverlayInfo.ActiveBoxOverlayClick();
        }
    }
}
