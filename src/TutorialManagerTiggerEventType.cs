/// <summary>
/// Eight values numbered 0 to 7 in the order listed, None first.
/// </summary>
public enum TutorialManagerTiggerEventType
{
    None,
    TutorialStart,
    TutorialFinishd,
    CutsceneFinished,
    UIViewShowStart,
    UIViewShowDone,
    HopEvnControllerUpdated,
    HopEnvControllerInitFinish,
}
