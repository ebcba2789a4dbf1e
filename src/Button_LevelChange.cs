/*
 * When CheckTransition allows it, plays the slider sound, passes the button's value to
 * MenuView.ChangeViewLevel, then flags the stage as changed.
 */
using UnityEngine;
using Dortefen.PageFlow;

public class Button_LevelChange : SimpleBaseButton
{
	 public void OnChangeLevel (int value) {
        if (!CheckTransition()) return;
        
        SingletonBehaviour<SoundPlayManager>.Instance.PlaySlider();

        SingletonBehaviour<MenuView>.Instance.ChangeViewLevel(value);
        SingletonBehaviour<MenuView>.Instance.SetIsStageChanged(true);
    }
}
