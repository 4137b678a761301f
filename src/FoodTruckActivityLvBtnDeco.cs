/*
 * Shows the food truck decorations on the normal and bonus level buttons while the food truck
 * event has started, and hides them otherwise. Awake publishes the component as the static
 * Instance and calls UpdateView, which picks Show or Hide from the activity status. Show loads the
 * same level icon into each decoration the first time resources are ready.
 */
using UnityEngine;
using UnityEngine.UI;

using QuabeRex;

public class FoodTruckActivityLvBtnDeco : MonoBehaviour
{
    public static FoodTruckActivityLvBtnDeco Instance { get; private set; }

    public Image normalLvBtnDeco;
    public Image bonusLvBtnDeco;

    public void Awake()
    {
        Instance = this;

        UpdateView();
    }

    public void UpdateView()
    {
        var status = QuabeRex.Singleton<ActivityManager>.Instance.GetActivityStatus(ActivityType.DailyEvent_FoodTruck_A);
        if (status == ActivityStatus.Started)
        {
            Show();
        }
        else
        {
            Hide();
        }
    }

    /// <summary>
    /// Each decoration is handled on its own and may be left unassigned. An Image becomes active
    /// only once it holds a sprite, so while the controller is missing or its resources are not
    /// ready, a decoration without a sprite stays hidden.
    /// </summary>
    void Show()
    {
        var controller = QuabeRex.Singleton<ActivityManager>.Instance.GetController(ActivityType.DailyEvent_FoodTruck_A, false);

        if (normalLvBtnDeco != null)
        {
            if (normalLvBtnDeco.sprite == null && controller != null && controller.IsResReady)
            {
                normalLvBtnDeco.sprite = QuabeRex.Singleton<AssetBundleManager>.Instance.LoadAsset<Sprite>("Assets/Art/AbResources/DailyEventFoodTruck/FoodTruckLevelIcon.png");
            }

            if (normalLvBtnDeco.sprite == null)
            {
                normalLvBtnDeco.gameObject.SetActive(false);
            }
            else
            {
                normalLvBtnDeco.gameObject.SetActive(true);
            }
        }

        if (bonusLvBtnDeco != null)
        {
            if (bonusLvBtnDeco.sprite == null && controller != null && controller.IsResReady)
            {
                bonusLvBtnDeco.sprite = QuabeRex.Singleton<AssetBundleManager>.Instance.LoadAsset<Sprite>("Assets/Art/AbResources/DailyEventFoodTruck/FoodTruckLevelIcon.png");
            }

            if (bonusLvBtnDeco.sprite == null)
            {
                bonusLvBtnDeco.gameObject.SetActive(false);
            }
            else
            {
                bonusLvBtnDeco.gameObject.SetActive(true);
            }
        }
    }

    /// <summary>
    /// Needs no controller, so it works even when the activity is not set up.
    /// </summary>
    void Hide()
    {
        if (normalLvBtnDeco != null)
        {
            normalLvBtnDeco.gameObject.SetActive(false);
        }

        if (bonusLvBtnDeco != null)
        {
            bonusLvBtnDeco.gameObject.SetActive(false);
        }
    }
}
