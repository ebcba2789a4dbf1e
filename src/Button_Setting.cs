/*
 * When CheckTransition allows it, plays the button sound and creates SettingsPopup through
 * PopupManager.
 */
using UnityEngine;
using Dortefen.PageFlow;

public class Button_Setting : SimpleBaseButton
{
    public void OnOpenSettings()
    {
        if (!CheckTransition()) return;

        SingletonBehaviour<SoundPlayManager>.Instance.PlayCommonButton();

        PopupManager.CreatePopup("SettingsPopup", true);
    }
}
