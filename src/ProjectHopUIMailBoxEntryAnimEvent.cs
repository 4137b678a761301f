/*
 * An event that finds the mail box entry in the scene and shows or hides it according to show. It
 * does nothing if no entry is found.
 */
using UnityEngine;

public class ProjectHopUIMailBoxEntryAnimEvent : ProjectBaseEvent {

    public bool show;

    public override void Execute() {
        HopUIMailBoxEntry entry = GameObject.FindObjectOfType<HopUIMailBoxEntry>();
        if (entry != null) {
            if (show) {
                entry.Show(false);
            } else {
                entry.Hide(true);
            }
        }
    }
}
