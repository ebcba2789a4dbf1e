using UnityEngine;
using Dortefen.PageFlow;

public class Button_Store : SimpleBaseButton
{
    public void OnClick()
    {
        if (!CheckTransition()) return;

        SingletonBehaviour<SoundPlayManager>.Instance.PlayCommonButton();

        SingletonBehaviour<StorePageManager>.Instance.OpenStorePage();
    }
}
