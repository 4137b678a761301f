using System;
using QuabeRex;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The level start box; LevelId is the level it was last opened for. Play starts that level
/// when the player has a life, or opens the lives box, which comes back here. Its prop slots pick
/// the start props that the level opens with.
/// </summary>
public class LevelStart : PopupPanel
{
    public static int LevelId;

    public Text levelNum;
    public Button playButton;
    public Button closeButton;
    // The start prop slots, in StartPropType order from ColorBomb.
    public Prop[] props;

    protected override void Awake()
    {
        base.Awake();
        playButton.onClick.AddListener(OnPlay);
        closeButton.onClick.AddListener(OnClose);
        foreach (Prop prop in props)
            prop.RegistTouchHander(OnPropTouch);
    }

    protected override void OnShowEffectStart()
    {
        base.OnShowEffectStart();
        levelNum.text = LevelId.ToString();
        for (int i = 0; i < props.Length; i++)
            props[i].SetModel(CreatePropModel(GetPropType(props[i])));
    }

    private StartPropType GetPropType(Prop prop)
    {
        return (StartPropType)(Array.IndexOf(props, prop) + 1);
    }

    private static StartPropModel CreatePropModel(StartPropType type)
    {
        GameManager gm = Singleton<GameManager>.Instance;
        StartPropModel model = new StartPropModel(type, gm.User.GetStartProp(type, true));
        model.locked = !Singleton<GameConfig>.Instance.IsStartPropUnlock(type, LevelId);
        int selected;
        model.isUsed = gm.SelectedStartPropDict.TryGetValue(type, out selected) && selected > 0;
        return model;
    }

    /// <summary>
    /// A slot's tap: a picked prop is put back; one the player holds is picked; an unlocked one
    /// with none left is offered in the buy box, which comes back here.
    /// </summary>
    private void OnPropTouch(Prop prop)
    {
        GameManager gm = Singleton<GameManager>.Instance;
        StartPropType type = GetPropType(prop);
        StartPropModel model = CreatePropModel(type);
        if (model.isUsed)
            gm.ReduceSelectedStartProp(type);
        else if (model.num > 0)
            gm.AddSelectedStatrProp(type);
        else if (!model.locked)
        {
            PopupPanelManager.Current.HideBox(this);
            PopupPanelManager.Current.ShowPropBuyBox(new PropBuyInfo((int)type, 1, typeof(LevelStart)), PopupPanelWayType.Normal);
            return;
        }
        prop.SetModel(CreatePropModel(type));
    }

    public void OnPlay()
    {
        GameManager gm = Singleton<GameManager>.Instance;
        // The start box's answer: 1 played, 0 closed.
        Tracker.Instance.TrackShowPlay(1);
        PopupPanelManager.Current.HideBox(this);
        if (gm.User.EnergyStatus.Energy <= 0)
        {
            PopupPanelManager.Current.ShowEnergyBox(new EnergyBoxInfo(typeof(LevelStart)), PopupPanelWayType.Normal);
            return;
        }
        gm.GotoLevelScene(LevelId);
    }

    public void OnClose()
    {
        Tracker.Instance.TrackShowPlay(0);
        Singleton<GameManager>.Instance.ClearSelectedStartProp();
        PopupPanelManager.Current.HideBox(this);
    }
}
