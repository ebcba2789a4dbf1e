// Stand-in for the notification plug-in's builder (AndroidNotificationBuilder): holds one notification's settings.
/// <summary>
/// ローカル通知の内容
/// </summary>
public class AndroidNotificationBuilder
{
    /// <summary>通知ID</summary>
    public int Id { get; private set; }

    /// <summary>タイトル</summary>
    public string Title { get; private set; }

    /// <summary>本文</summary>
    public string Message { get; private set; }

    /// <summary>通知までの秒数</summary>
    public int Time { get; private set; }

    /// <summary>小アイコン名</summary>
    public string IconName { get; private set; }

    /// <summary>大アイコン名</summary>
    public string LargeIcon { get; private set; }

    public AndroidNotificationBuilder(int id, string title, string message, int time)
    {
        Id = id;
        Title = title;
        Message = message;
        Time = time;
    }

    public void SetIconName(string name)
    {
        IconName = name;
    }

    public void SetLargeIcon(string name)
    {
        LargeIcon = name;
    }
}
