/// <summary>
/// プレイ中のユーザーデータ
/// SaveDataManager.Load fills it from the save; the game reads and updates it while playing.
/// </summary>
public static class UserData
{
    /// <summary>通常モードの到達済み最大ステージ（0始まり）</summary>
    public static int ReachedMaxLevelNormal = 0;

    /// <summary>ヘルモードの到達済み最大ステージ（0始まり）</summary>
    public static int ReachedMaxLevelHell = 0;

    /// <summary>ヘルモードで遊んでいるかどうか</summary>
    public static bool isHellMode = false;

    /// <summary>広告消去を購入済みかどうか</summary>
    public static bool isAdDeletePurchased = false;

    /// <summary>現在のステージテーマ</summary>
    public static CommonData.StageTheme nowStageThema = CommonData.StageTheme.Noon;

    /// <summary>
    /// 現在のモードの到達済み最大ステージ
    /// Setting it also saves the record of the current mode.
    /// </summary>
    public static int ReachedMaxLevel
    {
        get
        {
            return isHellMode ? ReachedMaxLevelHell : ReachedMaxLevelNormal;
        }
        set
        {
            if (isHellMode)
            {
                ReachedMaxLevelHell = value;
                SaveDataManager.SaveReachedMaxLevelHell(value);
            }
            else
            {
                ReachedMaxLevelNormal = value;
                SaveDataManager.SaveReachedMaxLevelNormal(value);
            }
        }
    }
}
