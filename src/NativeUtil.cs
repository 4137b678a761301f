using System;
using QuabeRex;

/// <summary>
/// Device queries answered by the native platform layer.
/// </summary>
public static class NativeUtil
{
    public static DeviceID GetDeviceIdentifier()
    {
        throw new NotImplementedException();
    }

    public static long GetFreeDiskSpace()
    {
        throw new NotImplementedException();
    }

    public static string GetIMEI()
    {
        throw new NotImplementedException();
    }

    public static string GetAndroidID()
    {
        throw new NotImplementedException();
    }

    public static string GetGoogleAdvertisingId()
    {
        throw new NotImplementedException();
    }
}
