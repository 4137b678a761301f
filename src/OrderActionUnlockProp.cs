/*
 * A one-shot queued action that runs only after a passed level. It shows a claim box for the first
 * prop whose unlock level equals the user's current max level.
 */
using UnityEngine;

public class OrderActionUnlockProp : IOrderAction {
    public IOrderActionType CurrOrderActionType() {
        return IOrderActionType.UnlockProp;
    }

    public bool Execute() {
        //Prop首次解锁
        OrderActionManager.UnRegisterAction(this);
        if (GameManager.Instance.LastSceneType == SceneType.LevelScene) {
            if (GameManager.Instance.User.LevelStatus.IsLastPass) {
                //检查用户刚才当前关卡是否是首次进入，检查方法为上一关是否为Prop首次解锁的
                //Fire
                for (int i = (int) StartPropType.Fire; i < (int) StartPropType.Max; ++i) {
                    StartPropType type = (StartPropType) i;
                    if (FirstUnlock(type)) {
                        int propNum = PropConfig.Current.GetPropInitNum(type);

                        PopupPanelManager.Current.ShowPropClaimBox(new PropClaimInfo((int) type, 1, propNum), PopupPanelWayType.Normal);
                        return true;
                    }
                }
                for (int i = (int) PropsType.BreakAdjacent; i < (int) PropsType.Max; ++i) {
                    PropsType type = (PropsType) i;
                    if (FirstUnlock(type)) {
                        int propNum = PropConfig.Current.GetPropInitNum(type);

                        PopupPanelManager.Current.ShowPropClaimBox(new PropClaimInfo(i, 2, propNum), PopupPanelWayType.Normal);
                        return true;
                    }
                }
            }
        }
        return false;
    }
    /// <summary>
    /// True when the prop is unlocked at CurrMaxLevel but not at CurrMaxLevel - 1. For example, a
    /// prop unlocking at level 5 matches only while CurrMaxLevel is 5.
    /// </summary>
    private bool FirstUnlock(object propType) {
        bool result = PropConfig.Current.IsPropUnlock(propType, GameManager.Instance.User.CurrMaxLevel);
        result &= !PropConfig.Current.IsPropUnlock(propType, GameManager.Instance.User.CurrMaxLevel - 1);
        return result;

    }

}
