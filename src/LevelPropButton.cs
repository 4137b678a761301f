using QuabeRex;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// An in-level prop button of the level's UI: shows how many of its prop the player may use (or
/// its lock) and whether it is picked; a tap picks it for the next tapped cell.
/// </summary>
public class LevelPropButton : MonoBehaviour
{
    public PropsType type;
    public Text numLabel;
    public GameObject lockedView;
    public GameObject selectedView;

    void Awake()
    {
        ModelBinder.BindProp(ModelPropKey.UserProps.ToString(), OnPropsChanged);
    }

    void Start()
    {
        Refresh();
    }

    void OnDestroy()
    {
        ModelBinder.UnbindProp(ModelPropKey.UserProps.ToString(), OnPropsChanged);
    }

    void Update()
    {
        LevelController lc = LevelController.Current;
        bool selected = lc != null && lc.SelectedProp == type;
        if (selectedView.activeSelf != selected)
            selectedView.SetActive(selected);
    }

    public void OnClick()
    {
        if (LevelController.Current != null)
            LevelController.Current.SelectProp(type);
    }

    private void OnPropsChanged(object change)
    {
        Refresh();
    }

    public void Refresh()
    {
        UserModel user = Singleton<GameManager>.Instance.User;
        int num = LevelController.GetUsablePropNum(type);
        numLabel.text = num.ToString();
        lockedView.SetActive(num <= 0 && !PropConfig.Current.IsPropUnlock(type, user.CurrMaxLevel));
    }
}
