/*
 * When CheckTransition allows it, plays the popup-close sound and destroys the GameObject assigned
 * to commonPopupObj in the Inspector.
 */
using UnityEngine;
using Dortefen.PageFlow;


public class Button_CloseCommon : SimpleBaseButton
{
    [SerializeField]
    private GameObject commonPopupObj;

    public void CloseCommonPopup() {
        if (!CheckTransition()) return;

        SingletonBehaviour<SoundPlayManager>.Instance.PlayPopupClose();
        Destroy(commonPopupObj);
    }
}
