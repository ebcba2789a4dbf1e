/*
 * When CheckTransition allows it, plays the button sound and asks Purchaser to restore earlier
 * purchases.
 */
using UnityEngine;
using CompleteProject;
using Dortefen.PageFlow;

public class Button_Restore : SimpleBaseButton
{
    public void OnClickRestoreButton() {
        if (!CheckTransition()) return;

        SingletonBehaviour<SoundPlayManager>.Instance.PlayCommonButton();

        SingletonBehaviour<Purchaser>.Instance.RestorePurchases();
    }
}
