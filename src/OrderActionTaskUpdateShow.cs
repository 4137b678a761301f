/*
 * A one-shot queued action that unregisters itself and reports whether the task update panel was
 * shown.
 */
using UnityEngine;

public class OrderActionTaskUpdateShow : IOrderAction {
    public IOrderActionType CurrOrderActionType() {
        return IOrderActionType.TaskUpdatePanel;
    }

    public bool Execute() {
        OrderActionManager.UnRegisterAction(this);
        return TaskUpdateShow.Show();
    }
}
