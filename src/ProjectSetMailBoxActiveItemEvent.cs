/*
 * An event that sets the mail manager's active item to id.
 */
using UnityEngine;

public class ProjectSetMailBoxActiveItemEvent : ProjectBaseEvent {

    public string id;
    public override void Execute() {
        MailManager.current.SetActiveItem(id);
    }
}
