/*
 * Localised Text component: Refresh looks up langKey plus langKeyTail in LangConfig, optionally
 * formatted with _arg, writes the result through textStr, which applies Arabic shaping, and then
 * shrinks the font toward minFontSize if the text overflows. It refreshes on Start and on
 * CHANGE_UI_LANG_CONTENT_EVENT, and while the language config is not loaded it hides the Text and
 * waits for LaunchComplete. AutoCalculateMinFontSize is a measuring pass that switches LangConfig
 * through every active language and candidate key, shrinks the font until each text fits and
 * stores the minimum size, tallest height and largest-area text that Refresh uses later.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Linq;
using QuabeRex;
using UnityEngine.EventSystems;
using System.Collections.Generic;
using System;
using EasyAlphabetArabic;

[RequireComponent(typeof(Text))]
public class UITextLanguage : MonoBehaviour
{
    /// <summary>
    /// When true during play, any component with a computed minFontSize shows longestContent
    /// instead of its localised text, for layout checks.
    /// </summary>
    public static bool useLongestText = false;
    public const string CHANGE_UI_LANG_CONTENT_EVENT = "UITextLanguage_CHANGE_UI_LANG_CONTENT_EVENT";

    //多语言
    [TooltipAttribute("多语言key值")]
    public string langKey;

    //格式化字符串
    [TooltipAttribute("GetLangByKeyFormat方法使用的参数")]
    public string _arg;

    const char splitChar = '`';
    protected static char[] splitChars = new char[] { splitChar };

    /// <summary>
    /// A non-empty array means the key is set at runtime: Start skips its first Refresh, and the
    /// measuring pass checks every key in LangKeys that starts with any listed prefix.
    /// </summary>
    [TooltipAttribute("当多语言key不是固定的，使用这个数组匹配所有可能会放到该文本框的多语言key。如果文本key开头没有规律，就把所有key都加到数组里。")]
    public string[] checkStartKeys;

    [HideInInspector]
    public Text _text;

    [HideInInspector]
    public RectTransform _trans;

    /// <summary>
    /// Largest preferredWidth times preferredHeight found by the measuring pass; the text that
    /// reached it is stored in longestContent.
    /// </summary>
    [HideInInspector]
    public float maxArea;

    [HideInInspector]
    public float maxHeight;

    /// <summary>
    /// -1 until measured; CheckUseMinSize restores the font to this size before it measures.
    /// </summary>
    [HideInInspector]
    public int _defaultFontSize = -1;

    /// <summary>
    /// 0 or below turns shrinking off; set to -1 when the Text or a parent layout already sizes the
    /// text.
    /// </summary>
    [HideInInspector]
    public int minFontSize = -1;

    [HideInInspector]
    public string longestContent = string.Empty;

    string _langKeyTail;
    /// <summary>
    /// Setting the tail refreshes at once; the key looked up is langKey followed by the tail.
    /// </summary>
    public string langKeyTail
    {
        get
        {
            return _langKeyTail;
        }
        set
        {
            _langKeyTail = value;
            Refresh();
        }
    }


    protected virtual void Start()
    {

        // An empty key falls back to the text authored on the Text, so that string is used as the
        // key.
        if (string.IsNullOrEmpty(langKey))
        {
            langKey = textStr;
        }

        if (checkStartKeys.Length == 0)
        {
     
            Refresh();                      
        }

		// Paired with the unregister in OnDestroy.
		EventManager.RegisterEvent (
            CHANGE_UI_LANG_CONTENT_EVENT, 
            RefreshAfterLangChange);
    }

    protected virtual void OnDestroy() {
		EventManager.UnregisterEvent (
			CHANGE_UI_LANG_CONTENT_EVENT,
			RefreshAfterLangChange);
    }

	private void RefreshAfterLangChange() {
		Refresh ();
	}

    bool _tryRefreshAgain;
    public string textStr
    {
        get
        {
            return text.text;
        }
        set
        {
            // When shaping returns empty for non-empty input, the raw text stays and Update calls
            // Refresh every frame until shaping succeeds.
            _tryRefreshAgain = false;
            text.text = value;
            if (LangConfig.Current.IsArabic())
            {
                string t = EasyArabicCore.CorrectWithLineWrapping(null, text, 0);
                if (string.IsNullOrEmpty(t) && !string.IsNullOrEmpty(text.text))
                {
                    _tryRefreshAgain = true;
                    return;
                }
                text.text = t;
            }
        }
    }

    void Update()
    {
        if (LangConfig.Current.IsArabic() && _tryRefreshAgain)
        {
            Refresh();
        }
    }

    public Text text
    {
        get
        {
            if (_text == null)
            {
                _text = GetComponent<Text>();
            }
            return _text;
        }
        set
        {
            if (_text == null)
            {
                _text = GetComponent<Text>();
            }
            _text = value;
        }
    }

    /// <summary>
    /// Restores the default size, then shrinks only if the text is taller than the rect: when min
    /// is under 70% of default it first tries the midpoint plus one and drops to min if that still
    /// overflows, otherwise it goes straight to min.
    /// </summary>
    void CheckUseMinSize()
    {
        if (minFontSize <= 0)
            return;

        if (_trans == null)
            _trans = this.transform as RectTransform;

        if (_defaultFontSize > 0 && _defaultFontSize != text.fontSize)
        {
            text.fontSize = (int)_defaultFontSize;
        }

        if (minFontSize > 0 && minFontSize < text.fontSize)
        {
            float preferredHeight = text.preferredHeight;

            float bottomArea = preferredHeight - _trans.rect.size.y;
            float upArea = maxHeight - _trans.rect.size.y;

            if (bottomArea > 0)
            {
                // Example: default 40, min 20 gives 0.5, so size 31 is tried first; default 40,
                // min 30 gives 0.75, so 30 is used at once.
                if (minFontSize / (float)_defaultFontSize < 0.7f)
                {
                    text.fontSize = (int)(minFontSize + (_defaultFontSize - minFontSize) * 0.5f + 1);
                    if (text.preferredHeight > _trans.rect.size.y)
                    {
                        text.fontSize = minFontSize;
                    }
                }
                else
                {
                    text.fontSize = minFontSize;
                }
            }
        }
    }

    public virtual void Refresh()
    {
        string key = langKey + langKeyTail;

        textStr = GetLangByKey(key, _arg);

        CheckUseMinSize();
    }

    /// <summary>
    /// Removes its own subscription, shows the Text that GetLangByKey hid and refreshes.
    /// </summary>
    void OnLangConfigLoaded()
    {
        if (text == null)
            return;

        text.enabled = true;
        Singleton<GameManager>.Instance.LaunchComplete -= OnLangConfigLoaded;

        Refresh();
    }

    /// <summary>
    /// Returns longestContent in longest-text mode, the key itself while the config is not loaded,
    /// and otherwise the localised string, formatted with arg when one is given.
    /// </summary>
    protected string GetLangByKey(string key, string arg)
    {
        //因为需要进行自适应关系到排版问题，不能支持字符串拼接。
        //如果校对需要显示正常文本请注掉useLongestText

        if (Application.isPlaying && useLongestText && minFontSize != -1)
        {

            return longestContent;

        }
        else
        {

            if (!LangConfig.Current.IsLoaded)
            {
                text.enabled = false;
                Singleton<GameManager>.Instance.LaunchComplete += OnLangConfigLoaded;

                return key;
            }
            if (string.IsNullOrEmpty(arg))
            {
                return LangConfig.Current.GetLangByKey(key);
            }
            else
            {
                return LangConfig.Current.GetLangByKey(key, arg);
            }
        }
    }

	protected virtual bool KeyMatchCheck(string key)
    {
		// Prefix match against checkStartKeys; an empty key or an empty array never matches.
		if (string.IsNullOrEmpty (key))
			return false;

		if (checkStartKeys.Length > 0)
        {
        
	        foreach (string item in checkStartKeys)
            {
				if (key.StartsWith(item))
				{
					return true;
				}
	        }

		}
		return false;

	}

    public virtual void AutoCalculateMinFontSize(LangConfig lang)
    {
        maxHeight = 0;
        maxArea = 0;
        longestContent = string.Empty;

        _trans = this.GetComponent<RectTransform>();
        _text = this.GetComponent<Text>();

        if(text.font == null)
        {
            MTDebug.LogError("font is null:" + transform.root.name +"/.../" + transform.name + transform);
        }

        if (string.IsNullOrEmpty (langKey)) {
			langKey = textStr;
		}

        // Only logs when nothing matches; the pass goes on either way.
        CheckHasAnyKeyMatch(lang);

        // This size is the default that CheckUseMinSize and the final restore return to.
        _defaultFontSize = text.fontSize;

        // Best fit, a layout group that controls child size, or a parent ContentSizeFitter using
        // preferred size all size the text already, so shrinking is turned off with -1.
        if (text.resizeTextForBestFit) {
            minFontSize = -1;
            return;
		}

		// 1. UITextAutoUpdateArabic 与 UITextLanguage 冲突
		// 修改字体时脚本使用1.UITextAutoUpdateLayout中的脚本，attach到text组件上；2.移除所有美术拉上去的UITextAutoUpdateArabic
		// 在游戏中 UITextLanguage 已经处理了埃及语文化的字符翻转排版
		// 无论是 UITextAutoUpdateArabic 还是 UITextAutoUpdateLayout 在这两个脚本处理都是基于“手动编辑”的基础上的进一步的封装处理，所以移除而不影响样式和游戏功能
		// 在调试过程中由于 UITextAutoUpdateArabic 和  UITextLanguage 同时存在导致的bug无法定位发现位置，故添加这个错误日志进行强制提示
		if (this.GetComponent<UITextAutoUpdateArabic>() != null)
            MTDebug.LogError("UITextAutoUpdateArabic UITextLanguage 不能同时存在！！！" + langKey + " " +GetFullPath(transform));

        if (_trans.parent != null)
        {
            HorizontalOrVerticalLayoutGroup group = _trans.parent.GetComponent<HorizontalOrVerticalLayoutGroup>();
            if (group != null)
            {
                if (group.childControlHeight == true || group.childControlWidth == true)
                {
                    minFontSize = -1;
                    return;
                }
            }

            var contentSizeFitter = _trans.parent.GetComponent<ContentSizeFitter>();
            if (null != contentSizeFitter)
            {
                if (contentSizeFitter.horizontalFit == ContentSizeFitter.FitMode.PreferredSize ||
                    contentSizeFitter.verticalFit == ContentSizeFitter.FitMode.PreferredSize)
                {
                    minFontSize = -1;
                    return;
                }
            }
        }
        // Leaves lang.CurLangCode on the last active language.
        foreach (string langCode in LangConfig.ActiveLang) {
            lang.CurLangCode = langCode;
			if (checkStartKeys == null || checkStartKeys.Length == 0)
			{
                string content = GetLangByKey(langKey, _arg);
                content = FormateString(content);
                this.textStr = content;

                // Measures against the rect's current height, shrinking the font in place.
                CheckRectSize(content, _trans.rect.size.y);

			} else
			{
				foreach (string item in  lang.LangKeys.Keys)
				{
					if (KeyMatchCheck(item))
					{
                        string content = GetLangByKey(item, _arg);

						content = FormateString(content);
						this.textStr = content;

                        CheckRectSize(content, _trans.rect.size.y);
				    }
                }

            }


        }

        // The font only shrinks across all languages and keys, so its final size is the largest
        // that fit every measured text; it becomes minFontSize, then the default size and the
        // largest-area text are put back.
        minFontSize = text.fontSize;

        text.fontSize = _defaultFontSize;

        textStr = longestContent;
    }

    /// <summary>
    /// Estimates a size by walking up parents: inside a GridLayoutGroup, cell size plus own size;
    /// with point anchors, zero; otherwise own rect size plus the anchor span times the parent's
    /// estimate, so a y span of 0.5 under a parent estimated at 200 adds 100.
    /// </summary>
    Vector2 GetPreferedHeight(RectTransform rectTrans)
    {
        if (rectTrans.parent == null)
        {
            return rectTrans.rect.size;
        }

        var parentRectTrans = rectTrans.parent as RectTransform;

        if (parentRectTrans == null)
        {
            return rectTrans.rect.size;
        }

        var grid = parentRectTrans.GetComponent<GridLayoutGroup>();
        if (grid != null)
        {
            return grid.cellSize + rectTrans.rect.size;
        }

        if (rectTrans.anchorMin == rectTrans.anchorMax)
            return Vector2.zero;

        Vector2 anchor = rectTrans.anchorMax - rectTrans.anchorMin;

        if (anchor.x < 0 || anchor.y < 0)
        {
            MTDebug.LogError("多语言无法适配(Anchor 设置错误)：" + GetFullPath(rectTrans));
            return rectTrans.rect.size;
        }

        Vector2 parentHeight = GetPreferedHeight(parentRectTrans);

        return rectTrans.rect.size + new Vector2(parentHeight.x * anchor.x, parentHeight.y * anchor.y);

    }

    /// <summary>
    /// Outside a grid this is Text.preferredHeight; inside one, the text is laid out at the
    /// estimated width and converted from pixels with pixelsPerUnit.
    /// </summary>
    float PreferedHeight()
    {
        if (this.GetComponentInParent<GridLayoutGroup>() == null)
        {
            return text.preferredHeight;
        }
        TextGenerationSettings generationSettings = text.GetGenerationSettings(new Vector2(GetPreferedHeight(this._trans).x, 0));
        return text.cachedTextGeneratorForLayout.GetPreferredHeight(text.text, generationSettings) / text.pixelsPerUnit;

    }
    /// <summary>
    /// Records the tallest height and the largest-area text, then while the text is taller than
    /// height lowers the font by one and re-measures, stopping at size 0; a height of 0 or less
    /// skips it all.
    /// </summary>
    void CheckRectSize(string content, float height)
    {
        if (height <= 0)
            return;

        float preferredHeight = text.preferredHeight;
        float preferredWidth = text.preferredWidth;

        maxHeight = Mathf.Max(preferredHeight, maxHeight);

        if (preferredWidth * preferredHeight > this.maxArea)
        {
            this.maxArea = preferredWidth * preferredHeight;
            this.longestContent = content;
        }




        if (preferredHeight > height)
        {
            if (this.text.fontSize <= 0)
            {
                return;
            }

            text.fontSize--;
            this.CheckRectSize(content, height);
        }
    }

    /// <summary>
    /// True as soon as any language returns something other than langKey for the key or for a
    /// matching key; a result equal to langKey counts as no match.
    /// </summary>
    protected virtual bool CheckHasAnyKeyMatch(LangConfig lang)
    {
		foreach (string langCode in LangConfig.ActiveLang)
        {
			lang.CurLangCode = langCode;
			if (checkStartKeys == null || checkStartKeys.Length == 0)
			{
                string content = GetLangByKey(this.langKey, this._arg);
				if (content != this.langKey)
				{
					return true;
				}
			}
            else
            {

				foreach (var item in lang.LangKeys)
				{
					if (this.KeyMatchCheck(item.Key))
					{
                        string content = GetLangByKey(item.Key, this._arg);

						if (content != this.langKey)
						{
							return true;
						}
					}
				}
			}
			
        }
        MTDebug.LogError("没有找到任何匹配的多语言字段：key == " + this.langKey + " " + GetFullPath(this.transform));
        return false;
    }

    /// <summary>
    /// Builds "root/child/.../name" by recursing up to the root, for error logs.
    /// </summary>
    protected static string GetFullPath(Transform trans)
    {
        if (trans == null)
            return string.Empty;

        if (trans.parent == null)
        {
            return trans.name;
        }
        else
        {
            return GetFullPath(trans.parent) + "/" + trans.name;
        }
    }

    /// <summary>
    /// Swaps each placeholder tag for a fixed run of one repeated character, so the measured size
    /// covers that run instead of the tag text.
    /// </summary>
    public virtual string FormateString(string value)
    {
        if (string.IsNullOrEmpty(value))
        {
            return value;
        }
        //================
        //文本替换
        value.TrimStart();

        string result = value.Replace("<P0>", "脚脚脚脚脚脚脚脚脚脚脚脚脚脚脚");
        result = result.Replace("<C4>", "脚脚脚脚脚脚脚");
        result = result.Replace("<C9>", "脚脚脚脚脚脚脚脚脚脚脚脚脚脚脚");


        return result;
    }

}
