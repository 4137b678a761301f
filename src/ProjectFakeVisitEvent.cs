/*
 * An event that hands its skin key to the current environment controller.
 */
using UnityEngine;

public class ProjectFakeVisitEvent : ProjectBaseEvent {
    public string skinKey;
    public override void Execute() {
        HopEnvController.Current.SetFakeSkinKey(skinKey);
    }
}
