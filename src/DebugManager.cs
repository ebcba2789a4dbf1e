using UnityEngine;

/// <summary>
/// デバッグ設定
/// Inspector flags read by the game; the defaults are the release values (services on, cheats off).
/// </summary>
public class DebugManager : SingletonBehaviour<DebugManager>
{
    /// <summary>ゲームセンター（リーダーボード・実績）を使うかどうか</summary>
    public bool useGameCenter = true;

    /// <summary>アナリティクスを送信するかどうか</summary>
    public bool useAnalytics = true;

    /// <summary>ローカル通知を使うかどうか</summary>
    public bool useNotification = true;

    /// <summary>通知を数十秒後に出すかどうか（確認用）</summary>
    public bool isNotificationFastMode = false;

    /// <summary>全ステージを解放するかどうか</summary>
    public bool isAllClear = false;

    /// <summary>弾が当たっても消えないかどうか</summary>
    public bool isBulletNotBreak = false;

    /// <summary>プレイヤーがダメージを受けないかどうか</summary>
    public bool isPlayerNotReceiveDamage = false;

    /// <summary>ステージテーマを固定するかどうか</summary>
    public bool setStageTheme = false;

    /// <summary>固定するステージテーマ</summary>
    public CommonData.StageTheme selectStageTheme = CommonData.StageTheme.Noon;
}
