/*
 * Start-of-level prop slot that picks one of three views from a StartPropModel: locked with
 * nothing owned, locked with some owned (the half view with icon and count), or unlocked. When
 * unlocked, it further shows selected, an add button, or the owned count. Clicks are forwarded to
 * a single registered handler.
 */
using UnityEngine;
using System;
using UnityEngine.UI;
/// <summary>
/// 道具：控制各种状态的道具
/// </summary>
public class Prop : MonoBehaviour
{
    [SerializeField]
    private GameObject lockedView;
    [SerializeField]
    private GameObject lockedHalfView;
    [SerializeField]
    private GameObject unlockedView;
    [SerializeField]
    private GameObject selectedView;
    [SerializeField]
    private GameObject numView;
    [SerializeField]
    private GameObject addView;
    [SerializeField]
    private Text numLabel;
    [SerializeField]
    private Image itemRender;

    private StartPropType propType;

    private Action<Prop> touchHander;

    private void SetType(StartPropType type)
    {
        if (propType != type) {
            // The sprite is rebuilt only when the current one is missing or named differently from
            // the type, so reusing a slot for the same type keeps its image.
            if (itemRender.sprite == null || itemRender.sprite.name != type.ToString()) {
                itemRender.sprite = AssetUtility.CreateStartPropImage(type);
            }
            propType = type;
        }
    }

    public void SetModel(StartPropModel model)
    {
        if (model.locked) {
            if (model.num <= 0) {
                lockedView.SetActive(true);
                unlockedView.SetActive(false);
                lockedHalfView.SetActive(false);
            } else {
                lockedView.SetActive(false);
                unlockedView.SetActive(false);
                lockedHalfView.SetActive(true);
                // Looks up children by path, so the half view must contain these named objects.
                lockedHalfView.transform.Find("daoju").GetComponent<Image>().sprite = AssetUtility.CreateStartPropImage(model.type);
                lockedHalfView.transform.Find("shuzibg/Text").GetComponent<Text>().text = model.num.ToString();
            }
        } else {
            lockedView.SetActive(false);
            unlockedView.SetActive(true);
            lockedHalfView.SetActive(false);
            SetType(model.type);
            if (model.isUsed) {
                selectedView.SetActive(true);
                addView.SetActive(false);
                numView.SetActive(false);
            } else {
                selectedView.SetActive(false);
                if (model.num <= 0) {
                    addView.SetActive(true);
                    numView.SetActive(false);
                } else {
                    numView.SetActive(true);
                    addView.SetActive(false);
                    numLabel.text = model.num.ToString();
                }
            }
        }
    }

    public void RegistTouchHander(Action<Prop> onTouch)
    {
        // Replaces any earlier handler; only one listener is kept.
        touchHander = onTouch;
    }

    public void OnClick()
    {
        if (touchHander != null) {
            touchHander(this);
        }
    }
}

/// <summary>
/// Display data for one start prop. Locked and isUsed are set by the caller after construction,
/// since the constructor leaves both false.
/// </summary>
public struct StartPropModel
{
    public StartPropType type;

    private int  tmpNum;
    public int num
    {
        get
        {
            // Locked props report only the amount above the configured initial count. For example,
            // a stored 5 with an initial 2 gives 3, and a stored count at or below the initial
            // gives zero or less, which SetModel shows as fully locked.
            if (locked)
            {
                return tmpNum - PropConfig.Current.GetPropInitNum(type);
            }
            else
            {
                return tmpNum;
            }
        }
    }
    public bool  locked;
    public bool  isUsed;

    public StartPropModel(StartPropType _type, int _num)
    {
        type = _type;
        tmpNum = _num;
        locked = false;
        isUsed = false;
    }

   

}
