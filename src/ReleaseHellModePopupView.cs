/*
 * The close button tells GameManager to change to the next level map, passing false.
 */
using UnityEngine;

public class ReleaseHellModePopupView : MonoBehaviour
{
    // 「X」ボタン
    public void OnClose()
    {
        SingletonBehaviour<GameManager>.Instance.NextLevelMapChange(false);
    }
}
