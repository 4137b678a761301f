/// <summary>
/// Two values pinned to 0 and 1: tutoConf and tutoinswitchscenconf.
/// </summary>
public enum TutorConfEnumsFileEnum{
tutoConf=0,
tutoinswitchscenconf=1,
}
