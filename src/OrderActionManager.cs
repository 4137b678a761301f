using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 特定操作次序管理器
/// <br/>由于在某一逻辑在某时刻想弹出某Panel或做什么特性的操作，而在其之前很有可能会有多个逻辑想弹出Panel或者做操作
/// <br/>故由OrderActionManager管理这些pop操作
/// <br/>每个逻辑实现一个IOrderAction，在有可能弹出Panel地方Register，由OrderActionManager执行操作
/// </summary>
public class OrderActionManager {
    /// <summary>
    /// Keyed by the int value of IOrderActionType, so at most one action per type; a lower value
    /// runs first.
    /// </summary>
    private static Dictionary<int, IOrderAction> _actions = new Dictionary<int, IOrderAction>();

    /// <summary>
    /// 在游戏中，某些时候是有可能清除全部注册过的Action的
    /// </summary>
    public static void ClearActions() {
        _actions.Clear();
    }

    /// <summary>
    /// 返回某类型的注册IOrderAction，没有返回null
    /// </summary>
    /// <returns>The register action.</returns>
    /// <param name="type">Type.</param>
    public static IOrderAction GetRegisterAction(IOrderActionType type) {
        int intType = (int)type;
        if (_actions.ContainsKey(intType))
            return _actions[intType];
        return null;
    }

    /// <summary>
    /// 是否注册了该operation
    /// </summary>
    /// <returns><c>true</c>, if register operation was done, <c>false</c> otherwise.</returns>
    /// <param name="action">Action.</param>
    public static bool HasRegister(IOrderAction action) {
        if (action == null)
            return false;
        return GetRegisterAction(action.CurrOrderActionType()) == action;
    }

    /// <summary>
    /// 注册某操作集，同类型的Action会被“覆盖”掉
    /// </summary>
    /// <param name="action">Action.</param>
    public static void RegisterAction(IOrderAction action) {
        // A newer action of the same type replaces the older one.
        if (action == null)
            return;
        int index = (int)action.CurrOrderActionType();
        if (_actions.ContainsKey(index))
            _actions[index] = action;
        else
            _actions.Add(index, action);
    }

    /// <summary>
    /// 取消注册某类的actio
    /// </summary>
    /// <param name="action">Action.</param>
    public static void UnRegisterAction(IOrderAction action) {
        // Removes only when this exact instance is the registered one, so a replaced instance
        // cannot remove its successor.
        if (HasRegister(action)) {
            _actions.Remove((int)action.CurrOrderActionType());
        }
    }

    /// <summary>
    /// 执行Action集合里的action活动，必须保证执行的优先次序
    /// <br/>这里的优先次序，采取类型优先级的方式决定
    /// </summary>
    public static void ExecuteActions() {

        // Tries types from None up to but not including Max in ascending order; the first Execute
        // returning true ends the pass. Actions may unregister themselves inside Execute; this is
        // fine because each type is looked up by index and no enumerator is held.
        int minOrderType = (int)IOrderActionType.None;
        int maxOrderType = (int)IOrderActionType.Max;
        for (int i = minOrderType; i < maxOrderType; ++i) {
            IOrderAction action = GetRegisterAction(i);
            if (action != null) {
                bool hasExecuted = action.Execute();
                if (hasExecuted)
                    break;
            }
        }
    }

    private static IOrderAction GetRegisterAction(int type) {
        if (_actions.ContainsKey(type))
            return _actions[type];
        return null;
    }

}



public interface IOrderAction {
    /// <summary>
    /// 获取当前IOrderAction的类型，不同类型将会决定执行的优先次序
    /// </summary>
    /// <returns>The order type.</returns>
    IOrderActionType CurrOrderActionType();
    /// <summary>
    /// 执行操作，并返回是否成功执行，必须保证IOrderAction.Execute()在有可能执行时都返回true，以保证后续的IOrderAction不被执行
    /// </summary>
    /// <returns><c>true</c>, if execute was done, <c>false</c> otherwise.</returns>
    bool Execute();
}
