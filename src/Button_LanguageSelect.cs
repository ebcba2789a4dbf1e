/*
 * When CheckTransition allows it, plays the slider sound and passes the button's integer argument
 * unchanged to SettingsView.ChangeLanguage.
 */
using UnityEngine;
using Dortefen.PageFlow;

public class Button_LanguageSelect : SimpleBaseButton
{
    public void OnChangeLanguage (int val) {
        if (!CheckTransition()) return;

        SingletonBehaviour<SoundPlayManager>.Instance.PlaySlider();

        SingletonBehaviour<SettingsView>.Instance.ChangeLanguage (val);
    }
}
