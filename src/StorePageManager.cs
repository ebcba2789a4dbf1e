/*
 * Opens this app's store page: the App Store page built from iosId when CommonUtil.IsIOS() returns
 * true, otherwise the Google Play page built from androidId.
 */
using UnityEngine;

/// <summary>
/// ストアページを開く
/// </summary>
public class StorePageManager : SingletonBehaviour<StorePageManager>
{
    /// <summary>App StoreのアプリID</summary>
    [SerializeField]
    private string iosId = "0000000000";

    /// <summary>Google Playのパッケージ名</summary>
    [SerializeField]
    private string androidId = "com.example.game";

    /// <summary>
    /// 動作中の端末のストアページを開く
    /// </summary>
    public void OpenStorePage()
    {
        if (CommonUtil.IsIOS())
        {
            Application.OpenURL("https://apps.apple.com/app/id" + iosId);
        }
        else
        {
            // Any platform that IsIOS does not report as iOS falls here and gets the Google Play
            // page.
            Application.OpenURL("https://play.google.com/store/apps/details?id=" + androidId);
        }
    }
}
