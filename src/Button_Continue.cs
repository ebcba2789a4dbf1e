/*
 * When CheckTransition allows it, passes the OK press to ContinuePopupView.Continue, with no
 * button sound.
 */
using Dortefen.PageFlow;
using UnityEngine;

public class Button_Continue : SimpleBaseButton {
    public void OnOk() {

        if (!CheckTransition()) return;

        SingletonBehaviour<ContinuePopupView>.Instance.Continue();
    }
}
