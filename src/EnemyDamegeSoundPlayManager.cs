/*
 * Plays enemy damage sounds whose pitch or variant rises with a short-lived combo. Each hit picks
 * a sound ID by the current combo count, then raises the count and restarts a one-second window;
 * Update ends the combo once the window runs out.
 */
using UnityEngine;

/// <summary>
/// 敵ダメージ音再生クラス
/// </summary>
public class EnemyDamegeSoundPlayManager : SingletonBehaviour<EnemyDamegeSoundPlayManager>
{
    /// <summary>
    /// 敵ダメージ音再生設定
    /// </summary>
    [SerializeField] private SoundDataSettings soundDataSettings;

    private const float SeComboTime = 1;
    private float seComboTimer = 0;

    private int comboCnt = 0;

    /// <summary>
    /// ゲーム開始の設定タイミングで呼ぶ
    /// </summary>
    public void InitEnemyDamegeSound()
    {
        seComboTimer = 0;
        comboCnt = 0;
    }

    private void Update()
    {
        if (seComboTimer > 0)
        {
            seComboTimer -= Time.deltaTime;
        }
        else
        {
            // Nothing was played within SeComboTime, so the next hit starts again from the first
            // list entry.
            comboCnt = 0;
        }
    }

    /// <summary>
    /// 敵ダメージ音再生
    /// </summary>
    public void PlayEnemyDamegeSe()
    {
        // The index is capped at the last entry: with three IDs, the fourth and later hits reuse
        // index 2. An empty list makes the index -1 and throws.
        int id = soundDataSettings.list[Mathf.Min(comboCnt, soundDataSettings.list.Count - 1)];
        SingletonBehaviour<SoundPlayManager>.Instance.PlaySeDamage(id);
        AddCombo();
    }

    /// <summary>
    /// 敵ダメージ音再生　ラスト用
    /// </summary>
    public void PlayEnemyDamegeLastSe()
    {
        int id = soundDataSettings.list[Mathf.Min(comboCnt, soundDataSettings.list.Count - 1)];
        SingletonBehaviour<SoundPlayManager>.Instance.PlaySeDamageLast(id);
        AddCombo();
    }

    /// <summary>
    /// コンボ数追加
    /// </summary>
    public void AddCombo()
    {
        comboCnt++;
        seComboTimer = SeComboTime;
    }
}
