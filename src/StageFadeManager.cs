using System.Collections;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// ステージ切り替え時のフェード
/// A full-screen image covers the stage while it is rebuilt.
/// </summary>
public class StageFadeManager : SingletonBehaviour<StageFadeManager>
{
    /// <summary>ステージを覆う画像</summary>
    [SerializeField]
    private Image fadeImage;

    /// <summary>フェードにかかる時間</summary>
    [SerializeField]
    private float fadeTime = 0.5f;

    /// <summary>
    /// ステージをフェードアウトし、覆い終わったらコールバックを呼ぶ
    /// </summary>
    public void PlayFade(UnityAction callback)
    {
        fadeImage.gameObject.SetActive(true);
        StartCoroutine(FadeCoroutine(0f, 1f, callback));
    }

    /// <summary>
    /// ステージをフェードインし、終わったらコールバックを呼ぶ
    /// </summary>
    public void PlayReverseFade(UnityAction callback)
    {
        StartCoroutine(FadeCoroutine(1f, 0f, () =>
        {
            fadeImage.gameObject.SetActive(false);
            if (callback != null)
            {
                callback();
            }
        }));
    }

    /// <summary>
    /// Runs on real time, so a paused or slowed game does not hold the fade.
    /// </summary>
    private IEnumerator FadeCoroutine(float from, float to, UnityAction callback)
    {
        float elapsed = 0f;
        SetAlpha(from);
        while (elapsed < fadeTime)
        {
            yield return null;
            elapsed += Time.unscaledDeltaTime;
            SetAlpha(Mathf.Lerp(from, to, elapsed / fadeTime));
        }
        SetAlpha(to);

        if (callback != null)
        {
            callback();
        }
    }

    private void SetAlpha(float alpha)
    {
        Color color = fadeImage.color;
        fadeImage.color = CommonUtil.SetColor(color.r, color.g, color.b, alpha);
    }
}
