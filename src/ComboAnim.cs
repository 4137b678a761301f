/*
 * Plays a one-shot combo celebration. It picks a random variant of the requested tier and shows
 * its word either as a Spine skin or as a localized Text, depending on the current language. It
 * then starts the background and effect Spine animations and the matching sound, and hides itself
 * after a fixed delay. ShowEffect returns that delay so callers can wait for it, and OnDestroy
 * stops the scheduled hide.
 */
using UnityEngine;
using UnityEngine.UI;
using Spine.Unity;
using QuabeRex;
using QuabeRex.Actions;

[System.Serializable]
public class ComboWordTextConfig
{
    /// <summary>
    /// Language code compared with LangConfig.Current.CurLangCode; a match switches the word to the
    /// Text path.
    /// </summary>
    public string code;
    public int font;
    public bool outLine;
}

public class ComboAnim : MonoBehaviour
{
    public Animator animator;
    public SkeletonGraphic bg;
    public SkeletonGraphic effect;

    public SkeletonGraphic wordSpine;

    public Text wordText;
    public Outline wordTextOutLine;
    public ComboWordTextConfig[] wordTextConfigs;

    /// <summary>
    /// Seconds before Hide runs; this is also the value ShowEffect returns.
    /// </summary>
    private static float animTimeLength = 1.633f;
    private static string _spineAnim = "show";
    /// <summary>
    /// Variant counts per tier; a count of 5 yields names small_1 to small_5.
    /// </summary>
    private static int _smallComboNum = 5;
    private static int _middleComboNum = 4;
    private static int _bigComboNum = 2;

    public float ShowEffect(string animName)
    {
        gameObject.SetActive(true);
        int num = -1;
        if (animName == "small")
        {
            num = _smallComboNum;
        }
        else if (animName == "middle")
        {
            num = _middleComboNum;
        }
        else if (animName == "big")
        {
            num = _bigComboNum;
        }

        string curName = animName;
        if (num > 0)
        {
            // Random.Range with ints excludes the upper bound, so for "middle" (4) it returns
            // 0..3, giving "middle_1" to "middle_4". Names other than the three tiers are used
            // unchanged.
            curName = string.Format("{0}_{1}", animName, Random.Range(0, num) + 1);
        }
        string lang = LangConfig.Current.CurLangCode;
        bool useSpineWord = true;
        // The loop has no break, so if several configs share the code, the last one's outline
        // setting wins.
        foreach (var conf in wordTextConfigs)
        {
            if (lang == conf.code)
            {
                useSpineWord = false;
                wordTextOutLine.enabled = conf.outLine;
            }
        }
        if (useSpineWord)
        {
            wordSpine.gameObject.SetActive(true);
            wordText.gameObject.SetActive(false);
            wordSpine.initialSkinName = curName;
            wordSpine.Skeleton.SetSkin(curName);
            wordSpine.AnimationState.SetAnimation(0, _spineAnim, false);
        }
        else
        {
            wordSpine.gameObject.SetActive(false);
            wordText.gameObject.SetActive(true);
            wordText.text = LangConfig.Current.GetLangByKey(string.Format("rewardtext.{0}", curName));
            if(lang == "ar")
            {
                // For Arabic the localized string is passed, via the Text component, through the
                // Arabic reshaping helper, and the result replaces the text.
                wordText.text = EasyAlphabetArabic.EasyArabicCore.CorrectWithLineWrapping(null, wordText, 0);
            }
            animator.Play("RewardText", 0, 0f);
        }
        bg.AnimationState.SetAnimation(0, _spineAnim, false);
        effect.AnimationState.SetAnimation(0, _spineAnim, false);
        SoundManager.Instance.Combo(curName);
        // The hide is scheduled as an action on this GameObject, which is why OnDestroy stops its
        // actions.
        gameObject.RunActions(new MTDelayTime(animTimeLength),
            new MTCallFunc( () => { Hide(); } )
        );
        return animTimeLength;
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }

    void OnDestroy()
    {
        gameObject.StopAllActions();
    }
}
