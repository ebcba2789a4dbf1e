using UnityEngine;
using Dortefen.PageFlow;

public class Button_StageClear : SimpleBaseButton
{
    public void OnShowMovie()
    {
        if (!CheckTransition()) return;

        SingletonBehaviour<StageClearPopupView>.Instance.ShowMovie();
    }
}
