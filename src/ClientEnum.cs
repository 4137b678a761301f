/// <summary>
/// Two small enums numbered implicitly from zero; reordering changes their values.
/// </summary>
public enum AnimSoundConfigEnum{
Stand,
Walk,
SitDown,
}
public enum CameraTrackType{
None,
First,
Last,
TargetCompelete,
}
