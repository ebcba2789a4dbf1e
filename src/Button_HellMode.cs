/*
 * When CheckTransition allows it, plays the slider sound and has MenuView change the hell mode
 * setting.
 */
using UnityEngine;
using Dortefen.PageFlow;

public class Button_HellMode : SimpleBaseButton {
    public void OnChangeHellMode() {
        if (!CheckTransition()) return;

        SingletonBehaviour<SoundPlayManager>.Instance.PlaySlider();

        SingletonBehaviour<MenuView>.Instance.ChangeHellMode();
    }
}
