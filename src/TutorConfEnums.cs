/// <summary>
/// Holds a static array of two file names, tutoConf and tutoinswitchscenconf.
/// </summary>
public static class TutorConfEnums
{
    public static readonly string[] fileNames = new string[] {
        "tutoConf",
        "tutoinswitchscenconf",
    };
}
