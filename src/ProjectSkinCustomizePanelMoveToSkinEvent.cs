/*
 * An event that moves the current skin customize panel to skinIndex, if a panel exists.
 */
using UnityEngine;

public class ProjectSkinCustomizePanelMoveToSkinEvent : ProjectBaseEvent {

    public int skinIndex;


    public override void Execute() {
        if (ContentUIBase<SkinCustomizePanel>.Current != null) {
            ContentUIBase<SkinCustomizePanel>.Current.MoveToSkin(skinIndex);
        }
    }
}
