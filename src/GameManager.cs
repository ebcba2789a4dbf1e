/*
 * Runs the game scene as a singleton. Init sets up the UI, player, stage theme, waves, armor and
 * reflector, then either starts play at once or runs the first-run tutorial intro. Shoot spawns
 * bullets from the player only while canShot is set and the game is not over. CheckEnemyCount
 * reacts to the wave's enemy count reaching zero by locking shooting and choosing an all-clear
 * popup, an every-tenth-stage reward popup or a direct move to the next wave. GameOver, Continue
 * and Restert handle failure, and SetCanShot writes canShot and isClear together as opposites.
 */
using Casual.Advertisements;
using Casual.GameCenter;
using Dortefen;
using Dortefen.Analytics;
using Dortefen.Localize;
using Dortefen.PageFlow;
using Dortefen.Sound;
using Dortefen.Utility;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// ゲームマネージャー
/// ゲームシーンを掌握する
/// </summary>
public class GameManager : SingletonBehaviour<GameManager>
{
    /// <summary>UIの動作が終わるまでの時間</summary>
    private float stageEffectDuration = 1.0f;

    /// <summary>弾プレハブ</summary>
    private GameObject bulletPrefab = null;

    /// <summary>弾の親オブジェクト</summary>
    [SerializeField]
    private GameObject bulletParentObject = null;

    /// <summary>ゲームオーバーかどうか</summary>
    private bool isGameOver = false;

    /// <summary>弾を発射できるかどうか</summary>
    private bool canShot = false;

    /// <summary>初期化をしたかどうか</summary>
    private bool isInitialized = false;

    /// <summary>プレイヤープレハブ</summary>
    [SerializeField]
    private GameObject playerPrefab = null;

    /// <summary>背景画面の通常光</summary>
    [SerializeField]
    private Light backgroundDirectionalLight = null;

    /// <summary>ゲームクリアしているかどうか</summary>
    private bool isClear = false;

    /// <summary>今回のプレイでコンティニューを使用した回数</summary>
    private int nowContinueCount = 0;

    /// <summary>
    /// Counts continues used in the current play. Continue raises it by one and Restert sets it
    /// back to zero through SetNowContinueCount. CanContinue offers a continue only while it is
    /// below 1.
    /// </summary>
    public int NowContinueCount
    {
        get
        {
            return nowContinueCount;
        }
    }

    /// <summary>
    /// 初期化
    /// </summary>
    void Start()
    {
        //エディットシーンで起動した場合のみ初期化する
        if (SceneManager.GetActiveScene().name == "EditScene")
        {
            // Start calls Init only when EditScene is the active scene. In any other scene Start
            // does nothing, so Init runs there only if something else calls it.
            Application.targetFrameRate = 60;
            this.Init(true);
        }
    }

    /// <summary>
    /// 初期化
    /// </summary>
    public void Init(bool isEditScene = false)
    {
        //UI画面内容の初期化
        SingletonBehaviour<GameUIContaintsView>.Instance.Init();
        //敵のダメージ効果音の初期化
        SingletonBehaviour<EnemyDamegeSoundPlayManager>.Instance.InitEnemyDamegeSound();

        //プレハブのロード
        bulletPrefab = ResourcesLoadUtil.GetGameObj("Game/FracturedBullet", false);

        //ゲームオーバー設定
        this.isGameOver = false;

        //プレイヤーの 生成処理
        InstantiateUtil.Instantiate(
            PolyVaderObjectManager.GetPlayerParent(),
            playerPrefab
        );

        //プレイヤーの初期化
        SingletonBehaviour<PlayerController>.Instance.Init();

        //テーマの更新
        RefreshStageTheme(true, false);

        //WaveManager初期化処理
        if (isEditScene == false)
        {
            // Normal play initializes the whole WaveManager. The edit scene skips WaveManager.Init
            // and initializes only the current wave's controller.
            SingletonBehaviour<WaveManager>.Instance.Init();
        }
        else
        {
            SingletonBehaviour<WaveManager>.Instance.GetNowWaveControllerObject().Init();
        }

        //アーマー関連を初期化
        SingletonBehaviour<ArmorManager>.Instance.Init();

        //敵を登場させる
        SingletonBehaviour<WaveManager>.Instance.GetNowWaveControllerObject().ShowEnemy(); ;

        //リフレクターの初期化
        SingletonBehaviour<UpperReflectorController>.Instance.Init();

        //エディットシーンもチュートリアルを終了していたら
        if (isEditScene == true || SaveDataManager.LoadFirstTutorial() == true)
        {
            //スタート音を再生
            SingletonBehaviour<SoundPlayManager>.Instance.PlayBgmGame();

            //UIコンテンツのアニメーションを開始する
            SingletonBehaviour<GameUIContaintsView>.Instance.PlayNextStageAnimations(() =>
            {
                // Once the stage intro animation finishes, the footer ad is enabled after a
                // further one-second delay.
                this.CallWaitForSeconds(1.0f, () =>
                {
                    AdManager.Instance.EnableAd(AdManager.AdType.Footer);
                });
            }, true);

            //弾を撃てるようにする
            SingletonBehaviour<GameManager>.Instance.SetCanShot(true);
        }
        else
        {
            //リフレクター初期位置まで降りる
            SingletonBehaviour<UpperReflectorController>.Instance.TutorialMove(() =>
            {
                //スタート音を再生
                this.CallWaitForSeconds(1.0f, () =>
                {
                    // The BGM starts one second after the reflector finishes its tutorial descent,
                    // while the clear effect and the tutorial sound play immediately.
                    SingletonBehaviour<SoundPlayManager>.Instance.PlayBgmGame();
                });

                //クリア演出を表示する
                SingletonBehaviour<EffectManager>.Instance.ShowStageClearEffect();

                SingletonBehaviour<SoundPlayManager>.Instance.PlaySeTutorialParin();

                //UIコンテンツのアニメーションを開始する
                SingletonBehaviour<GameUIContaintsView>.Instance.PlayNextStageAnimations(() =>
                {
                    // In the tutorial path, shooting is enabled only when the intro animation
                    // completes. The tutorial flag is saved at that same point, so an Init that
                    // runs before it takes the tutorial path again.
                    SingletonBehaviour<GameManager>.Instance.SetCanShot(true);

                    //演出を止める
                    SingletonBehaviour<EffectManager>.Instance.DestroyEffect(EffectManager.EffectType.StageClear);
                    //クリアしたのでチュートリアルをクリア
                    SaveDataManager.SaveFirstTutorial(true);

                    AdManager.Instance.EnableAd(AdManager.AdType.Footer);
                }, false);
            });
        }

        isInitialized = true;
    }

    /// <summary>
    /// 塊プレハブを生成する
    /// </summary>
    /// <param name="scale">塊のサイズ</param>
    public void Shoot(float scale = 1.0f)
    {
        // Shots are dropped while the game is over or canShot is false, for example between a
        // stage clear and the end of the next-stage animation.
        if (isGameOver == true || canShot == false)
        {
            return;
        }

        // Each bullet is parented under bulletParentObject, which lets ClearBullet remove all of
        // them by walking that object's children.
        GameObject bullet = InstantiateUtil.Instantiate(
            bulletParentObject,
            bulletPrefab
        );

        bullet.GetComponent<BulletController>().Init();

        //塊のポジションを指定
        bullet.transform.localPosition = SingletonBehaviour<PlayerController>.Instance.GetPlayerPosition();

        //サイズの指定
        if (scale > 2.0f)
        {
            // Scales above 2 are flattened vertically, so scale 3 gives (3, 1.5, 1). Scales up to
            // 2 keep equal width and height, so 1.5 gives (1.5, 1.5, 1).
            bullet.transform.localScale = CommonUtil.SetVector3(scale, scale / 2f, 1f);
        }
        else
        {
            bullet.transform.localScale = CommonUtil.SetVector3(scale, scale, 1f);
        }

        //キューブが生成される音を再生
        SingletonBehaviour<SoundPlayManager>.Instance.PlaySeShot();
    }

    /// <summary>
    /// ステージクリアのチェック処理
    /// </summary>
    public void CheckEnemyCount()
    {
        //全ての敵を排除できた場合
        if (SingletonBehaviour<WaveManager>.Instance.GetNowWaveControllerObject().GetNowEnemyCount() == 0
            && IsGameOver() == false)
        {
            // Entered only when the current wave has zero enemies and the game is not over.
            // Leftover bullets are destroyed and shooting is locked, which also sets isClear,
            // before any popup or transition starts.
            SingletonBehaviour<GameManager>.Instance.ClearBullet();

            SingletonBehaviour<GameManager>.Instance.SetCanShot(false);

            SingletonBehaviour<SoundPlayManager>.Instance.StopSeEnviroment();

            //ステージクリア画面のアナリティクスを送信
            AnalyticsStageClearScreen();

            // The armor-get button is hidden for every clear outcome.
            SingletonBehaviour<ArmorManager>.Instance.SetActiveArmorGetButton(false);

            //10で割った余りが0の時
            if ((SingletonBehaviour<WaveManager>.Instance.GetNowWave() + 1) % 10 == 0)
            {
                //実績解除

                foreach (var item in AchievementManager.Instance.GetNewReleaseAchievementList())
                {
                    // The wave index is compared with +1, so wave index 9 (stage 10) gives (9 + 1)
                    // % 10 == 0. On such stages, every achievement in the new-release list is
                    // added.
                    AchievementManager.Instance.Add(item);
                }
            }

            //ステージクリアポップアップを表示する
            //全てクリアしていたら
            if (SingletonBehaviour<WaveManager>.Instance.GetNowWave() == SingletonBehaviour<WaveManager>.Instance.GetMaxWave())
            {
                // The last-wave check comes before the every-tenth check. A last wave that is also
                // a tenth stage therefore shows StageAllClearPopup, not StageClearPopup.
                PopupManager.CreatePopup("StageAllClearPopup", false);

                SingletonBehaviour<GameUIContaintsView>.Instance.HideMenuButton(false);

                SingletonBehaviour<EffectManager>.Instance.ShowStageClearEffect();

                SingletonBehaviour<EffectManager>.Instance.ShowEffect(EffectManager.EffectType.BlockClear, CommonUtil.SetVector3(0, 0, 0), 3);

                // Neither popup branch advances the wave here. They only count up the interstitial
                // interval, and the wave changes later in NextLevelMapChange through SetNextLevel.
                AdManager.Instance.InterstitialIntervalCountUp();
            }
            //10ごとのクリア報酬を配布するステージなら報酬配布ポップアップ
            else if ((SingletonBehaviour<WaveManager>.Instance.GetNowWave() + 1) % 10 == 0)
            {
                PopupManager.CreatePopup("StageClearPopup", false);

                SingletonBehaviour<GameUIContaintsView>.Instance.HideMenuButton(false);

                SingletonBehaviour<EffectManager>.Instance.ShowStageClearEffect();

                SingletonBehaviour<EffectManager>.Instance.ShowEffect(EffectManager.EffectType.BlockClear, CommonUtil.SetVector3(0, 0, 0), 3);

                AdManager.Instance.InterstitialIntervalCountUp();
            }
            //通常クリアステージなら次ステージへ
            else
            {
                // On a normal clear, the background camera and the reflector both move over
                // stageEffectDuration (1.0 second) while the stage clear effect plays.
                SingletonBehaviour<BackgroundCameraController>.Instance.MoveNextPosition(stageEffectDuration);

                //次のステージへのリフレクター移動開始
                SingletonBehaviour<UpperReflectorController>.Instance.NextStageMove(stageEffectDuration);

                //ステージクリアエフェクトを表示
                SingletonBehaviour<EffectManager>.Instance.ShowStageClearEffect();

                //10面以降　
                if ((SingletonBehaviour<WaveManager>.Instance.GetNowWave() + 1) >= 10 || UserData.isHellMode == true)
                {
                    //アドをコールしてからの時間をカウント   広告ロード前にこの処理を絶対に持ってくる
                    AdManager.Instance.InterstitialIntervalCountUp();

                    if (AdManager.Instance.IsShowInterstitialInterval() == true &&
                        AdManager.Instance.IsPreparedInterstitial(AdManager.AdInterstitialPattern.Interstitial) == true)
                    {
                        // An interstitial is shown only when the interval allows it and an ad is
                        // prepared. The interval is reset at once, and one second later time scale
                        // is set to 0 for the ad and set back to 1 whether the ad closes or fails.
                        AdManager.Instance.InterstitialIntervalInit();

                        this.CallWaitForSeconds(1f, () =>
                        {
                            SingletonBehaviour<TimeManager>.Instance.SetTimeScale(0);

                            AdManager.Instance.ShowInterstitialAd(AdManager.AdInterstitialPattern.Interstitial, () =>
                            {
                                SingletonBehaviour<TimeManager>.Instance.SetTimeScale(1);
                            }, () =>
                            {
                                //表示できなかった場合も行う
                                SingletonBehaviour<TimeManager>.Instance.SetTimeScale(1);
                            });
                        });
                    }
                }

                // SetNextLevel runs right away and does not wait for the delayed ad, so the wave
                // advances before the ad appears.
                SetNextLevel();

                //UIコンテンツのアニメーションを開始する
                SingletonBehaviour<GameUIContaintsView>.Instance.PlayNextStageAnimations(() =>
                {
                    // Shooting resumes and the clear effect is removed only after the next-stage
                    // UI animation ends.
                    SingletonBehaviour<GameManager>.Instance.SetCanShot(true);
                    //演出を止める
                    SingletonBehaviour<EffectManager>.Instance.DestroyEffect(EffectManager.EffectType.StageClear);
                }, false);
            }
        }
    }

    /// <summary>
    /// 10ステージ毎のクリア報酬にて、マップの解放演出をする
    /// </summary>
    public void NextLevelMapChange(bool isAllClear)
    {
        //表示中のマップを消し、次のステージのマップを表示し、敵を表示
        RefreshStageThemeAndFade(() =>
        {
            // After a full clear, the record becomes GetMaxWave() + 1, for example 100 when
            // GetMaxWave() returns 99. SetNextLevel only raises the record while it is below
            // GetMaxWave(), so this value is never overwritten there.
            if (isAllClear == true)
            {
                if (UserData.ReachedMaxLevel < SingletonBehaviour<WaveManager>.Instance.GetMaxWave() + 1)
                {
                    UserData.ReachedMaxLevel = SingletonBehaviour<WaveManager>.Instance.GetMaxWave() + 1;

                    //ステージ初回クリア（全ステージ後の場合のみ）
                    AnalyticsFirstStageClearEvent();

                    if (UserData.isHellMode == false)
                    {
                        // Leaderboard scores are submitted only in normal mode, never in hell
                        // mode.
                        LeaderboardManager.Instance.SubmitScore(UserData.ReachedMaxLevel, 0);
                    }
                }
            }

            //演出を止める
            SingletonBehaviour<EffectManager>.Instance.DestroyEffect(EffectManager.EffectType.BlockClear);
            // The popup's clear effects are removed before SetNextLevel advances the wave and
            // ShowEnemy shows the new wave's enemies.
            SingletonBehaviour<EffectManager>.Instance.DestroyEffect(EffectManager.EffectType.StageClear);

            SetNextLevel();

            //敵を登場させる
            SingletonBehaviour<WaveManager>.Instance.GetNowWaveControllerObject().ShowEnemy();

            //UIコンテンツのアニメーションを開始する
            SingletonBehaviour<GameUIContaintsView>.Instance.PlayNextStageAnimations(() =>
            {
                SingletonBehaviour<GameManager>.Instance.SetCanShot(true);
            }, true);

            // Requested at the end of the stage swap, after the old stage's effects are destroyed
            // and the new wave is shown.
            Resources.UnloadUnusedAssets();
        }, true, true);
    }

    /// <summary>
    /// テーマを更新する
    /// </summary>
    /// <param name="isChoiceStageTheme">テーマを選択し直すかどうか</param>
    /// <param name="isNextLevelChange">次のステージへの切り替えかどうか</param>
    public void RefreshStageTheme(bool isChoiceStageTheme = true, bool isNextLevelChange = false)
    {
        // The camera is reset first. A theme is chosen only when isChoiceStageTheme is true, then
        // BackgroundManager.Init rebuilds the background and the player material colour is set
        // with null.
        SingletonBehaviour<BackgroundCameraController>.Instance.MoveInitPosition();

        //ステージテーマ選択
        if (isChoiceStageTheme == true)
        {
            SingletonBehaviour<GameManager>.Instance.ChoiceStageTheme(isNextLevelChange);
        }

        //背景オブジェクトの配置
        SingletonBehaviour<BackgroundManager>.Instance.Init();
        SingletonBehaviour<PlayerController>.Instance.SetPlayerMaterialColor(null);
    }

    /// <summary>
    /// テーマを更新して フェードを付ける
    /// </summary>
    public void RefreshStageThemeAndFade(UnityEngine.Events.UnityAction fadeOutAfterCallback = null, bool isChoiceStageTheme = true, bool isNextLevelChange = false)
    {
        //エフェクトを開始
        SingletonBehaviour<StageFadeManager>.Instance.PlayFade(() =>
        {
            // Inside PlayFade's callback, the order is: refresh the theme, run the caller's
            // callback, then start PlayReverseFade. The caller's work therefore happens before the
            // fade is reversed.
            RefreshStageTheme(isChoiceStageTheme, isNextLevelChange);

            //フェードアウト演出後にもう一度処理を実行する必要がある場合
            if (fadeOutAfterCallback != null)
            {
                fadeOutAfterCallback();
            }

            SingletonBehaviour<StageFadeManager>.Instance.PlayReverseFade(null);
        });
    }

    /// <summary>
    /// 次のステージに進める
    /// </summary>
    void SetNextLevel()
    {
        //ウェーブを更新
        SingletonBehaviour<WaveManager>.Instance.ProgressNextWave(1);

        //ステージの最高記録更新
        if (UserData.ReachedMaxLevel < SingletonBehaviour<WaveManager>.Instance.GetMaxWave() &&
            UserData.ReachedMaxLevel < SingletonBehaviour<WaveManager>.Instance.GetNowWave())
        {
            // The record rises only while it is below both GetMaxWave() and the new wave. For
            // example, record 5, new wave 6 and max 99 give record 6, followed by the first-clear
            // event and, in normal mode, a leaderboard score.
            UserData.ReachedMaxLevel = SingletonBehaviour<WaveManager>.Instance.GetNowWave();

            //ステージ初回クリア
            AnalyticsFirstStageClearEvent();

            if (UserData.isHellMode == false)
            {
                LeaderboardManager.Instance.SubmitScore(UserData.ReachedMaxLevel, 0);
            }
        }
        Debug.Log("next Wave:" + UserData.ReachedMaxLevel);

        // Retry counts apply per stage and are cleared after the first-clear event has sent them.
        SingletonBehaviour<ArmorManager>.Instance.RetryCountReset();
    }

    /// <summary>
    /// ゲームオーバーかどうか
    /// </summary>
    /// <param name="value"></param>
    public void SetGameOver(bool value)
    {
        isGameOver = value;
    }

    /// <summary>
    /// ゲームオーバーかどうか
    /// </summary>
    public bool IsGameOver()
    {
        return isGameOver;
    }

    /// <summary>
    /// 残っている弾を削除する
    /// </summary>
    public void ClearBullet()
    {
        // Every child of bulletParentObject is destroyed. Unity's Destroy takes effect at the end
        // of the frame, after this loop completes.
        foreach (Transform child in bulletParentObject.transform)
        {
            GameObject.Destroy(child.gameObject);
        }
    }

    /// <summary>
    /// 弾をうてるかどうか
    /// </summary>
    /// <param name="value"></param>
    public void SetCanShot(bool value)
    {
        // isClear is written only here, as the inverse of canShot. ISClear() is therefore true
        // whenever shooting was last disabled through this method, and false after any
        // SetCanShot(true).
        canShot = value;
        isClear = !value;
    }

    /// <summary>
    /// バックグラウンドライトを返す
    /// </summary>
    /// <returns></returns>
    public Light GetMainBackgroundDirectionalLight()
    {
        return backgroundDirectionalLight;
    }

    /// <summary>
    /// バックグラウンドのテーマを選択する
    /// </summary>
    public void ChoiceStageTheme(bool isNextLevelChange = false)
    {
        CommonData.StageTheme themeValue;
        //バックグラウンドのテーマを指定
        if (SingletonBehaviour<DebugManager>.Instance.setStageTheme == true)
        {
            // The debug override takes the theme straight from DebugManager and skips both the
            // random choice and the log line.
            themeValue = SingletonBehaviour<DebugManager>.Instance.selectStageTheme;
        }
        else
        {
            // Offset 1 is used when moving to the next level, so the stage about to start is
            // counted. With ReachedMaxLevelNormal 8 the theme stays Noon (8 + 1 < 10); with 9 it
            // becomes random.
            int offset = 0;
            if (isNextLevelChange == true)
            {
                offset = 1;
            }

            //10面まで
            if (UserData.isHellMode == false && (UserData.ReachedMaxLevelNormal + offset) < 10)
            {
                themeValue = CommonData.StageTheme.Noon;
            }
            else
            {
                // Random themes are redrawn until one differs from the current theme and fits the
                // mode. Hell mode needs a theme in stageThemeHellModeList; normal mode needs one
                // outside it.
                while (true)
                {
                    themeValue = EnumUtils.Random<CommonData.StageTheme>();

                    if (themeValue != UserData.nowStageThema)
                    {
                        if (UserData.isHellMode == true)
                        {
                            if (CommonData.stageThemeHellModeList.Contains(themeValue) == true)
                            {
                                break;
                            }
                        }
                        else
                        {
                            if (CommonData.stageThemeHellModeList.Contains(themeValue) == false)
                            {
                                break;
                            }
                        }
                    }
                }
            }


            Debug.Log("ChoiceStageTheme : " + themeValue);
        }
        // The chosen theme is stored in UserData.nowStageThema, which the next random choice
        // compares against to avoid repeating the same theme.
        UserData.nowStageThema = themeValue;
    }

    /// <summary>
    /// NowStageをやり直す
    /// </summary>
    public void Restert()
    {
        //背景入れ替え
        //表示中のマップを消し、次のステージのマップを表示し、敵を表示
        RefreshStageThemeAndFade(() =>
        {
            // 次ステージ曲を再生
            SingletonBehaviour<SoundPlayManager>.Instance.PlayBgmGame();

            //弾が残っていたら削除
            SingletonBehaviour<GameManager>.Instance.ClearBullet();

            //リスタート処理
            SingletonBehaviour<WaveManager>.Instance.RestartNowWave();

            //プレイヤーの座標位置を調整
            SingletonBehaviour<PlayerController>.Instance.RestartInit();

            //敵を表示処理
            SingletonBehaviour<WaveManager>.Instance.GetNowWaveControllerObject().ShowEnemy();

            //リトライごとの処理
            SingletonBehaviour<ArmorManager>.Instance.AddRetryCount();

            //コンティニュー回数をリセット（1プレイにつき1回）
            SetNowContinueCount(0);

            //リトライの解析イベントを送る
            AnalyticsStageRetryEvent();

            //リトライ回数多いアーマーを設定
            SingletonBehaviour<ArmorManager>.Instance.ShowArmorGetButtonIfNeeded();

            //メニューボタンを表示
            SingletonBehaviour<GameUIContaintsView>.Instance.ShowMenuButton();
        }, false, false);
    }

    /// <summary>
    /// ゲームを再開する
    /// </summary>
    public void Continue()
    {
        //環境音器を再生
        SingletonBehaviour<WaveManager>.Instance.GetNowWaveControllerObject().PlayEnvironmentSe();
        //弾をうてるように
        SetCanShot(true);
        //ゲームオーバーフラグを折る
        SetGameOver(false);
        //コンテニューの回数を追加
        nowContinueCount++;
    }

    /// <summary>
    /// コンティニューできるかどうかを判定する
    /// </summary>
    /// <returns></returns>
    public bool CanContinue()
    {
        //動画が表示できるかどうかをチェック
        if (AdManager.Instance.IsPreparedMovieReward(AdManager.AdMoviePattern.Movie))
        {
            //全てではないが、一部のステージから コンテニュー可能
            if (UserData.isHellMode == true || (SingletonBehaviour<WaveManager>.Instance.GetNowWave() + 1) >= 10)
            {
                //残りの敵が1体でHPが3以下、かつコンティニューを未使用であることが条件
                if (SingletonBehaviour<WaveManager>.Instance.GetNowWaveControllerObject().GetNowEnemyCount() == 1 &&
                    SingletonBehaviour<WaveManager>.Instance.GetNowWaveControllerObject().GetAliveEnemyGreatestHP() <= 3
                    && nowContinueCount < 1)
                {
                    // A continue needs all of the following: a prepared reward movie, hell mode or
                    // wave index 9 and above, exactly one enemy left with greatest HP of 3 or
                    // less, and no continue used yet in this play.
                    return true;
                }
            }
        }

        return false;
    }

    /// <summary>
    /// ゲームオーバー処理
    /// </summary>
    public void GameOver()
    {
        //ゲームを止める
        SetGameOver(true);

        //コンテニュー出来る条件が揃ってたら
        if (CanContinue())
        {
            //コンティニューポップアップ生成
            PopupManager.CreatePopup("ContinuePopup", true);
        }
        else
        {
            //10面以降またはヘルモードの場合
            if ((SingletonBehaviour<WaveManager>.Instance.GetNowWave() + 1) >= 10 || UserData.isHellMode == true)
            {
                // When no continue is offered, stage 10 and above or hell mode counts up the
                // interstitial interval. 0.25 seconds later the code checks whether to pause with
                // time scale 0 and show an ad, setting time scale back to 1 when the ad closes or
                // fails.
                AdManager.Instance.InterstitialIntervalCountUp();

                this.CallWaitForSeconds(0.25f, () =>
                {
                    if (AdManager.Instance.IsShowInterstitialInterval() == true &&
                         AdManager.Instance.IsPreparedInterstitial(AdManager.AdInterstitialPattern.Interstitial) == true)
                    {
                        AdManager.Instance.InterstitialIntervalInit();

                        //エラーで落ちる条件は、広告をロードしていないのに ここで表示処理をしてしまっていること
                        SingletonBehaviour<TimeManager>.Instance.SetTimeScale(0);

                        AdManager.Instance.ShowInterstitialAd(AdManager.AdInterstitialPattern.Interstitial, () =>
                        {
                            SingletonBehaviour<TimeManager>.Instance.SetTimeScale(1);
                        }, () =>
                        {
                            SingletonBehaviour<TimeManager>.Instance.SetTimeScale(1);
                        });
                    }
                });
            }


            // The restart button is turned on only when no continue popup is created. The continue
            // path does not touch it.
            SingletonBehaviour<GameUIContaintsView>.Instance.SetActiveRestartButton(true);
        }

        // Both branches then stop BGM and sound effects, play the game-over sound and hide the
        // armor-get button.
        SingletonBehaviour<SoundPlayManager>.Instance.StopBGM();
        SoundManager.Instance.StopSE();
        //ゲームオーバー効果音
        SingletonBehaviour<SoundPlayManager>.Instance.PlaySeGameOver();
        SingletonBehaviour<ArmorManager>.Instance.SetActiveArmorGetButton(false);
    }

    /// <summary>
    /// ゲームをクリアしているかどうか
    /// </summary>
    /// <returns></returns>
    public bool ISClear()
    {
        return isClear;
    }

    /// <summary>
    /// コンティニューを使用した回数を指定（０）でリセットに使う
    /// </summary>
    /// <param name="value"></param>
    public void SetNowContinueCount(int value)
    {
        nowContinueCount = value;
    }

    /// <summary>
    /// ステージクリア画面のアナリティクスを送信する
    /// </summary>
    void AnalyticsStageClearScreen()
    {
        // The screen name joins the mode prefix with the one-based stage number in four digits.
        // For example, wave index 9 in normal mode gives ClearNormal_0010.
        string levelName = UserData.isHellMode == true ? "ClearHell_" : "ClearNormal_";
        //Analytics
        SimpleGoogleAnalytics.Instance.TrackScreenview(levelName + (SingletonBehaviour<WaveManager>.Instance.GetNowWave() + 1).ToString("D4"));
    }

    /// <summary>
    /// ステージを初めてクリアした時のアナリティクスイベントを送信する
    /// </summary>
    void AnalyticsFirstStageClearEvent()
    {
        var gameModeName = UserData.isHellMode ? "Hell" : "Normal";
        // Called after ReachedMaxLevel is updated, so the label is the new record in four digits.
        // The value sent is the current armor retry count.
        SimpleGoogleAnalytics.Instance.TrackEvent("Clear", UserData.ReachedMaxLevel.ToString("D4"), gameModeName, SingletonBehaviour<ArmorManager>.Instance.GetRetryCount());
    }

    /// <summary>
    /// ステージのリトライイベントを送信する
    /// </summary>
    void AnalyticsStageRetryEvent()
    {
        var gameModeName = UserData.isHellMode ? "Hell" : "Normal";
        // The label uses the wave index without the +1 added on the clear screen, so wave index 9
        // is sent as 0009. The value is always 0.
        SimpleGoogleAnalytics.Instance.TrackEvent("Retry", SingletonBehaviour<WaveManager>.Instance.GetNowWave().ToString("D4"), gameModeName, 0);
    }
}
