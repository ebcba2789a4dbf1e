/*
 * Game-screen buttons: shooting calls GameManager.Shoot with 1.0 and skips the CheckTransition
 * guard, while restart goes through that guard.
 */
using UnityEngine;
using Dortefen.PageFlow;

public class Button_Game : SimpleBaseButton {
    public void OnShoot()
    {
        SingletonBehaviour<GameManager>.Instance.Shoot(1.0f);
    }

    public void OnClickRestartButton()
    {
        if (!CheckTransition()) { return; }

        SingletonBehaviour<GameManager>.Instance.Restert();
    }
}
