/*
 * Shows the next level number on the map and opens the start box for it when Play is clicked; the
 * number refreshes whenever the bound UserLevel model property changes.
 */
using UnityEngine;
using QuabeRex;
using UnityEngine.UI;

public class MapMain : MonoBehaviour {
    public GameObject buttonHome;
    public GameObject buttonPlay;


    public Text levelNum;

    /// <summary>
    /// Shown and used until a GameManager with a user exists.
    /// </summary>
    int _level = 1; //默认关卡

    void Awake() {
        QuabeRex.ModelBinder.BindProp(ModelPropKey.UserLevel.ToString(),OnInfoChanged);
    }
    void OnDestroy() {
        QuabeRex.ModelBinder.UnbindProp(ModelPropKey.UserLevel.ToString(),OnInfoChanged);
    }
    public void OnInfoChanged(object changeValue) {
        UpdateView();
    }

    public void OnHomeClick() {
    }

    public void OnPlayClick() {
        // Marks the tutorial done before the start box opens.
        Singleton<TutorManager>.Instance.TutoDone();

        SoundManager.Instance.MapLevelButtonOn();
        PopupPanelManager.Current.ShowStartBox(_level,PopupPanelWayType.Normal,ShowStartBoxReason.fromMapButton,null);

    }


    void UpdateView() {
        if(Singleton<GameManager>.Instance != null&&Singleton<GameManager>.Instance.User!=null) {
            // One more than CurrMaxLevel; for example, 12 shows 13.
            _level=Singleton<GameManager>.Instance.User.CurrMaxLevel+1;
        }
        levelNum.text = string.Format("{0}",_level);
    }


}
