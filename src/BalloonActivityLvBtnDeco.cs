/*
 * Shows or hides the two level-button decorations for the balloon activity. Awake registers the
 * instance and runs UpdateView, which shows the decorations only while the activity has started.
 * Show loads the shared level icon sprite into any image still lacking one once the controller's
 * resources are ready, and each image stays hidden until it has a sprite.
 */
using UnityEngine;
using UnityEngine.UI;

public class BalloonActivityLvBtnDeco : MonoBehaviour
{
    public Image normalLvBtnDeco;
    public Image bonusLvBtnDeco;

    #region Self Instance
    public static BalloonActivityLvBtnDeco Instance { get; private set; }
    public void Awake()
    {
        Instance = this;

        UpdateView();
    }
    #endregion

    public void UpdateView()
    {
        var status = QuabeRex.Singleton<ActivityManager>.Instance.GetActivityStatus(ActivityType.DailyEvent_Balloon);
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
    /// Both images get the same sprite asset. If the controller is absent or not ready, an image
    /// without a sprite stays hidden, and a later UpdateView call tries the load again.
    /// </summary>
    void Show()
    {
        var ctrl = QuabeRex.Singleton<ActivityManager>.Instance.GetController(ActivityType.DailyEvent_Balloon, false);

        if (normalLvBtnDeco != null)
        {
            if (normalLvBtnDeco.sprite == null && ctrl != null && ctrl.IsResReady)
            {
                normalLvBtnDeco.sprite = QuabeRex.Singleton<AssetBundleManager>.Instance.
                    LoadAsset<Sprite>("Assets/Art/AbResources/Activity/DailyEventBalloon/BalloonLevelIcon.png", null);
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
            if (bonusLvBtnDeco.sprite == null && ctrl != null && ctrl.IsResReady)
            {
                bonusLvBtnDeco.sprite = QuabeRex.Singleton<AssetBundleManager>.Instance.
                    LoadAsset<Sprite>("Assets/Art/AbResources/Activity/DailyEventBalloon/BalloonLevelIcon.png", null);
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
    /// Only deactivates the objects. Loaded sprites are kept, so the next Show needs no reload.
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
