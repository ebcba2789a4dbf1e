using UnityEngine;
using Dortefen.Utility;

/// <summary>
/// ウェーブ（ステージ）の管理
/// Keeps the wave prefabs of both modes and the wave placed under EnemyParent. Wave numbers are
/// 0-based indexes into the current mode's list.
/// </summary>
public class WaveManager : SingletonBehaviour<WaveManager>
{
    /// <summary>通常モードのウェーブ</summary>
    [SerializeField]
    private GameObject[] normalWaveList;

    /// <summary>ヘルモードのウェーブ</summary>
    [SerializeField]
    private GameObject[] hellWaveList;

    /// <summary>現在のウェーブ番号</summary>
    private int nowWave = 0;

    /// <summary>配置中のウェーブ</summary>
    private WaveController nowWaveController;

    /// <summary>配置中のウェーブがヘルモードのものか</summary>
    private bool isNowWaveHellMode;

    /// <summary>
    /// 初期化
    /// Places the record wave of the current mode, or the last wave once everything is cleared.
    /// </summary>
    public void Init()
    {
        nowWave = Mathf.Min(UserData.ReachedMaxLevel, GetMaxWave());
        PlaceNowWave();
    }

    /// <summary>
    /// 配置中のウェーブのWaveControllerを返す
    /// In the edit scene the wave placed in the scene is found under EnemyParent.
    /// </summary>
    public WaveController GetNowWaveControllerObject()
    {
        if (nowWaveController == null)
        {
            nowWaveController = PolyVaderObjectManager.GetEnemyParentObject().GetComponentInChildren<WaveController>();
        }
        return nowWaveController;
    }

    /// <summary>
    /// 現在のウェーブ番号（0始まり）
    /// </summary>
    public int GetNowWave()
    {
        return nowWave;
    }

    /// <summary>
    /// 配置中のウェーブがヘルモードのものか
    /// The menu compares it with UserData.isHellMode, which a mode switch changes before the wave is rebuilt.
    /// </summary>
    public bool IsNowWaveHellMode()
    {
        return isNowWaveHellMode;
    }

    /// <summary>
    /// 現在のモードの最後のウェーブ番号
    /// </summary>
    public int GetMaxWave()
    {
        return GetNowWaveList().Length - 1;
    }

    /// <summary>
    /// ウェーブを進める（最後のウェーブより先には進まない）
    /// </summary>
    public void ProgressNextWave(int value)
    {
        nowWave = Mathf.Min(nowWave + value, GetMaxWave());
        PlaceNowWave();
    }

    /// <summary>
    /// 現在のウェーブを最初から作り直す
    /// </summary>
    public void RestartNowWave()
    {
        PlaceNowWave();
    }

    /// <summary>
    /// 指定したウェーブに切り替える
    /// </summary>
    public void SetNowWave(int value)
    {
        nowWave = value;
        PlaceNowWave();
    }

    /// <summary>
    /// nowからoffsetだけ動かしたウェーブ番号を返す
    /// Kept between 0 and the reached record, and never past the last wave.
    /// </summary>
    public int GetNextWaveWithLimited(int now, int offset)
    {
        int limit = Mathf.Min(UserData.ReachedMaxLevel, GetMaxWave());
        return Mathf.Clamp(now + offset, 0, limit);
    }

    /// <summary>
    /// HPに応じた敵の色を設定する
    /// The theme's minimum colour at HP 1, its maximum colour at the wave's highest HP.
    /// </summary>
    public void SetEnemyMaterialColor(GameObject obj, int hp, int maxHp)
    {
        CommonData.StageThemePlayerColor colMap = CommonData.stageThemePlayerColorMap[UserData.nowStageThema];
        float rate = 0f;
        if (maxHp > 1)
        {
            rate = (float)(hp - 1) / (maxHp - 1);
        }
        Color color = Color.Lerp(colMap.GetEnemyColorMin(), colMap.GetEnemyColorMax(), rate);

        // Inactive children are included, so a hidden enemy's view is coloured too.
        foreach (MeshRenderer meshRenderer in obj.GetComponentsInChildren<MeshRenderer>(true))
        {
            // Each renderer gets its own copy, so enemies with different HP keep their colours.
            Material material = Instantiate(meshRenderer.sharedMaterial);
            material.SetColor("_Color", color);
            meshRenderer.sharedMaterial = material;
        }
    }

    /// <summary>
    /// 現在のモードのウェーブ一覧
    /// </summary>
    private GameObject[] GetNowWaveList()
    {
        return UserData.isHellMode ? hellWaveList : normalWaveList;
    }

    /// <summary>
    /// 現在のウェーブをEnemyParentに配置して初期化する
    /// </summary>
    private void PlaceNowWave()
    {
        GameObject enemyParent = PolyVaderObjectManager.GetEnemyParentObject();
        foreach (Transform child in enemyParent.transform)
        {
            // Hidden at once, because Destroy waits for the end of the frame and the old wave
            // must not be hit or counted until then.
            child.gameObject.SetActive(false);
            Destroy(child.gameObject);
        }

        isNowWaveHellMode = UserData.isHellMode;
        GameObject waveObj = InstantiateUtil.Instantiate(enemyParent, GetNowWaveList()[nowWave]);
        nowWaveController = waveObj.GetComponent<WaveController>();
        nowWaveController.Init();
    }
}
