/*
 * An event that adds num cash to the user, tagged with source.
 */
using UnityEngine;

public class ProjectUserModelAddCashEvent : ProjectBaseEvent {
    public int num;
    public TrackGotSource source;
    public override void Execute() {
        GameManager.Instance.User.AddCash(num, source);
    }

}
