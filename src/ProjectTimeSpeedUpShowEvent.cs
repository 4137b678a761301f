/*
 * An event that opens the time speed-up box for id in normal mode.
 */
using UnityEngine;

public class ProjectTimeSpeedUpShowEvent : ProjectBaseEvent {

    public string id;
    public override void Execute() {
        PopupPanelManager.Current.ShowTimeSpeedUpBox(id, PopupPanelWayType.Normal, null);
    }
}
