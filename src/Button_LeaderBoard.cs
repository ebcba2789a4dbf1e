/*
 * Leaderboard button: after the CheckTransition guard and the button sound, it shows the
 * leaderboard if GameCenterServiceManager reports a connection.
 */
using UnityEngine;
using Dortefen.Utility;
using Casual.GameCenter;
using Dortefen.PageFlow;

public class Button_LeaderBoard : SimpleBaseButton
{
    public void OnOpenLeaderboard () {
        if (!CheckTransition()) return;

        SingletonBehaviour<SoundPlayManager>.Instance.PlayCommonButton();

        // Without a connection, this press only calls Init(false), and ShowLeaderboard is not
        // called here.
        if (GameCenterServiceManager.Instance.IsConnect()) {
            LeaderboardManager.Instance.ShowLeaderboard();
        } else {
            GameCenterServiceManager.Instance.Init (false);
        }
    }
}
