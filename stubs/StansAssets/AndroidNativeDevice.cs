// Stand-in for Stan's Assets Android Native's device services: local notifications (AndroidNotificationManager,
// LocalNotificationTemplate; kept in a list with their ids and fire dates), toasts and native dialogs (MNPopup), and
// the editor notification (SA_EditorNotifications). Toasts and dialogs print their title and text to standard output.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class LocalNotificationTemplate
{
    public int id;
    public DateTime fireDate;
}

public class AndroidNotificationManager : SA.Common.Pattern.Singleton<AndroidNotificationManager>
{
    private static readonly List<LocalNotificationTemplate> Pending = new List<LocalNotificationTemplate>();
    private static int _lastId;

    static AndroidNotificationManager()
    {
        StandIns.SdkRunner.DeviceReset += Pending.Clear;
    }

    public int ScheduleLocalNotification(string title, string message, int seconds)
    {
        var notification = new LocalNotificationTemplate { id = ++_lastId, fireDate = DateTime.Now.AddSeconds(seconds) };
        Pending.Add(notification);
        Debug.Log(string.Format("[Notification] #{0} \"{1}\" scheduled for {2:yyyy-MM-dd HH:mm:ss}", notification.id, title, notification.fireDate));
        return notification.id;
    }

    public void CancelLocalNotification(int id, bool clearFromPrefs = true)
    {
        Pending.RemoveAll(p => p.id == id);
        Debug.Log("[Notification] #" + id + " cancelled");
    }

    public void HideAllNotifications()
    {
        Debug.Log("[Notification] shown notifications cleared");
    }

    public void CancelAllLocalNotifications()
    {
        Pending.Clear();
        Debug.Log("[Notification] all cancelled");
    }

    /// <summary>The notifications still to fire (all kept ones when includeAll).</summary>
    public List<LocalNotificationTemplate> LoadPendingNotifications(bool includeAll = false)
    {
        return Pending.Where(p => includeAll || p.fireDate > DateTime.Now).ToList();
    }

    public void ShowToastNotification(string text)
    {
        Console.WriteLine("[Toast] " + text);
    }
}

public class MNPopup
{
    private readonly string _title;
    private readonly string _message;

    public MNPopup(string title, string message)
    {
        _title = title;
        _message = message;
    }

    public void Show()
    {
        Console.WriteLine("[Dialog] " + _title + ": " + _message);
    }
}

public static class SA_EditorNotifications
{
    public static void ShowNotification(string title, string message)
    {
        Console.WriteLine("[Notification] " + title + ": " + message);
    }
}
