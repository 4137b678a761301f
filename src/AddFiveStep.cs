using UnityEngine;
using UnityEngine.UI;
using QuabeRex;

/// <summary>
/// The out-of-moves offer, shown when moves run out with targets left: it shows the targets left
/// and buys more moves (and boosters) with coins at the AddMoves price for this level's next
/// add-five, or gives them for a watched ad (the ad button, a child). Closing it gives up the level.
/// </summary>
public class AddFiveStep : PopupPanel
{
    public const int ADD_MOVES = 5;

    public Text costText;
    public Text movesText;
    public Button buyButton;
    public Button closeButton;
    public Transform requireHolder;
    public Require requireTemplate;

    private AddMovesData _data;

    protected override void Awake()
    {
        base.Awake();
        buyButton.onClick.AddListener(OnBuy);
        closeButton.onClick.AddListener(OnClose);
    }

    protected override void OnShowEffectStart()
    {
        base.OnShowEffectStart();
        LevelController lc = LevelController.Current;
        // Every add-five of this level (ads too) raises the price: the first is row 1.
        _data = AddMovesConfig.Instance.GetAddMovesData(lc.levelLog.addFiveStep + 1);
        costText.text = _data.Cost.ToString();
        movesText.text = "+" + _data.AddMove;
        requireTemplate.gameObject.SetActive(false);
        for (int i = 0; i < lc.level.targets.Count; i++)
        {
            Require require = Instantiate(requireTemplate.gameObject, requireHolder).GetComponent<Require>();
            require.name = "require" + i;
            require.gameObject.SetActive(true);
            require.InitView(RequireType.LevelAddFive, lc.level.targets[i]);
        }
    }

    public void OnBuy()
    {
        if (IsShowOrHide())
            return;
        UserModel user = Singleton<GameManager>.Instance.User;
        // Short of coins: the coin shop opens over the offer, which stays up.
        if (_data.Cost > user.Cash)
        {
            PopupPanelManager.Current.ShowDiamondShopBox(new DiamondShopBoxInfo(PaySourceVia.BuyPropItem, null, typeof(AddFiveStep)));
            return;
        }
        user.ReduceCash(_data.Cost, UseCashSourceType.PropBuy, UserModel.GetSystemId(SysteItemType.Prop, PropsType.Add5Moves));
        user.GetAward(_data.AddBoosters);
        Continue(_data.AddMove);
    }

    public void OnAdd5MovesAds()
    {
        Continue(ADD_MOVES);
    }

    public void OnClose()
    {
        if (IsShowOrHide())
            return;
        PopupPanelManager.Current.HideBox(this);
        LevelController.Current.OnLose();
    }

    // The back key gives the level up too.
    public override bool CanEscape()
    {
        if (!base.CanEscape())
            return false;
        OnClose();
        return true;
    }

    private void Continue(int moves)
    {
        PopupPanelManager.Current.HideBox(this);
        LevelController.Current.AddMovesAndPlay(moves);
    }
}
