/*
 * Fills in the all-clear popup when it starts. It hides the footer ad, shows the stage number,
 * picks hell-mode or normal text and outline styling, and reveals the close button after a one
 * second delay. Closing restores the footer ad before changing to the next level map with true.
 */
using Casual.Advertisements;
using Dortefen.Localize;
using UnityEngine;
using UnityEngine.UI;
using Dortefen.Utility;
using AudienceNetwork;

public class StageAllClearPopupView : SingletonBehaviour<StageAllClearPopupView>
{
    [SerializeField]
    private Text stageNoText;
    [SerializeField]
    private Image stageImage;
    [SerializeField]
    private Text messageText1;
    [SerializeField]
    private Text messageText2;
    [SerializeField]
    private GameObject closeButtonObj;
    [SerializeField]
    FacebookAdNativeUIView adNativeView;

    void Start()
    {
        Init();
    }

    private void Init()
    {
        AdManager.Instance.DisableAd(AdManager.AdType.Footer);
        // Waves are counted from zero here, so wave 9 is shown as stage 10.
        stageNoText.text = (SingletonBehaviour<WaveManager>.Instance.GetNowWave() + 1).ToString();
        if (UserData.isHellMode)
        {
            messageText1.text = Localization.Get("stageallclear_hellmode_description1");
        }
        else
        {
            messageText1.text = Localization.Get("stageallclear_description1");
        }

        // The popup starts with the share button treated as hidden, so the second description line
        // is shown; passing true clears that line.
        ShareChangeVisible(false);

        if (UserData.isHellMode)
        {
            // Hell mode turns on the outline and the hell-mode color for both the number and the
            // image; otherwise both go back to white with no outline.
            stageNoText.gameObject.GetComponent<BoxOutline>().enabled = true;
            stageNoText.color = GameConst.HellModeTextColor;
            stageImage.gameObject.GetComponent<BoxOutline>().enabled = true;
            stageImage.color = GameConst.HellModeTextColor;
        }
        else
        {
            stageNoText.gameObject.GetComponent<BoxOutline>().enabled = false;
            stageNoText.color = Color.white;
            stageImage.gameObject.GetComponent<BoxOutline>().enabled = false;
            stageImage.color = Color.white;
        }

        closeButtonObj.SetActive(false);
        // The close button stays hidden for the first second after the popup starts.
        CoroutineCommon.CallWaitForSeconds(1.0f, () => { closeButtonObj.SetActive(true); });
    }

    /// <summary>
    /// シェアボタンの表示/非表示切り替え
    /// </summary>
    /// <param name="isVisible"></param>
    public void ShareChangeVisible(bool isVisible)
    {
        if (isVisible)
        {
            messageText2.text = string.Empty;
        }
        else
        {
            messageText2.text = Localization.Get("stageallclear_description2");
        }
    }

    public void SetActiveNativeAd(bool isVisible)
    {
        adNativeView.gameObject.SetActive(isVisible);
    }

    // 「X」ボタン
    public void OnClose()
    {
        AdManager.Instance.EnableAd(AdManager.AdType.Footer);
        SingletonBehaviour<GameManager>.Instance.NextLevelMapChange(true);
    }
}
