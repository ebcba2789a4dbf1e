/*
 * Runs the continue popup. Continue disables every button, shows a movie ad, and in either ad
 * callback records whether it succeeded and starts the close animation. OnCloseYes revives the
 * player only after a successful ad and otherwise restarts the game through OnCloseNo.
 */
using UnityEngine;
using UnityEngine.UI;

public class ContinuePopupView : SingletonBehaviour<ContinuePopupView> {
    [SerializeField]
    ButtonPopupCloseAnimation buttonPopupCloseAnimation;

    [SerializeField] Button[] buttons;

    private bool isSuccess;

    public void Continue() {
        // Buttons stay disabled after the ad; nothing here turns them back on.
        foreach (Button button in buttons) {
            button.interactable = false;
        }

        Casual.Advertisements.AdManager.Instance.ShowMovieAd(
            Casual.Advertisements.AdManager.AdMoviePattern.Movie,
            () => {
                // isSuccess is set before closing so OnCloseYes can read the ad result; only this
                // success path sends the analytics event.
                isSuccess = true;
                buttonPopupCloseAnimation.OnClose(false, true, 0f, true);

                Dortefen.Analytics.SimpleGoogleAnalytics.Instance.TrackEvent("Movie", string.Empty, "Continue", 0);
            },
            () => {
                isSuccess = false;
                buttonPopupCloseAnimation.OnClose(false, true, 0f, true);
            }
        );
    }

    public void OnCloseYes() {
        if (isSuccess) {
            // 復活時の処理　
            SingletonBehaviour<PlayerController>.Instance.PlayerContinue();
        } else {
            OnCloseNo();
        }
    }

    public void OnCloseNo() {
        SingletonBehaviour<GameManager>.Instance.Restert();
    }
}
