using System.IO;
using QuabeRex;
using UnityEngine;

/// <summary>
/// Device queries answered by the native platform layer. The game runs on Android: the device id
/// is Google's advertising id (AAID); the ids that only the device's Java side knows are empty
/// where it gives none.
/// </summary>
public static class NativeUtil
{
    /// <summary>
    /// Null without an advertising id: the tracker then keeps an id of its own.
    /// </summary>
    public static DeviceID GetDeviceIdentifier()
    {
        string aaid = GetGoogleAdvertisingId();
        if (string.IsNullOrEmpty(aaid))
            return null;
        DeviceID id = new DeviceID();
        id.type = DeviceIDType.AAID;
        id.id = aaid;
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
