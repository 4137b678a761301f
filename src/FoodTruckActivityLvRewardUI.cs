/*
 * Plays the ice cream animation for a finished food truck level and, at reward steps, lays out the
 * gift rewards and flies them off before closing the enclosing level reward view. Start loops the
 * strike animation for the current food count, and OnClickPlay plays the step-up animation and
 * calls ShowReward after 2.8 seconds. At steps 2, 5, 9 and 15, rewards from the controller are
 * placed at a matching pivot, and a click on the panel sends them flying; at other steps the view
 * hides at once. Controller, user model and step are looked up again on every access.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Spine.Unity;
using QuabeRex;
using QuabeRex.Actions;

public class FoodTruckActivityLvRewardUI : MonoBehaviour
{
    public SkeletonGraphic _iceCream;
    List<Transform> _rewardTrans;
    Transform _rewardPivot;
    int _flyPropCount;
    UILevelReward _uiLevelReward;
    
    /// <summary>
    /// Food count from the user model, or 0 when the activity controller is not available.
    /// </summary>
    private int CurStep
	{
		get
		{
            if (CurUserModel != null)
            {
                return CurUserModel.foodCount;
            }
            else
			{
                return 0;
			}
		}
	}

    private FoodTruckActivityController CurController
    {
        get
        {
            var activityCtrl = QuabeRex.Singleton<ActivityManager>.Instance.GetController<FoodTruckActivityController>(ActivityType.DailyEvent_FoodTruck_A, false);
            if (activityCtrl == null)
            {
                return null;
            }

            return activityCtrl;
        }
    }

    private FoodTruckActivityUserModel CurUserModel
    {
        get
        {
            if (CurController != null)
            {
                return CurController.GetUserModel<FoodTruckActivityUserModel>();
            }

            return null;
        }
    }

    /// <summary>
    /// With a food count of 5 this gives "strike_4".
    /// </summary>
    private string CurStepStrikeAnimName
    {
		get
		{
            return string.Format("strike_{0}", CurStep - 1);
		}
	}

    /// <summary>
    /// Names the move from the previous step to the current one; a food count of 5 gives "4_5".
    /// </summary>
    private string CurStepSpawnAnimName
    {
		get
		{
            return string.Format("{0}_{1}", CurStep - 1, CurStep);
		}
	}

    public UILevelReward UILevelReward
    {
        get
        {
            if (_uiLevelReward == null)
            {
                _uiLevelReward = transform.GetComponentInParent<UILevelReward>();
            }
            return _uiLevelReward;
        }
    }

    void Start () {
        _iceCream.AnimationState.SetAnimation(0, CurStepStrikeAnimName, true);
    }
    
    public void OnClickPlay()
    {
		// Played once on track 1, above the looping track 0 animation started in Start.
		_iceCream.AnimationState.SetAnimation(1, CurStepSpawnAnimName, false);

		gameObject.RunActions(new MTDelayTime(2.8f),
		                      new MTCallFunc(() => 
	                          {
            						ShowReward();
	                          }));
    }

    void ShowReward()
    {
        if (CurStep == 2 || CurStep == 5 || CurStep == 9 || CurStep == 15)
        {
            List<SystemAwardItem> rewards = CurController.currAwards;

            // The pivot name carries the step, so step 9 looks for "IceCreamSpine/RewardPivot9".
            _rewardPivot = transform.Find(string.Format("IceCreamSpine/RewardPivot{0}", CurStep));

            var target = transform.Find("TargetTrans");
            target.SetParent(_iceCream.transform);

            // The callback runs once the gifts are created; only then does the panel accept clicks
            // and show the continue text, and a click leads to OnClickReward.
            _rewardTrans = MiscUtils.CreateGiftRewards(rewards, _rewardPivot, target, delegate
            {
                gameObject.AddComponent<UIRaycast>();

                EventTriggerListener.Get(gameObject).onClick = OnClickReward;

                UILevelReward.ShowContinueText(true);
            });
        }
        else
        {
            Hide();
        }
    }

    public void OnClickReward(GameObject obj)
    {
        // Unsubscribing first makes the handler run only once per reward display.
        EventTriggerListener.Get(gameObject).onClick -= OnClickReward;

        UILevelReward.ShowContinueText(false);

        if(_rewardTrans != null)
        {
            UserInfo.Current.energyPropertyView.RemoveDelayInfo(CurController.currEnergyDelayInfo);
            UserInfo.Current.goldPropertyView.RemoveDelayInfo(CurController.currGoldDelayInfo);

            for (int i = 0; i < _rewardTrans.Count; i++)
            {
                // A per-iteration copy is captured; the closures would otherwise all share the one
                // loop variable i, which ends equal to Count.
                var transIndex = i;
                var flyProp = _rewardTrans[transIndex].GetComponentInChildren<FlyProp>();

                flyProp.Fly(() => 
                {
                    _rewardTrans[transIndex].gameObject.SetActive(false);
                }, 
                () => 
                {
                    // Counts finished flights, and the view hides half a second after the last
                    // one; with 3 rewards, the third callback triggers it.
                    _flyPropCount++;
                    if(_flyPropCount == _rewardTrans.Count)
                    {
                        gameObject.RunActions(new MTDelayTime(0.5f), 
                                              new MTCallFunc(Hide));
                    }
                });
            }
        }
    }

    void Hide()
    {
        UILevelReward.Hide();
    }
}
