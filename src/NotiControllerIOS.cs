using UnityEngine;
#if UNITY_IPHONE
using System.Runtime.InteropServices;
#endif

public class NotiControllerIOS
{
#if UNITY_IPHONE
    [DllImport("__Internal", EntryPoint = "NotifyMessageLocally")]
    extern static private void _NotifyMessageLocally(string message, System.DateTime newDate, string type, bool hasAction);
    [DllImport("__Internal", EntryPoint = "RegisterLocalNotification")]
    extern static private void _RegisterLocalNotification();
	[DllImport("__Internal", EntryPoint = "IsNotificationEnabled")]
	extern static private bool _IsNotificationEnabled();
	[DllImport("__Internal", EntryPoint = "CancelScheduledNotifications")]
	extern static private void _CancelScheduledNotifications(string type);
	[DllImport("__Internal", EntryPoint = "CleanNotifications")]
	extern static private void _CleanNotifications();
#endif

    //============================

    public void NotifyMessageLocally(string message, System.DateTime newDate, string type, bool hasAction = false)
    {
#if UNITY_IPHONE
        _NotifyMessageLocally(message, newDate, type, hasAction);
#endif
    }

    public void RegisterLocalNotification()
    {
#if UNITY_IPHONE
        _RegisterLocalNotification();
#endif
    }

    public void Test(int levelId)
    {
        if (levelId==1 && IsNotificationEnabled())
        {
            NotifyMessageLocally("hello word", System.DateTime.Now.AddSeconds(10), "asd", false);
        }
        if (levelId == 2)
        {
            NotifyMessageLocally("LLALA", System.DateTime.Now.AddSeconds(10), "lala", false);
        }
        if (levelId == 3)
        {
            RegisterLocalNotification();
        }
        if (levelId == 4)
        {
            CancelScheduledNotifications("asd");
        }
        if (levelId == 5)
        {
            CleanNotifications();
        }
    }

	public bool IsNotificationEnabled()
	{
        bool result = false;
#if UNITY_IPHONE
        result = _IsNotificationEnabled();
#endif
		return result;
	}

	public void CancelScheduledNotifications(string type)
	{
#if UNITY_IPHONE
        _CancelScheduledNotifications(type);
#endif
	}

	public void CleanNotifications()
	{
#if UNITY_IPHONE
        _CleanNotifications();
#endif
	}
}
