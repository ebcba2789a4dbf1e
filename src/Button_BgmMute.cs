/*
 * When CheckTransition allows it, plays the slider sound and has SettingsView change the BGM
 * volume.
 */
using UnityEngine;
using Dortefen.PageFlow;

public class Button_BgmMute : SimpleBaseButton
{
    public void OnChangeBgmVolume() {
        if (!CheckTransition()) return;

        SingletonBehaviour<SoundPlayManager>.Instance.PlaySlider();

        SingletonBehaviour<SettingsView>.Instance.ChangeBGMVolume();
    }
}
