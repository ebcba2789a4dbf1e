/*
 * Settings-page links: each handler passes the CheckTransition guard and plays the button sound.
 * Terms and privacy open fixed external pages with Application.OpenURL, while the license opens an
 * in-app popup.
 */
using UnityEngine;
using Dortefen.PageFlow;

public class Button_SettingLinks : SimpleBaseButton
{
   public void OnClickTermOfService () {
        if (!CheckTransition()) return;

        SingletonBehaviour<SoundPlayManager>.Instance.PlayCommonButton();

        Application.OpenURL ("https://publisher.example/en/terms/crystalshot/");
    }

    public void OnClickPrivacyPolicy () {
        if (!CheckTransition()) return;

        SingletonBehaviour<SoundPlayManager>.Instance.PlayCommonButton();

        Application.OpenURL ("https://publisher.example/en/privacy/crystalshot/");
    }

    public void OnClickLicense () {
        if (!CheckTransition()) return;

        SingletonBehaviour<SoundPlayManager>.Instance.PlayCommonButton();

        PopupManager.CreatePopup("LicensePopup", true);
    }
}
