/*
 * When CheckTransition allows it, plays the popup-close sound and clears popups through
 * PopupManager.ClearPopup.
 */
using UnityEngine;
using Dortefen.PageFlow;

public class Button_CloseMenu : SimpleBaseButton
{
    public void CloseMenu() {
        if (!CheckTransition()) return;

        SingletonBehaviour<SoundPlayManager>.Instance.PlayPopupClose();

        PopupManager.ClearPopup();
    }
}
