// Stand-in for the device's local notifications (plug-in AndroidNotificationManager): schedules are kept in a list and printed.
using System;
using System.Collections.Generic;
using SA.Common.Pattern;

/// <summary>
/// ローカル通知管理クラス
/// </summary>
public class AndroidNotificationManager : Singleton<AndroidNotificationManager>
{
    int lastId;

    /// <summary>The notifications scheduled and not cancelled, in order.</summary>
    public List<AndroidNotificationBuilder> ScheduledNotifications { get; } = new List<AndroidNotificationBuilder>();

    /// <summary>
    /// 次の通知ID (each read gives a new id)
    /// </summary>
    public int GetNextId
    {
        get
        {
            return ++lastId;
        }
    }

    /// <summary>
    /// 通知を予約する
    /// </summary>
    public void ScheduleLocalNotification(AndroidNotificationBuilder builder)
    {
        ScheduledNotifications.Add(builder);
        Console.WriteLine("notification: scheduled #" + builder.Id + " in " + builder.Time + " s: " + builder.Title + " / " + builder.Message);
    }

    /// <summary>
    /// 通知の許可を求める (the device answers at once; printed)
    /// </summary>
    public void RequestPermission()
    {
        Console.WriteLine("notification: permission requested");
    }

    /// <summary>
    /// 予約済みの通知を全て取り消す
    /// </summary>
    public void CancelAllLocalNotifications()
    {
        Console.WriteLine("notification: cancelled " + ScheduledNotifications.Count);
        ScheduledNotifications.Clear();
    }
}
