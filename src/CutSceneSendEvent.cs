/// <summary>
/// Events sent from a cutscene; the only one refreshes the wishing tree.
/// </summary>
public enum CutSceneSendEvent
{
    CutSceneEvent_RefreshWishingTree,
}
