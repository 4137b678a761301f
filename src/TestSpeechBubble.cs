/*
 * Debug helper that steps through speech-bubble text keys one at a time. TestBubbles builds the
 * key list from the language config on its first call and advances the index on each call,
 * SetTestIndex keeps the index and the on-screen counter in step, and the static IsTestBubbleKey
 * and TestBubbleKey let other code ask for the selected key. The most recent instance to run Awake
 * is the one the statics read.
 */
using QuabeRex.Utils;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
public class TestSpeechBubble : MonoBehaviour
{
    public Text text;

    /// <summary>
    /// Set in Awake; the static queries return no key while it is null.
    /// </summary>
    private static TestSpeechBubble _curr;
    public static TestSpeechBubble Curr
    {
        get { return _curr; }
    }

    /// <summary>
    /// -1 means no key is selected; otherwise it indexes testBubbles.
    /// </summary>
    private int testBubbleIndex = -1;
    private List<string> testBubbles = new List<string>();

    /// <summary>
    /// Only the sb.default keys listed here join the test list; other sb. keys join without being
    /// listed. Being a HashSet, repeated entries would count once.
    /// </summary>
    private HashSet<string> testDefaultBubbles = new HashSet<string>()
    {
        "sb.default.1_1_1","sb.default.1_1_2","sb.default.1_1_3","sb.default.1_1_4",
        "sb.default.1_1_5","sb.default.1_1_6",

        "sb.default.1_6_1","sb.default.1_6_2","sb.default.1_6_3","sb.default.1_6_4","sb.default.1_6_5",
        "sb.default.1_7_1","sb.default.1_7_2","sb.default.1_7_3","sb.default.1_7_4","sb.default.1_7_5",
        "sb.default.1_8_1","sb.default.1_8_2","sb.default.1_8_3","sb.default.1_8_4","sb.default.1_8_5",
        "sb.default.1_9_1","sb.default.1_9_2","sb.default.1_9_3","sb.default.1_9_4","sb.default.1_9_5","sb.default.1_9_6",
        "sb.default.1_10_1","sb.default.1_10_2","sb.default.1_10_3","sb.default.1_10_4","sb.default.1_10_5",
        "sb.default.1_11_1","sb.default.1_11_2","sb.default.1_11_3","sb.default.1_11_4","sb.default.1_11_5",
        "sb.default.1_12_1","sb.default.1_12_2","sb.default.1_12_3","sb.default.1_12_4","sb.default.1_12_5",

        "sb.default.1_17_1","sb.default.1_17_2","sb.default.1_17_3","sb.default.1_17_4","sb.default.1_17_5",
        "sb.default.1_18_1","sb.default.1_18_2","sb.default.1_18_3","sb.default.1_18_4","sb.default.1_18_5",
        "sb.default.1_19_1","sb.default.1_19_2","sb.default.1_19_3",
        "sb.default.1_20_1","sb.default.1_20_2",
        "sb.default.1_21_1","sb.default.1_21_2","sb.default.1_21_3","sb.default.1_21_4","sb.default.1_21_5",

        "sb.default.2_1_1","sb.default.2_1_2","sb.default.2_1_3",
        "sb.default.2_3_1","sb.default.2_3_2","sb.default.2_3_3","sb.default.2_3_4","sb.default.2_3_5",
        "sb.default.2_4_1","sb.default.2_4_2","sb.default.2_4_3","sb.default.2_4_4","sb.default.2_4_5",
        "sb.default.2_9_1","sb.default.2_9_2","sb.default.2_9_3","sb.default.2_9_4","sb.default.2_9_5","sb.default.2_9_6",
        "sb.default.2_10_1","sb.default.2_10_2","sb.default.2_10_3","sb.default.2_10_4",
        "sb.default.2_11_1","sb.default.2_11_2","sb.default.2_11_3","sb.default.2_11_4","sb.default.2_11_5",
        "sb.default.2_12_1","sb.default.2_12_2","sb.default.2_12_3","sb.default.2_12_4","sb.default.2_12_5","sb.default.2_12_6","sb.default.2_12_7","sb.default.2_12_8",
        "sb.default.2_13_1","sb.default.2_13_2","sb.default.2_13_3","sb.default.2_13_4","sb.default.2_13_5","sb.default.2_13_6","sb.default.2_13_7","sb.default.2_13_8",
        "sb.default.2_14_1","sb.default.2_14_2","sb.default.2_14_3","sb.default.2_14_4","sb.default.2_14_5",
        "sb.default.2_15_1","sb.default.2_15_2","sb.default.2_15_3","sb.default.2_15_4","sb.default.2_15_5",
        "sb.default.2_16_1","sb.default.2_16_2","sb.default.2_16_3","sb.default.2_16_4","sb.default.2_16_5",
        "sb.default.2_17_1","sb.default.2_17_2","sb.default.2_17_3","sb.default.2_17_4","sb.default.2_17_5",

        "sb.default.2_18_1","sb.default.2_18_2","sb.default.2_18_3","sb.default.2_18_4","sb.default.2_18_5",
        "sb.default.2_19_1","sb.default.2_19_2","sb.default.2_19_3","sb.default.2_19_4","sb.default.2_19_5","sb.default.2_19_6",
        "sb.default.2_20_1","sb.default.2_20_2","sb.default.2_20_3","sb.default.2_20_4","sb.default.2_20_5",
        "sb.default.2_21_1","sb.default.2_21_2","sb.default.2_21_3","sb.default.2_21_4","sb.default.2_21_5",
        "sb.default.2_22_1","sb.default.2_22_2","sb.default.2_22_3","sb.default.2_22_4",
        "sb.default.2_23_1","sb.default.2_23_2","sb.default.2_23_3","sb.default.2_23_4","sb.default.2_23_5",
        "sb.default.2_24_1","sb.default.2_24_2","sb.default.2_24_3","sb.default.2_24_4","sb.default.2_24_5",
        "sb.default.1_2_1","sb.default.1_2_2","sb.default.1_2_3","sb.default.1_2_4","sb.default.1_2_5","sb.default.1_2_6",
        "sb.default.1_3_1","sb.default.1_3_2","sb.default.1_3_3","sb.default.1_3_4","sb.default.1_3_5",
        "sb.default.1_4_1","sb.default.1_4_2","sb.default.1_4_3","sb.default.1_4_4","sb.default.1_4_5","sb.default.1_4_6",
        "sb.default.1_5_1","sb.default.1_5_2","sb.default.1_5_3","sb.default.1_5_4","sb.default.1_5_5",
        "sb.default.2_5_1","sb.default.2_5_2","sb.default.2_5_3"
        
    };


    public static bool IsTestBubbleKey()
    {
        // Any negative index counts as off, not only -1.
        return _curr != null && _curr.testBubbleIndex > -1;
    }

    public static string TestBubbleKey()
    {
        if (!IsTestBubbleKey())
            return string.Empty;
        return _curr.testBubbles[_curr.testBubbleIndex];
    }

    public void SetTestIndex(int value)
    {
        testBubbleIndex = value;
        // An index at or past the end wraps to -1, turning the test off; the label then shows, for
        // example, Bubble:-1/3.
        if (testBubbleIndex >= testBubbles.Count)
            testBubbleIndex = -1;

        text.text = string.Format("Bubble:{0}/{1}", testBubbleIndex, testBubbles.Count);
    }
    public void TestBubbles()
    {
        // The list is built once, on the first call that finds it empty, from whatever keys the
        // language config holds then; keys added later are not picked up.
        if (testBubbles.Count == 0)
        {
            var keys = LangConfig.Current.LangKeys;
            foreach (var pair in keys)
            {                
                // A key joins if it is a listed default, starts with P_, or starts with sb. but
                // not sb.default; when the default set is empty every sb. key joins.
                if (testDefaultBubbles.Contains(pair.Key) 
                    || pair.Key.StartsWith("P_") 
                    || (pair.Key.StartsWith("sb.") && (!pair.Key.StartsWith("sb.default") || testDefaultBubbles.Count == 0)))
                    testBubbles.Add(pair.Key);
            }
        }
        // Calls cycle -1, 0, 1, up to Count-1, then back to -1: with three keys, the fourth call
        // sets 3, which wraps to -1.
        if (testBubbleIndex < 0)
            SetTestIndex(0);
        else
            SetTestIndex(testBubbleIndex + 1);
    }
   

    void Awake()
    {
        _curr = this;
        // Starts with nothing selected and writes Bubble:-1/0 to the label, since the list is
        // still empty.
        SetTestIndex(-1);
    }
}
