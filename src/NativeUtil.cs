using System.IO;
using QuabeRex;
using UnityEngine;

/// <summary>
/// Device queries answered by the native platform layer. The player runs as an iPhone: the device
/// id is the vendor id (IDFV), and the Android-only ids are empty.
/// </summary>
public static class NativeUtil
{
    public static DeviceID GetDeviceIdentifier()
    {
        DeviceID id = new DeviceID();
        id.type = DeviceIDType.IDFV;
        id.id = SystemInfo.deviceUniqueIdentifier;
        return id;
    }

    /// <summary>
    /// Free bytes on the drive that holds the game's saved data.
    /// </summary>
    public static long GetFreeDiskSpace()
    {
        string root = Path.GetPathRoot(Path.GetFullPath(Application.persistentDataPath));
        return new DriveInfo(root).AvailableFreeSpace;
    }

    public static string GetIMEI()
    {
        return string.Empty;
    }

    public static string GetAndroidID()
    {
        return string.Empty;
    }

    public static string GetGoogleAdvertisingId()
    {
        return string.Empty;
    }
}
