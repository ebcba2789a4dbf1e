/*
 * Gives the game one method per sound, each passing a fixed clip name to the shared SoundManager,
 * which loads it from Sounds/BGM/ or Sounds/SE/ under Resources. The mute flags in CommonData are
 * turned into volumes here, and two looping ambient sounds are started and stopped by name. No
 * call checks SoundManager.Instance for null, so a SoundManager must be in the scene.
 */
using UnityEngine;
using Dortefen.Sound;

/// <summary>
/// ゲームのサウンド再生
/// One method per sound; the clips are Resources/Sounds/BGM/<name> and Resources/Sounds/SE/<name>.
/// </summary>
public class SoundPlayManager : SingletonBehaviour<SoundPlayManager>
{
    private const string BgmGame = "bgm_game";

    private const string SeCommonButton = "se_button_common";
    private const string SeCancelButton = "se_button_cancel";
    private const string SePopupClose = "se_popup_close";
    private const string SeSlider = "se_slider";
    private const string SeShot = "se_shot";
    private const string SeReflect = "se_reflect";
    private const string SePortal = "se_portal";
    private const string SeEnemyDeath = "se_enemy_death";
    private const string SeArmor = "se_armor";
    private const string SeGameOver = "se_game_over";
    private const string SeNextStage = "se_next_stage";
    private const string SeTutorialParin = "se_tutorial_parin";
    private const string SeHanabi = "se_hanabi";
    private const string SeFog = "se_fog";
    private const string SeWarp = "se_warp";
    /// <summary>
    /// Example: PlaySeDamage(3) plays se_damage_3, and PlaySeDamageLast(3) plays se_damage_last_3.
    /// </summary>
    private const string SeDamageFormat = "se_damage_{0}";
    private const string SeDamageLastFormat = "se_damage_last_{0}";

    /// <summary>
    /// BGMの音量を消音設定に合わせる
    /// </summary>
    public void SetBgmVolume()
    {
        // The volume is only ever 0 or 1: muted silences the BGM, and unmuted sets it back to
        // full. Called before the first play, the value is kept and applied when SoundManager
        // creates its sources.
        SoundManager.Instance.BgmVolume = SingletonData<CommonData>.Instance.isBgmMute ? 0f : 1f;
    }

    /// <summary>
    /// SEの音量を消音設定に合わせる
    /// </summary>
    public void SetSeVolume()
    {
        // Applies to every SE channel at once, including sounds already playing.
        SoundManager.Instance.SeVolume = SingletonData<CommonData>.Instance.isSeMute ? 0f : 1f;
    }

    /// <summary>ゲームBGM</summary>
    public void PlayBgmGame()
    {
        // PlayBGM leaves an already playing bgm_game running rather than restarting it.
        SoundManager.Instance.PlayBGM(BgmGame);
    }

    /// <summary>BGM停止</summary>
    public void StopBGM()
    {
        SoundManager.Instance.StopBGM();
    }

    /// <summary>ボタン決定音</summary>
    public void PlayCommonButton()
    {
        SoundManager.Instance.PlaySE(SeCommonButton);
    }

    /// <summary>ボタンキャンセル音</summary>
    public void PlayCancelButton()
    {
        SoundManager.Instance.PlaySE(SeCancelButton);
    }

    /// <summary>ポップアップを閉じる音</summary>
    public void PlayPopupClose()
    {
        SoundManager.Instance.PlaySE(SePopupClose);
    }

    /// <summary>スライダー（切り替え）音</summary>
    public void PlaySlider()
    {
        SoundManager.Instance.PlaySE(SeSlider);
    }

    /// <summary>弾の発射音</summary>
    public void PlaySeShot()
    {
        SoundManager.Instance.PlaySE(SeShot);
    }

    /// <summary>反射音</summary>
    public void PlaySeReflect()
    {
        SoundManager.Instance.PlaySE(SeReflect);
    }

    /// <summary>ポータル通過音</summary>
    public void PlaySePortal()
    {
        SoundManager.Instance.PlaySE(SePortal);
    }

    /// <summary>撃破音</summary>
    public void PlaySeEnemyDeath()
    {
        SoundManager.Instance.PlaySE(SeEnemyDeath);
    }

    /// <summary>アーマー取得音</summary>
    public void PlaySeArmor()
    {
        SoundManager.Instance.PlaySE(SeArmor);
    }

    /// <summary>ゲームオーバー音</summary>
    public void PlaySeGameOver()
    {
        SoundManager.Instance.PlaySE(SeGameOver);
    }

    /// <summary>次ステージ音</summary>
    public void PlaySeNexStage()
    {
        SoundManager.Instance.PlaySE(SeNextStage);
    }

    /// <summary>チュートリアル終了音</summary>
    public void PlaySeTutorialParin()
    {
        SoundManager.Instance.PlaySE(SeTutorialParin);
    }

    /// <summary>花火音</summary>
    public void PlaySeHanabi()
    {
        SoundManager.Instance.PlaySE(SeHanabi);
    }

    /// <summary>霧の環境音（ループ）</summary>
    public void PlaySeFog()
    {
        // With loop set, SoundManager skips the call while the same clip is already looping, so
        // repeated calls do not stack copies.
        SoundManager.Instance.PlaySE(SeFog, true);
    }

    /// <summary>ワープの環境音（ループ）</summary>
    public void PlaySeWarp()
    {
        SoundManager.Instance.PlaySE(SeWarp, true);
    }

    /// <summary>
    /// 環境音（霧・ワープ）を止める
    /// </summary>
    public void StopSeEnviroment()
    {
        // StopSE matches by clip name, so this stops every channel holding a fog or warp clip;
        // stopping one that is not playing does nothing.
        SoundManager.Instance.StopSE(SeFog);
        SoundManager.Instance.StopSE(SeWarp);
    }

    /// <summary>
    /// 敵ダメージ音
    /// </summary>
    /// <param name="id">SoundDataSettingsのID</param>
    public void PlaySeDamage(int id)
    {
        // The id comes from SoundDataSettings; a name with no clip only logs a warning in
        // SoundManager and plays nothing.
        SoundManager.Instance.PlaySE(string.Format(SeDamageFormat, id));
    }

    /// <summary>
    /// 最後の敵のダメージ音
    /// </summary>
    /// <param name="id">SoundDataSettingsのID</param>
    public void PlaySeDamageLast(int id)
    {
        SoundManager.Instance.PlaySE(string.Format(SeDamageLastFormat, id));
    }
}
