/*
 * Static facade that forwards local-notification scheduling, cancelling and listing to the
 * AndroidNotificationManager singleton, passing its integer notification IDs back to callers.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SA.Common.Pattern;

public static class NotificationManager
{
    public static void RequestPermissions()
    {
    }

    public static int ScheduleLocalNotification(string title, string message, int seconds)
    {
        return Singleton<AndroidNotificationManager>.Instance.ScheduleLocalNotification(title, message, seconds);
    }

    public static void CancelLocalNotification(int id)
    {
        Singleton<AndroidNotificationManager>.Instance.CancelLocalNotification(id, true);
    }

    public static void CancelAllLocalNotifications()
    {
        Singleton<AndroidNotificationManager>.Instance.HideAllNotifications();
        // Notifications already shown are hidden first, then the pending ones are cancelled.
        Singleton<AndroidNotificationManager>.Instance.CancelAllLocalNotifications();
    }

    /// <summary>
    /// Returns all currently pending local notification IDs sorted by scheduled date in ascending order
    /// </summary>
    /// <returns>Sorted local notification IDs</returns>
    public static IEnumerable<int> GetAllLocalNotificationIds()
    {
        var notifications = Singleton<AndroidNotificationManager>.Instance.LoadPendingNotifications(false);
        // Sorts the returned list in place by fire date; Select is lazy, so IDs are produced only
        // when the caller enumerates.
        notifications.Sort((x, y) => x.fireDate.CompareTo(y.fireDate));
        return notifications.Select(p => p.id);
    }
}
