/*
 * Wraps a Java notificator object and forwards the scheduling, cancelling and clearing of local
 * notifications to its static methods through Unity's Android bridge. Each call is skipped when
 * the Java object is null. Notifications are identified by integer id, so a cancel must use the id
 * given when sending.
 */
using UnityEngine;

public class NotiControllerAndroid
{
    private static readonly string AndroidClassName = "com.matchington.mansion.AndroidNotificator";

    private AndroidJavaObject _notiObject;

    public NotiControllerAndroid()
    {
        _notiObject = new AndroidJavaObject(AndroidClassName);
    }

    private string defaultTitle
    {
        get { return LangConfig.Current.AppNameLocalization(); }
    }

    public void SendNotification(int id, int delay, string content, string ticker = "", string title = "")
    {
        // Only the empty string triggers these fallbacks; a null title or ticker is passed through
        // unchanged. With no ticker, the content text doubles as the ticker.
        if (title == string.Empty)
        {
            title = defaultTitle;
        }
        if (ticker == string.Empty)
        {
            ticker = content;
        }
        if (_notiObject != null)
        {
            // The Java side receives the arguments in the order ticker, title, content, app
            // identifier, delay, id.
            _notiObject.CallStatic("startAlarm", ticker, title, content, Application.identifier, delay, id);
        }
    }

    public void CancelNotification(int id)
    {
        if (_notiObject != null)
        {
            _notiObject.CallStatic("cancelNotification", id);
        }
    }

    public void ClearAllNotifications()
    {
        if (_notiObject != null)
        {
            _notiObject.CallStatic("clearAll");
        }
    }

    /// <summary>
    /// Debug hook. Level 1 and level 2 schedule test notifications with delays 5 and 3600. Level 3
    /// cancels id 1. Level 4 cancels and reschedules id 2.
    /// </summary>
    public void Test(int levelid)
    {
        if (levelid == 1)
        {
            SendNotification(1, 5, "c1", "ticker1", "title1");
        }
        if (levelid == 2)
        {
            SendNotification(2, 3600, "c2", "ticker2");
        }
        if (levelid == 3)
        {
            CancelNotification(1);
        }
        if (levelid == 4)
        {
            CancelNotification(2);
            SendNotification(2, 5, "c4", "ticker4");

        }
    }
}
