/*
 * Opens the menu: after the guard and the button sound, it creates MenuPopup, hides the menu
 * button in GameUIContaintsView and disables the footer ad, in that order.
 */
using UnityEngine;
using Dortefen.PageFlow;
using Casual.Advertisements;

public class Button_Menu : SimpleBaseButton {
    public void OnOpenMenuPopup()
    {
        if (!CheckTransition()) return;

        SingletonBehaviour<SoundPlayManager>.Instance.PlayCommonButton();

        PopupManager.CreatePopup("MenuPopup", true);
        SingletonBehaviour<GameUIContaintsView>.Instance.HideMenuButton(true);
        AdManager.Instance.DisableAd(AdManager.AdType.Footer);
    }
}
