/*
 * Schedules Android local notifications meant to bring the player back. When the app is paused,
 * four reminders are scheduled, each with a randomly chosen localized message. When the app
 * resumes, all pending local notifications are cancelled. A DebugManager flag can turn the whole
 * feature off, and another shortens the delays in Start.
 */
using Dortefen.Localize;
using UnityEngine;
using SA.Common.Pattern;

/// <summary>
/// プッシュ通知管理クラス
/// </summary>
public class NotificationManager : SingletonBehaviour<NotificationManager>
{
    const string AndroidNotificationIcon = "app_icon";

    const string AndroidNotificationSmallIcon = "android_small_icon";

    /// <summary>
    /// The delays are in seconds: 86400 (1 day), 604800 (7 days), 1209600 (14 days) and 2419200 (28
    /// days).
    /// </summary>
    int RetentionNortificationIntervalSec1 = 24 * 3600;

    int RetentionNortificationIntervalSec2 = 7 * 24 * 3600;

    int RetentionNortificationIntervalSec3 = 14 * 24 * 3600;

    int RetentionNortificationIntervalSec4 = 28 * 24 * 3600;

    void Start()
    {
        // Debug fast mode replaces the delays with 10, 20, 30 and 40 seconds. This happens in
        // Start, so it applies to every later pause.
        if (SingletonBehaviour<DebugManager>.Instance.isNotificationFastMode)
        {
            RetentionNortificationIntervalSec1 = 10;
            RetentionNortificationIntervalSec2 = 20;
            RetentionNortificationIntervalSec3 = 30;
            RetentionNortificationIntervalSec4 = 40;
        }
    }

    void OnApplicationPause(bool pauseStatus)
    {
        if (SingletonBehaviour<DebugManager>.Instance.useNotification == false)
        {
            return;
        }

        // Going to the background schedules the four reminders, and coming back cancels all local
        // notifications, so only the reminders from the latest absence stay pending.
        if (pauseStatus)
        {
            RetentionNortification();   
        }
        else
        {
            ClearLocalNotification();
        }
    }

    /// <summary>
    /// 通知権限を要求
    /// </summary>
    public void RequestNotificationPermition()
    {
        Singleton<AndroidNotificationManager>.Instance.RequestPermission();
    }

    /// <summary>
    /// ローカルプッシュ通知削除
    /// </summary>
    public void ClearLocalNotification()
    {
        //バッジを消す
        ClearBadge();

        Singleton<AndroidNotificationManager>.Instance
            .CancelAllLocalNotifications();
    }

    /// <summary>
    /// アプリ離脱プッシュ通知
    /// </summary>
    void RetentionNortification()
    {
        //通知セット

        string message = ChoiceRandomLocalizeMessage();
        ScheduleLocalNotification(message, RetentionNortificationIntervalSec1);

        message = ChoiceRandomLocalizeMessage();
        ScheduleLocalNotification(message, RetentionNortificationIntervalSec2);

        message = ChoiceRandomLocalizeMessage();
        ScheduleLocalNotification(message, RetentionNortificationIntervalSec3);

        message = ChoiceRandomLocalizeMessage();
        ScheduleLocalNotification(message, RetentionNortificationIntervalSec4);
    }

    void ScheduleLocalNotification(string message, int seconds)
    {
        // Each notification gets the next id from AndroidNotificationManager and the localized
        // title_name as its title. It fires the given number of seconds after scheduling.
        AndroidNotificationBuilder bulder = new AndroidNotificationBuilder(
            Singleton<AndroidNotificationManager>.Instance.GetNextId,
            Localization.Get("title_name"),
            message,
            seconds);

        bulder.SetIconName(AndroidNotificationSmallIcon);
        bulder.SetLargeIcon(AndroidNotificationIcon);

        Singleton<AndroidNotificationManager>.Instance
            .ScheduleLocalNotification(bulder);
    }

    void ClearBadge()
    {
    }

    /// <summary>
    /// 表示処理ランダムでプッシュ通知の文章
    /// </summary>
    private string ChoiceRandomLocalizeMessage()
    {
        // Random.Range with ints excludes the upper bound, so it returns 0 or 1. Each of the two
        // message keys is equally likely, and the choice is made separately for each notification.
        string value = (UnityEngine.Random.Range(0, 2) == 0) ? "notification_retention1" : "notification_retention2";
        return Localization.Get(value);
    }
}
