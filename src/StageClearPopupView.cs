/*
 * Drives the stage-clear popup. On Start it hides the footer ad and fills in the stage number. It
 * styles the popup for hell or normal mode, picks the next-stage button and asks the
 * NotificationManager to request permission. ShowMovie plays a reward movie and then closes the
 * popup through its close animation, whether the movie succeeded or not. OnClose restores the
 * footer ad. It then either opens a one-off popup or moves on to the next level map.
 */
using UnityEngine;
using Casual.Advertisements;
using AudienceNetwork;
using UnityEngine.UI;

public class StageClearPopupView : SingletonBehaviour<StageClearPopupView> 
{
    [SerializeField]
    private Text stageNoText;
    [SerializeField]
    private Image stageImage;
    [SerializeField]
    private Text messageText;
    [SerializeField]
    private AudienceNetwork.FacebookAdNativeUIView adNativeView;
    [SerializeField]
    private ButtonPopupCloseAnimation buttonPopupCloseAnimation;
    [SerializeField]
    private Button nextStageAdButton;
    [SerializeField]
    private Button nextStageButton;

    /// <summary>
    /// Records whether the last Movie2 playback succeeded; it is set in both ShowMovie callbacks.
    /// </summary>
    private bool isSuccess;

    void Start()
    {
        Init();
    }

    private void Init()
    {
        AdManager.Instance.DisableAd(AdManager.AdType.Footer);

        // The wave index is zero-based, so 1 is added to show the stage number.
        stageNoText.text = (SingletonBehaviour<WaveManager>.Instance.GetNowWave() + 1).ToString();
		// Starts with the non-share message; ShareChangeVisible(true) swaps in the share wording
		// later.
		ShareChangeVisible(false);

        // Hell mode turns on the outline and the hell text color for both the number and the
        // image. Normal mode turns them off and resets to white, so nothing carries over from the
        // other mode.
        if (UserData.isHellMode)
        {
            stageNoText.GetComponent<Dortefen.Utility.BoxOutline>().enabled = true;
            stageNoText.color = GameConst.HellModeTextColor;
            stageImage.GetComponent<Dortefen.Utility.BoxOutline>().enabled = true;
            stageImage.color = GameConst.HellModeTextColor;
        }
        else
        {
            stageNoText.GetComponent<Dortefen.Utility.BoxOutline>().enabled = false;
            stageNoText.color = Color.white;
            stageImage.GetComponent<Dortefen.Utility.BoxOutline>().enabled = false;
            stageImage.color = Color.white;
        }

        // The ad-gated next-stage button is offered only from stage 30 on, or in hell mode, and
        // only when a Movie2 ad is prepared. In every other case the plain button is shown, so
        // exactly one of the two is active.
        if (SingletonBehaviour<WaveManager>.Instance.GetNowWave() + 1 >= 30 || UserData.isHellMode)
        {
            if(AdManager.Instance.IsPreparedMovieReward(AdManager.AdMoviePattern.Movie2))
            {
                nextStageAdButton.gameObject.SetActive(true);
                nextStageButton.gameObject.SetActive(false);
            }
            else
            {
                nextStageAdButton.gameObject.SetActive(false);
                nextStageButton.gameObject.SetActive(true);
            }
        }
        else
        {
            nextStageAdButton.gameObject.SetActive(false);
            nextStageButton.gameObject.SetActive(true);
        }

        SingletonBehaviour<NotificationManager>.Instance.RequestNotificationPermition();
    }

    /// <summary>
    /// Picks one of four localization keys, chosen by hell mode and by whether the share wording is
    /// wanted.
    /// </summary>
    public void ShareChangeVisible(bool isVisible)
    {
        if (UserData.isHellMode)
        {
            if (isVisible)
            {
                messageText.text = Dortefen.Localize.Localization.Get("stageclear_hellmode_description_share");
            }
            else
            {
                messageText.text = Dortefen.Localize.Localization.Get("stageclear_hellmode_description1");
            }
        }
        else
        {
            if (isVisible)
			{
				messageText.text = Dortefen.Localize.Localization.Get("stageclear_description_share");
			}
			else
			{
				messageText.text = Dortefen.Localize.Localization.Get("stageclear_description1");
			}
        }
	}

    public void SetActiveNativeAd(bool isVisible)
    {
        adNativeView.gameObject.SetActive(isVisible);
    }

    public void ShowMovie()
    {
        // Disables the button before the ad starts, so it can't start a second movie while this
        // one runs.
        nextStageAdButton.interactable = false;

        // The success and failure callbacks close the popup the same way; only isSuccess differs.
        AdManager.Instance.ShowMovieAd(
            AdManager.AdMoviePattern.Movie2,
            () =>
            {
                isSuccess = true;
                buttonPopupCloseAnimation.OnClose(false, true, 0.0f, true);
            },
            () =>
            {
                isSuccess = false;
                buttonPopupCloseAnimation.OnClose(false, true, 0.0f, true);
            }
            );
    }

    public void OnClose()
    {
        // Re-enables the footer ad that Init disabled.
        AdManager.Instance.EnableAd(AdManager.AdType.Footer);

        // Stage 20 in normal mode opens the review popup. Stage 50 in normal mode opens the
        // hell-mode release popup once, since a saved flag stops it repeating. Only the remaining
        // cases call NextLevelMapChange from here.
        if (SingletonBehaviour<WaveManager>.Instance.GetNowWave() + 1 == 20 && !UserData.isHellMode)
        {
            Dortefen.PageFlow.PopupManager.CreatePopup("ReviewPopup", false);
        }
        else if (!UserData.isHellMode && !SaveDataManager.LoadIsViewReleaseHellModePopup() && SingletonBehaviour<WaveManager>.Instance.GetNowWave() + 1 == 50 && !UserData.isHellMode)
        {
            Dortefen.PageFlow.PopupManager.CreatePopup("ReleaseHellModePopup", false);
            SaveDataManager.SaveIsViewReleaseHellModePopup(true);
        }
        else
        {
            SingletonBehaviour<GameManager>.Instance.NextLevelMapChange(false);
        }
    }
}
