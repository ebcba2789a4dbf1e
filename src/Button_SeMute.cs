/*
 * When CheckTransition allows it, plays the slider sound and has SettingsView change the SE
 * volume.
 */
using UnityEngine;
using Dortefen.PageFlow;

public class Button_SeMute : SimpleBaseButton
{
    public void OnChangeSeVolume()
    {
        if (!CheckTransition()) return;

        SingletonBehaviour<SoundPlayManager>.Instance.PlaySlider();

        SingletonBehaviour<SettingsView>.Instance.ChangeSEVolume();
    }
}
