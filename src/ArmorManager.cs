/*
 * Decides when the armor-get button may appear and runs its countdown. A caller runs Init first,
 * which restores the saved "pressed before" flag and resets the retry count and timers. Later it
 * calls ShowArmorGetButtonIfNeeded, which shows the button only if CanArmorGet passes. Update
 * drives the countdown each frame while it is active. ArmorGet grants one HP and hides the button
 * again. Retry counts come in from outside through AddRetryCount and RetryCountReset.
 */
using UnityEngine;
using Casual.Advertisements;
using Dortefen.Analytics;

public class ArmorManager : SingletonBehaviour<ArmorManager>
{
    /// <summary>
    /// Counts retries since the last reset; CanArmorGet needs at least RetryCountAvailableArmor of
    /// them.
    /// </summary>
    private int retryCount;
    private const int RetryCountAvailableArmor = 2;
    private const int StageCountAvailableArmor = 10;
    private const int PlayerHPAvailableArmor = 1;

    /// <summary>
    /// Persisted flag for whether the player has ever taken the armor; it switches on the countdown
    /// and the ArmorGet guard.
    /// </summary>
    private bool isArmorGetPressed;

    private const float ARMORGET_BUTTON_EXIST_TIME = 5.0f;
    /// <summary>
    /// Real elapsed time since the button was shown; nowVisualExistTime is the same value minus
    /// CountDownDelayTime, clamped at zero.
    /// </summary>
    private float nowExistTime;
    private float nowVisualExistTime;

    private bool isCountDownActive = false;
    private const float CountDownDelayTime = 0.7f;

    private void Update()
    {
        CountDownUpdate();
    }

    public void Init()
    {
        isArmorGetPressed = SaveDataManager.LoadIsArmorGetPressed();
        SetActiveArmorGetButton(false);
        retryCount = 0;
        nowExistTime = 0.0f;
        nowVisualExistTime = 0.0f;
        isCountDownActive = false;
    }

    public void ShowArmorGetButtonIfNeeded()
    {
        SetActiveArmorGetButton(CanArmorGet());
    }

    /// <summary>
    /// Each check must pass in turn: the reward movie is prepared, and either hell mode is on or
    /// the stage number (wave index + 1) is at least 10. Retries must be at least 2, HP at most 1,
    /// and the game not over. For example, wave index 8 is stage 9, so the button is refused
    /// outside hell mode.
    /// </summary>
    public bool CanArmorGet()
    {
        if(!AdManager.Instance.IsPreparedMovieReward(AdManager.AdMoviePattern.UnityAdsMovie))
        {
            return false;
        }

        if (!UserData.isHellMode && SingletonBehaviour<WaveManager>.Instance.GetNowWave() + 1 < StageCountAvailableArmor)
        {
            return false;
        }

        if (retryCount < RetryCountAvailableArmor)
        {
            return false;
        }

        if (SingletonBehaviour<PlayerController>.Instance.NowHP > PlayerHPAvailableArmor)
        {
            return false;
        }
        if (SingletonBehaviour<GameManager>.Instance.IsGameOver())
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// The countdown runs only while the button is shown, for players who have pressed it before;
    /// first-time players see the button with no timer.
    /// </summary>
    public void SetActiveArmorGetButton(bool canShow)
    {
        isCountDownActive = isArmorGetPressed && canShow;
        if (canShow)
        {
            nowExistTime = 0.0f;
            nowVisualExistTime = 0.0f;
        }

        // The countdown object follows the pressed flag, not canShow, so it stays on for returning
        // players even while the button is hidden.
        SingletonBehaviour<GameUIContaintsView>.Instance.SetActiveArmorGetButton(canShow);
        SingletonBehaviour<GameUIContaintsView>.Instance.SetActiveCountDownObj(isArmorGetPressed);
        if (canShow)
        {
            // Resets the tween that CountDownUpdate switches on when the timer runs out, so a
            // freshly shown button starts without it.
            SingletonBehaviour<GameUIContaintsView>.Instance.SetActiveArmorGetButtonTween(false);
        }
    }

    public void ArmorGet()
    {
        // Returning players can only claim while the countdown is running. First-time players have
        // no timer, so they can claim whenever the button is up.
        if(!isCountDownActive && isArmorGetPressed)
        {
            return;
        }

        SimpleGoogleAnalytics.Instance.TrackEvent("Movie", string.Empty, "ArmorGet", 0);
        SingletonBehaviour<PlayerController>.Instance.AddHP();
        // The first successful claim is saved, so every later showing uses the timed countdown.
        if (!isArmorGetPressed)
        {
            isArmorGetPressed = true;
            SaveDataManager.SaveIsArmorGetPressed(isArmorGetPressed);
        }
        SetActiveArmorGetButton(false);
    }

    public void RetryCountReset()
    {
        retryCount = 0;
    }

    public void AddRetryCount()
    {
        ++retryCount;
        Debug.Log("retryCount:" + retryCount);
    }

    public int GetRetryCount()
    {
        return retryCount;
    }

    private float GetNowCountDownCircleFillAmount()
    {
        // Goes from 1 down to 0 over the visual time. For example, at nowExistTime 3.2, the visual
        // time is 2.5 and the fill is 1 − 2.5/5 = 0.5.
        return 1.0f - nowVisualExistTime / ARMORGET_BUTTON_EXIST_TIME;
    }

    private void CountDownUpdate()
    {
        if(!isCountDownActive)
        {
            return;
        }

        if (GetNowCountDownCircleFillAmount() > 0.0f)
        {
            nowExistTime += Time.deltaTime;
            // The circle holds full for the first 0.7 s, so it reaches zero 5.7 s after showing.
            nowVisualExistTime = Mathf.Max(0.0f, nowExistTime - CountDownDelayTime);
            SingletonBehaviour<GameUIContaintsView>.Instance.SetCountDownCircleFillAmount(GetNowCountDownCircleFillAmount());
        }
        else
        {
            // At zero the countdown ends, which also blocks ArmorGet for returning players, and
            // the button switches to its tween.
            isCountDownActive = false;
            SingletonBehaviour<GameUIContaintsView>.Instance.SetActiveArmorGetButtonTween(true);
        }
    }

    public void ArmorGetPrepare()
    {
        // Freezes play through the TimeManager with a scale of 0. ArmorGetComplete restores the
        // scale to 1.
        SingletonBehaviour<TimeManager>.Instance.SetTimeScale(0);
    }

    public void ArmorGetComplete()
    {
        SingletonBehaviour<TimeManager>.Instance.SetTimeScale(1);
    }
}
