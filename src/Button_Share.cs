/*
 * Share buttons for the menu, stage-clear and all-clear screens, each for Facebook or Twitter.
 * Each handler checks CheckTransition, plays the button sound, builds a message and adjusts the
 * screen. It then asks ShareManager to capture a screenshot, and the callback restores the screen
 * and opens the chosen service with the message. The analytics event is sent straight after
 * CaptureScreenshot returns, outside the callback, so it is recorded even if the callback never
 * runs.
 */
using UnityEngine;
using Dortefen.Localize;
using Dortefen.PageFlow;

public class Button_Share : SimpleBaseButton
{
    public void OnShareMenuFacebook () {
        if (!CheckTransition()) return;
        SingletonBehaviour<SoundPlayManager>.Instance.PlayCommonButton();
        // Facebook shares get an empty message, while the Twitter handlers fill in localized text.
        string message = "";

        // The menu native ad is turned off before the capture and turned back on in the callback,
        // so it stays off while the screenshot is taken.
        SingletonBehaviour<MenuView>.Instance.SetActiveMenuNativeAd(false);
        // The lambda captures the local message, so it uses the text built before the capture
        // started.
        SingletonBehaviour<ShareManager>.Instance.CaptureScreenshot(() =>
        {
            SingletonBehaviour<MenuView>.Instance.SetActiveMenuNativeAd(true);
            SingletonBehaviour<ShareManager>.Instance.OpenFacebook(message);
        });

        Dortefen.Analytics.SimpleGoogleAnalytics.Instance.TrackEvent("Share", "", "Facebook");
    }

    public void OnShareMenuTwitter () {
        if (!CheckTransition()) return;
        SingletonBehaviour<SoundPlayManager>.Instance.PlayCommonButton();
        // The menu Twitter text comes from Localization by key, with no values formatted into it.
        string message = Localization.Get("share_text_menu_twitter"); ;
        
        SingletonBehaviour<MenuView>.Instance.SetActiveMenuNativeAd(false);
        SingletonBehaviour<ShareManager>.Instance.CaptureScreenshot(() =>
        {
            SingletonBehaviour<MenuView>.Instance.SetActiveMenuNativeAd(true);
            SingletonBehaviour<ShareManager>.Instance.OpenTwitter(message);
        });

        Dortefen.Analytics.SimpleGoogleAnalytics.Instance.TrackEvent("Share", "", "Twitter");
    }

    public void OnShareStageClearFacebook()
    {
        if (!CheckTransition()) return;
        SingletonBehaviour<SoundPlayManager>.Instance.PlayCommonButton();
        string message = "";

        // Before the capture, the popup is set with ShareChangeVisible(true) and its native ad is
        // turned off. The callback reverses both before opening Facebook.
        SingletonBehaviour<StageClearPopupView>.Instance.ShareChangeVisible(true);
        SingletonBehaviour<StageClearPopupView>.Instance.SetActiveNativeAd(false);

        SingletonBehaviour<ShareManager>.Instance.CaptureScreenshot(() =>
        {
            SingletonBehaviour<StageClearPopupView>.Instance.ShareChangeVisible(false);
            SingletonBehaviour<StageClearPopupView>.Instance.SetActiveNativeAd(true);
            SingletonBehaviour<ShareManager>.Instance.OpenFacebook(message);
        });

        Dortefen.Analytics.SimpleGoogleAnalytics.Instance.TrackEvent("Share", "", "Facebook");
    }

    public void OnShareStageClearTwitter()
    {
        if (!CheckTransition()) return;
        SingletonBehaviour<SoundPlayManager>.Instance.PlayCommonButton();
        // The wave shown is GetNowWave() + 1. For example, a value of 4 puts 5 into the
        // placeholder of the localized text.
        string message = string.Format(Localization.Get("share_text_blockclear_twitter"), SingletonBehaviour<WaveManager>.Instance.GetNowWave() + 1);

        SingletonBehaviour<StageClearPopupView>.Instance.ShareChangeVisible(true);
        SingletonBehaviour<StageClearPopupView>.Instance.SetActiveNativeAd(false);

        SingletonBehaviour<ShareManager>.Instance.CaptureScreenshot(() =>
        {
            SingletonBehaviour<StageClearPopupView>.Instance.ShareChangeVisible(false);
            SingletonBehaviour<StageClearPopupView>.Instance.SetActiveNativeAd(true);
            SingletonBehaviour<ShareManager>.Instance.OpenTwitter(message);
        });

        Dortefen.Analytics.SimpleGoogleAnalytics.Instance.TrackEvent("Share", "", "Twitter");
    }

    public void OnShareStageAllClearFacebook()
    {
        if (!CheckTransition()) return;
        SingletonBehaviour<SoundPlayManager>.Instance.PlayCommonButton();
        string message = "";

        // Same capture sequence as the stage-clear handlers, but on StageAllClearPopupView.
        SingletonBehaviour<StageAllClearPopupView>.Instance.ShareChangeVisible(true);
        SingletonBehaviour<StageAllClearPopupView>.Instance.SetActiveNativeAd(false);

        SingletonBehaviour<ShareManager>.Instance.CaptureScreenshot(() =>
        {
            SingletonBehaviour<StageAllClearPopupView>.Instance.ShareChangeVisible(false);
            SingletonBehaviour<StageAllClearPopupView>.Instance.SetActiveNativeAd(true);
            SingletonBehaviour<ShareManager>.Instance.OpenFacebook(message);
        });

        Dortefen.Analytics.SimpleGoogleAnalytics.Instance.TrackEvent("Share", "", "Facebook");
    }

    public void OnShareStageAllClearTwitter()
    {
        if (!CheckTransition()) return;
        SingletonBehaviour<SoundPlayManager>.Instance.PlayCommonButton();
        // Uses the game-clear text key with the same GetNowWave() + 1 value, so a 0 from
        // GetNowWave shows as 1.
        string message = string.Format(Localization.Get("share_text_gameclear_twitter"), SingletonBehaviour<WaveManager>.Instance.GetNowWave() + 1);

        SingletonBehaviour<StageAllClearPopupView>.Instance.ShareChangeVisible(true);
        SingletonBehaviour<StageAllClearPopupView>.Instance.SetActiveNativeAd(false);

        SingletonBehaviour<ShareManager>.Instance.CaptureScreenshot(() =>
        {
            SingletonBehaviour<StageAllClearPopupView>.Instance.ShareChangeVisible(false);
            SingletonBehaviour<StageAllClearPopupView>.Instance.SetActiveNativeAd(true);
            SingletonBehaviour<ShareManager>.Instance.OpenTwitter(message);
        });

        Dortefen.Analytics.SimpleGoogleAnalytics.Instance.TrackEvent("Share", "", "Twitter");
    }
}
