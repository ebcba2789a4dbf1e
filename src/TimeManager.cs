using System.Collections;
using UnityEngine;

/// <summary>
/// ゲーム内時間の速さを管理する
/// </summary>
public class TimeManager : SingletonBehaviour<TimeManager>
{
    /// <summary>実行中のスローモーション</summary>
    private Coroutine slowmotionCoroutine;

    /// <summary>
    /// 時間の速さを設定する
    /// A running slow motion is stopped, so the value set here stays.
    /// </summary>
    public void SetTimeScale(float value)
    {
        StopSlowmotion();
        Time.timeScale = value;
    }

    /// <summary>
    /// スローモーション
    /// Drops the time scale to minScale and eases it back to 1 over the given real seconds.
    /// </summary>
    /// <param name="seconds">元の速さに戻るまでの時間（実時間）</param>
    /// <param name="minScale">開始時の時間の速さ</param>
    public void Slowmotion(float seconds, float minScale)
    {
        StopSlowmotion();
        Time.timeScale = minScale;
        slowmotionCoroutine = StartCoroutine(SlowmotionCoroutine(seconds, minScale));
    }

    private IEnumerator SlowmotionCoroutine(float seconds, float minScale)
    {
        float elapsed = 0f;
        while (elapsed < seconds)
        {
            yield return null;
            elapsed += Time.unscaledDeltaTime;
            // Eases in, so the slow part lasts longest and the speed returns quickly at the end.
            float rate = Mathf.Clamp01(elapsed / seconds);
            Time.timeScale = Mathf.Lerp(minScale, 1f, rate * rate);
        }
        Time.timeScale = 1f;
        slowmotionCoroutine = null;
    }

    private void StopSlowmotion()
    {
        if (slowmotionCoroutine != null)
        {
            StopCoroutine(slowmotionCoroutine);
            slowmotionCoroutine = null;
        }
    }
}
