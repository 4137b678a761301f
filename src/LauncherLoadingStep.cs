/// <summary>
/// Four steps numbered implicitly 0 to 3 in declared order.
/// </summary>
public enum LauncherLoadingStep{
DownloadResouce,
GameManagerLaunch,
LoadMapScene,
PlayAnimation,
}
