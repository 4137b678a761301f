using QuabeRex;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The level start box; LevelId is the level it was last opened for. Play starts that level
/// when the player has a life, or opens the lives box, which comes back here.
/// </summary>
public class LevelStart : PopupPanel
{
    public static int LevelId;

    public Text levelNum;
    public Button playButton;
    public Button closeButton;

    protected override void Awake()
    {
        base.Awake();
        playButton.onClick.AddListener(OnPlay);
        closeButton.onClick.AddListener(OnClose);
    }

    protected override void OnShowEffectStart()
    {
        base.OnShowEffectStart();
        levelNum.text = LevelId.ToString();
    }

    public void OnPlay()
    {
        GameManager gm = Singleton<GameManager>.Instance;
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
        PopupPanelManager.Current.HideBox(this);
    }
}
