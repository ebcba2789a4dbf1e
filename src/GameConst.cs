using UnityEngine;

/// <summary>
/// ゲーム共通の定数
/// </summary>
public static class GameConst
{
    /// <summary>ヘルモード時の文字色</summary>
    public static readonly Color HellModeTextColor = CommonUtil.SetColorWith255(255, 48, 48);
}
