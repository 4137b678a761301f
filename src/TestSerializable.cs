/*
 * Logs the SwapType computed for several pairs of element combos, then queues four timed action
 * sequences that each log and increment a shared counter.
 */
using QuabeRex.Utils;
using UnityEngine;
using Spine.Unity;
using QuabeRex.Actions;

public class TestSerializable : MonoBehaviour
{
    public ElementModel model;

    // Use this for initialization
    void Start()
    {
        // swapType4 and swapType5 use the same pair. GetSwapType is symmetric, so swapType6 and
        // swapType7 also match.
        SwapType swapType1 = this.GetSwapType(ElementCombo.None, ElementCombo.Normal);
        SwapType swapType2 = this.GetSwapType(ElementCombo.Normal, ElementCombo.Normal);
        SwapType swapType3 = this.GetSwapType(ElementCombo.Square, ElementCombo.Normal);
        SwapType swapType4 = this.GetSwapType(ElementCombo.Color, ElementCombo.Normal);
        SwapType swapType5 = this.GetSwapType(ElementCombo.Color, ElementCombo.Normal);

        Debug.Log(">>>1: " + string.Format("{0}, {1}, {2}, {3}, {4}",swapType1.ToString(),swapType2.ToString(),swapType3.ToString(),swapType4.ToString(),swapType5.ToString()));

        SwapType swapType6 = this.GetSwapType(ElementCombo.Normal, ElementCombo.Striped);
        SwapType swapType7 = this.GetSwapType(ElementCombo.Striped, ElementCombo.Normal);
        SwapType swapType8 = this.GetSwapType(ElementCombo.Striped, ElementCombo.Square);
        SwapType swapType9 = this.GetSwapType(ElementCombo.Color, ElementCombo.Normal);
        SwapType swapType10 = this.GetSwapType(ElementCombo.Normal, ElementCombo.Color);

        Debug.Log(">>>2: " + string.Format("{0}, {1}, {2}, {3}, {4}",swapType6.ToString(),swapType7.ToString(),swapType8.ToString(),swapType9.ToString(),swapType10.ToString()));

        TestActions();
    }

    // Update is called once per frame
    void Update()
    {
    }

    /// <summary>
    /// Shared by every Debbb call, so each logged value counts the calls that ran before it.
    /// </summary>
    int i = 0;
    void TestActions()
    {

        // Each sequence waits its own delay of 1 to 4 seconds and then calls Debbb.
        MTActionManager.RunActions(
            new MTDelayTime(1),
            new MTCallFunc(Debbb)
        );
        MTActionManager.RunActions(
            new MTDelayTime(2),
            new MTCallFunc(Debbb)
        );
        MTActionManager.RunActions(
            new MTDelayTime(3),
            new MTCallFunc(Debbb)
        );
        MTActionManager.RunActions(
            new MTDelayTime(4),
            new MTCallFunc(Debbb)
        );
    }

    void Debbb()
    {
        Debug.Log("i is  " + i);
        i++;
    }



    /// <summary>
    /// Order of the arguments does not matter because only their min and max are used.
    /// </summary>
    public SwapType GetSwapType(ElementCombo aCombo, ElementCombo pCombo)
    {
        int aValue = (int)aCombo;
        int pValue = (int)pCombo;
        int min = Mathf.Min(aValue, pValue);
        int max = Mathf.Max(aValue, pValue);
        // A None combo on either side yields SwapType.None, whatever the other combo is.
        if (min == (int)ElementCombo.None)
        {
            return SwapType.None;
        }
        else if (min == (int)ElementCombo.SquareExit && max < (int)ElementCombo.Color)
        {
            return SwapType.Normal;
        }
        // Otherwise the pair is packed as twice the larger value plus the smaller. For combo
        // values 3 and 1, t = 7, which is then cast to SwapType.
        int t = (max << 1) + min;
        return (SwapType)t;
    }
}
