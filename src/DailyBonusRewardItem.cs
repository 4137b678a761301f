/*
 * One day tile in the daily bonus view. SetState sets the backgrounds, title colour, Spine box,
 * reward icons and check mark by state. An unlocked day shows either its stored reward with a
 * check mark or a closed box. The active day plays the box's strike animation and reveals its
 * rewards when the animation's "chuxian" event fires. Any other state shows a closed box with the
 * orange title, and SetRewardImage fills icons from a template item.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Spine.Unity;
using Spine;
using Event = Spine.Event;
using QuabeRex.Actions;
using QuabeRex;

public class DailyBonusRewardItem : MonoBehaviour
{
    [SerializeField] private Image _backNormal;
    [SerializeField] private Image _backFocus;
    [SerializeField] private GameObject _titleOrange;
    [SerializeField] private GameObject _titleGreen;
    [SerializeField] private SkeletonGraphic _smallBox;
    [SerializeField] private GameObject _itemContent;
    [SerializeField] private GameObject _rewardsRoot;
    [SerializeField] private GameObject _rewardItem;
    [SerializeField] private Image _checkMark;

    public void SetState(DailyBonusRewardItemState state, List<SystemAwardItem> rewards, bool hasData, int dayIndex)
    {
        switch (state)
        {
            case DailyBonusRewardItemState.Unlock:
                _backNormal.gameObject.SetActive(true);
                _backFocus.gameObject.SetActive(false);
                _titleOrange.SetActive(false);
                _titleGreen.SetActive(true);
                // With stored data, the reward for this dayIndex is looked up in the user's daily
                // bonus records; if none matches, the icons stay as they were but the content and
                // check mark still show.
                if (hasData)
                {
                    _smallBox.gameObject.SetActive(false);
                    var itemData = QuabeRex.Singleton<GameManager>.Instance.User.dailybonus._dailyRewardData.Find(obj => obj._dayIndex == dayIndex);
                    if (itemData != null)
                    {
                        SetRewardImage(itemData._reward);
                    }

                    _itemContent.SetActive(true);
                    _checkMark.gameObject.SetActive(true);
                }
                else
                {
                    _itemContent.SetActive(false);
                    _checkMark.gameObject.SetActive(false);
                    _smallBox.gameObject.SetActive(true);
                    _smallBox.AnimationState.SetAnimation(0, "still_2", false);
                }
                break;
            case DailyBonusRewardItemState.Active:
                _backNormal.gameObject.SetActive(false);
                _backFocus.gameObject.SetActive(true);
                _titleOrange.SetActive(false);
                _titleGreen.SetActive(true);
                // The rewards are filled in now but stay hidden until the strike animation reaches
                // its reveal event.
                _itemContent.SetActive(false);
                _checkMark.gameObject.SetActive(false);
                SetRewardImage(rewards);
                _smallBox.gameObject.SetActive(true);
                // The handler is attached to this animation's track entry only.
                _smallBox.AnimationState.SetAnimation(0, "strike", false).Event += HandleEvent;
                break;
            default:
                _backNormal.gameObject.SetActive(true);
                _backFocus.gameObject.SetActive(false);
                _titleOrange.SetActive(true);
                _titleGreen.SetActive(false);
                _smallBox.gameObject.SetActive(true);
                _itemContent.SetActive(false);
                break;
        }
    }

    private void HandleEvent(TrackEntry trackEntry, Event e)
    {
        if (e.Data.Name == "chuxian")
        {
            // The content pops in by scaling from zero to full size over 0.2 seconds.
            _itemContent.transform.localScale = Vector3.zero;
            _itemContent.SetActive(true);
            _itemContent.gameObject.RunActions(new MTScaleTo(0.2f, 1.0f));
        }
    }

    private void OnAnimationComplete(TrackEntry entry)
    {
        _itemContent.SetActive(true);
    }

    public void SetRewardImage(List<SystemAwardItem> rewards)
    {
        // The first reward reuses the template itself, and each further one is a clone under
        // _rewardsRoot with its local transform reset. Three rewards therefore give the template
        // plus two clones, and an empty list changes nothing.
        GameObject item = _rewardItem;
        for (int i = 0; i < rewards.Count; i++)
        {
            if (i != 0)
            {
                item = Instantiate(_rewardItem, _rewardsRoot.transform);
                item.transform.localPosition = Vector3.zero;
                item.transform.localRotation = Quaternion.identity;
                item.transform.localScale = Vector3.one;
            }
            // The icon goes on the first child's Image and is sized to match its sprite.
            item.transform.GetChild(0).GetComponent<Image>().sprite = AssetUtility.CreateSystemItem(rewards[i].type, rewards[i].subType);
            item.transform.GetChild(0).GetComponent<Image>().SetNativeSize();
        }
    }
}
