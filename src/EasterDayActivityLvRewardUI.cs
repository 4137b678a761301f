/*
 * Plays the egg part of the level-win reward screen. Start lays out the eggs already held and the
 * progress fill; AddOneEgg shows the newly won egg large, and OnClickEgg flies it into its slot
 * and advances the fill. On the fifth egg the energy icon animates and flies to the energy view,
 * which drops the controller's pending energy entry and closes the screen; on other counts the
 * screen closes after the energy icon's strike. Egg data is read live from the controller's user
 * model on each access.
 */
using QuabeRex;
using QuabeRex.Actions;
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class EasterDayActivityLvRewardUI : MonoBehaviour
{
    public Spine.Unity.SkeletonGraphic _bigEgg;
    public Spine.Unity.SkeletonGraphic[] _eggs;
    public Spine.Unity.SkeletonGraphic _energy;
    public Image _progressImage;
    private Text _energyTimeText;

    private const float _maxEggCount = 5f;
    private const string ADD_EGG_ANIM_NAME = "strike";
    private const string STILL_EGG_ANIM_NAME = "still_2";
    private UILevelReward _uiLevelReward;
    /// <summary>
    /// When the stored count is zero it falls back to lastEggsCount, so a win that emptied the
    /// count still has a slot to fill.
    /// </summary>
    private int _eggsCount
    {
        get { return _userModel.eggsCount == 0 ? _userModel.lastEggsCount : _userModel.eggsCount; }
    }
    public UILevelReward UILevelReward
    {
        get
        {
            if (_uiLevelReward == null)
            {
                _uiLevelReward = GetComponentInParent<UILevelReward>();
            }

            return _uiLevelReward;
        }
    }
    private EasterDayActivityController _controller
    {
        get
        {
            EasterDayActivityController controller = Singleton<ActivityManager>.Instance.GetController(ActivityType.EasterDay) as EasterDayActivityController;
            if (controller == null)
            {
                MTDebug.LogError("[EasterDayActivityLvRewardUI] EasterDayActivityController is null");
                return null;
            }

            return controller;
        }
    }
    private EasterDayActivityUserModel _userModel
    {
        get { return _controller.GetUserModel() as EasterDayActivityUserModel; }
    }

    /// <summary>
    /// The newest egg is left out here. With 3 eggs, only slots 0 and 1 get skins and the fill
    /// starts at 2/5 = 0.4; OnClickEgg fills slot 2.
    /// </summary>
    private void Start()
    {
        for (int i = 0; i < _userModel.eggsSkin.Length; i++)
        {
            if (i >= _eggsCount - 1)
            {
                break;
            }

            _eggs[i].Skeleton.SetSkin(_userModel.eggsSkin[i]);
 
            _eggs[i].AnimationState.SetAnimation(0, STILL_EGG_ANIM_NAME, false);
        }
      

        // The award time label is a child named TimeText under the energy icon.
        _energyTimeText = _energy.transform.Find("TimeText").GetComponent<Text>();
        _energyTimeText.text = EasterDayActivityController.ENEGY_AWARD_ITEM.numToString();

        StartCoroutine(UpdateProgress(_eggsCount - 1));
    }

    /// <summary>
    /// The animated path lerps the fill from (cur-1)/5 to cur/5 over about one second; cur 3 goes
    /// from 0.4 to 0.6. At a full count the callback runs after the energy strike and a one-second
    /// wait; below it, the screen hides instead and the callback is not used.
    /// </summary>
    private IEnumerator UpdateProgress(int cur, bool anim = false, Action callback = null)
    {
        if (anim)
        {
            float progress = 0;
            while (progress < 1)
            {
                progress += Time.deltaTime;
                _progressImage.fillAmount = Mathf.Lerp((cur - 1) / _maxEggCount, cur / _maxEggCount, progress);
                yield return null;
            }

            if (_eggsCount >= Mathf.RoundToInt(_maxEggCount))
            {
                _energy.AnimationState.SetAnimation(0, "strike_2", false);
                _energy.AnimationState.AddAnimation(0, "still", true, 0);

                // 消失EnergeyText
                _energyTimeText.gameObject.RunAction(new MTFadeOut(0.8f));

                yield return new WaitForSeconds(1);

                if (callback != null)
                {
                    callback();
                }
            }
            else
            {
                _energy.AnimationState.SetAnimation(0, "strike_1", false);
                _energy.AnimationState.AddAnimation(0, "still", true, 0);

                yield return new WaitForSeconds(1);

                Hide();
            }
        }
        else
        {
            _progressImage.fillAmount = cur / 5f;
        }

        yield return null;
    }


    /// <summary>
    /// Shows the big egg in the newest egg's skin together with the continue prompt; OnClickEgg
    /// hides the prompt again.
    /// </summary>
    public void AddOneEgg()
    {
        _bigEgg.gameObject.SetActive(true);
        _bigEgg.Skeleton.SetSkin(_userModel.eggsSkin[_eggsCount - 1]);
        _bigEgg.AnimationState.SetAnimation(0, "in", false);
        _bigEgg.AnimationState.AddAnimation(0, "still", true, 0);

        UILevelReward.ShowContinueText(true);
    }

    public void OnClickEgg()
    {
        UILevelReward.ShowContinueText(false);

        _bigEgg.AnimationState.SetAnimation(0, "fly", false);
        _bigEgg.AnimationState.AddAnimation(0, "out", false, 1f);

        // Reparenting keeps the world position, so the distance to the target slot below is
        // measured in this object's local space.
        _bigEgg.transform.SetParent(transform, true);


        Spine.Unity.SkeletonGraphic target = _eggs[_eggsCount - 1];

        var curve = AssetUtility.CreateCurveTemplate("Eggs_fuhuo_FlyCurve1");
        curve.target = _bigEgg.transform;
        curve.info.distanceX = target.transform.localPosition.x - _bigEgg.transform.localPosition.x - 10;
        curve.info.distanceY = target.transform.localPosition.y - _bigEgg.transform.localPosition.y - 10;

        // When the flight ends, the slot takes the skin and strike animation, and the fill
        // animates to the new count, with FlyEnergy as the full-set callback.
        curve.endCallBack = () =>
        {
            target.Skeleton.SetSkin(_userModel.eggsSkin[_eggsCount - 1]);
            target.AnimationState.SetAnimation(0, ADD_EGG_ANIM_NAME, false);
            target.AnimationState.AddAnimation(0, STILL_EGG_ANIM_NAME, false, 0);

            StartCoroutine(UpdateProgress(_eggsCount, true, FlyEnergy));
        };

        var effectPath = "Effects/Particle/Easter_Eggs/Eggs_flying_nei";
        // The particle is parented to the big egg so it follows the flight.
        GameObject flyParticle = AssetUtility.InstantiatePrefab(effectPath);
        flyParticle.transform.SetParent(_bigEgg.transform, false);
        flyParticle.transform.localPosition = Vector3.zero;

        // Set last, after the target, distances and end callback are in place.
        curve.isExecute = true;
    }


    /// <summary>
    /// The first callback hides the icon. The second removes the controller's pending energy entry
    /// so the energy view shows the award, then hides the UILevelReward two levels up after 0.5
    /// seconds.
    /// </summary>
    private void FlyEnergy()
    {
        FlyProp flyComponent = _energy.GetComponent<FlyProp>();
        flyComponent.item = EasterDayActivityController.ENEGY_AWARD_ITEM;
        flyComponent.Fly(
            () =>
            {
                _energy.gameObject.SetActive(false);
            }, 
            () =>
            {
                UserInfo.Current.energyPropertyView.RemoveDelayInfo(_controller.delayInfoEnergy);
                gameObject.RunActions(new MTDelayTime(0.5f), new MTCallFunc(transform.parent.parent.GetComponent<UILevelReward>().Hide));
            }
            , "Effects/Particle/Gold/Heart_flying_Particle");
    }

    private void Hide()
    {
        UILevelReward.Hide();
    }
}
