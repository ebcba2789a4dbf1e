using System;
using System.Collections;
using System.IO;
using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// SNSシェアの管理
/// </summary>
public class ShareManager : SingletonBehaviour<ShareManager>
{
    /// <summary>スクリーンショットのファイル名</summary>
    private const string ScreenshotFileName = "screenshot.png";

    /// <summary>Twitterの投稿ページ</summary>
    private const string TwitterShareUrl = "https://twitter.com/intent/tweet?text=";

    /// <summary>Facebookのシェアページ</summary>
    private const string FacebookShareUrl = "https://www.facebook.com/sharer/sharer.php?quote=";

    /// <summary>
    /// スクリーンショットを撮り、保存後にコールバックを呼ぶ
    /// The shot is taken at the end of the frame, so what the caller showed for it is on screen.
    /// </summary>
    public void CaptureScreenshot(UnityAction callback)
    {
        StartCoroutine(CaptureScreenshotCoroutine(callback));
    }

    private IEnumerator CaptureScreenshotCoroutine(UnityAction callback)
    {
        yield return new WaitForEndOfFrame();

        ScreenCapture.CaptureScreenshot(ScreenshotFileName);
        string path = Path.Combine(Application.persistentDataPath, ScreenshotFileName);
        Debug.Log("screenshot: " + path);

        if (callback != null)
        {
            callback();
        }
    }

    /// <summary>
    /// Twitterの投稿ページを開く
    /// </summary>
    public void OpenTwitter(string message)
    {
        Application.OpenURL(TwitterShareUrl + Uri.EscapeDataString(message));
    }

    /// <summary>
    /// Facebookのシェアページを開く
    /// </summary>
    public void OpenFacebook(string message)
    {
        Application.OpenURL(FacebookShareUrl + Uri.EscapeDataString(message));
    }
}
