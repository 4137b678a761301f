/*
 * Single cached prompt panel that shows a text message with an entry animation and hides itself
 * after a delay. Current fetches the instance from the UI manager's cache, which Awake fills.
 */
using UnityEngine;
using UnityEngine.UI;
/// <summary>
/// 通用提示面板
/// </summary>
public class PromptInfo : MonoBehaviour,UICacheInfo
{
    public Text proText;

    public UIElementEffect effect;
    UIHolderType UICacheInfo.HolderType()
    {
        return UIHolderType.Info;
    }

    bool UICacheInfo.GlobalCache()
    {
        return true;
    }

    GameObject UICacheInfo.CacheGameObject()
    {
        return gameObject;
    }

    public static PromptInfo Current
    {
        get { return QuabeRex.Singleton<UIManager>.Instance.GetCacheGameObject<PromptInfo>(); }
    }

    void Awake()
    {
        // If the cache refuses this instance, it returns without hiding itself.
        if (!QuabeRex.Singleton<UIManager>.Instance.AddCacheGameObject<PromptInfo>(this)) {
            return;
        }
        SetPrompting(false);
    }
    /// <summary>
    /// 正在提示
    /// </summary>
    private bool _prompting;
    private void SetPrompting(bool pro)
    {
        _prompting = pro;
        gameObject.SetActive(_prompting);
    }

    /// <summary>
    /// 显示提示
    /// </summary>
    /// <param name="notice">提示内容</param>
    /// <param name="time">显示时间</param>
    public void ShowPrompt(string notice, float time = 1.5f)
    {
        // CancelInvoke drops the earlier hide timer, so a new prompt gets its full time instead of
        // being cut short.
        if (_prompting) {
            CancelInvoke();
        }
        SetPrompting(true);

        proText.text = notice;
        effect.ShowAnim();
        // A time of zero or less keeps the prompt up until PromptFinished is called.
        if (time > 0) {
            Invoke("PromptFinished",time);
        }
	}


    public void PromptFinished()
    {
        SetPrompting(false);     
    }
}
