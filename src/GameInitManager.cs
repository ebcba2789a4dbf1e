/*
 * Startup bootstrap for the app. Awake sets the frame rate and a runtime environment variable.
 * Start then loads the save data, or recreates it when it is missing or from another version. It
 * then sets up sound, language, analytics, Game Center, ads and review prompts, and applies debug
 * unlocks. It hands control to the page flow last, after every service it depends on is ready.
 */
using Casual.Advertisements;
using Casual.GameCenter;
using Dortefen.Analytics;
using Dortefen.Localize;
using Dortefen.PageFlow;
using Dortefen.Sound;
using UnityEngine;

/// <summary>
/// 初期化管理クラス
/// </summary>
public class GameInitManager : MonoBehaviour
{
    /// <summary>
    /// バージョン番号
    /// </summary>
    public string verNo;

    private void Awake()
    {
        // iOS設定
        Application.targetFrameRate = 60;

        // 内部シリアライザ有効化
        System.Environment.SetEnvironmentVariable("MONO_REFLECTION_SERIALIZER", "yes");
    }

    private void Start()
    {
        Init();
    }

    /// <summary>
    /// 初期化処理
    /// </summary>
    private void Init()
    {
        //　セーブ初期化
        if (SaveDataManager.HasSaveData() && !SaveDataManager.DifferentVersionNo(verNo))
        {
            // バージョン番号存在でロード
            SaveDataManager.Load();
        }
        else
        {
            // セーブ初期化
            SaveDataManager.InitSave(verNo);
            // Loads right after recreating, so the values read below come from the fresh save in
            // both branches.
            SaveDataManager.Load();
        }

        // Runs after loading because the sound and language steps read saved values.
        InitSound();
        SetLocalizeLanguage();
        InitAnalytics();

        if (!SingletonBehaviour<DebugManager>.Instance.useGameCenter)
        {
            // Game Center requests follow the debug flag directly, off or on.
            GameCenterServiceManager.Instance.CanRequest = false;
        }
        else
        {
            GameCenterServiceManager.Instance.CanRequest = true;
        }

        AdManager.Instance.Init();
        SingletonBehaviour<ReviewManager>.Instance.Init();

        // デバッグ設定
        if (SingletonBehaviour<DebugManager>.Instance.isAllClear)
        {
            // The maximum value unlocks every normal and hell level for testing.
            UserData.ReachedMaxLevelNormal = int.MaxValue;
            UserData.ReachedMaxLevelHell = int.MaxValue;
        }

        // Called only after every manager above is initialised.
        PageFlowEntryPoint.Instance.FirstFlow();
    }

    private void InitSound()
    {
        // サウンド初期化
        SoundManager.Instance.Init();
        SingletonData<CommonData>.Instance.isBgmMute = SaveDataManager.LoadBgmIsMute();
        SingletonData<CommonData>.Instance.isSeMute = SaveDataManager.LoadSeIsMute();
        // The mute flags are assigned first so the volume setters see the saved state.
        SingletonBehaviour<SoundPlayManager>.Instance.SetBgmVolume();
        SingletonBehaviour<SoundPlayManager>.Instance.SetSeVolume();
    }

    /// <summary>
    /// EasyLocalization準備
    /// </summary>
    private void SetLocalizeLanguage()
    {
        string language;

        var localSaveLanguage = SaveDataManager.LoadLanguage();
        // An empty stored language means this is the first launch, so the language is taken from
        // the device.
        if (string.IsNullOrEmpty(localSaveLanguage))
        {
            // PlayerPrefsが空の場合、初期起動とみなし端末の国語設定を見て切り替える
            switch (Application.systemLanguage)
            {
                case SystemLanguage.Japanese:
                    language = "Japanese";
                    break;
                case SystemLanguage.ChineseTraditional:
                    language = "Chinese_Traditional";
                    break;
                case SystemLanguage.ChineseSimplified:
                    language = "Chinese_Simplified";
                    break;
                case SystemLanguage.German:
                    language = "German";
                    break;
                case SystemLanguage.Italian:
                    language = "Italian";
                    break;
                case SystemLanguage.Spanish:
                    language = "Spanish";
                    break;
                case SystemLanguage.Swedish:
                    language = "Swedish";
                    break;
                // トルコ語はEasyLocalizeに対応していないためスルー
                case SystemLanguage.French:
                    language = "French";
                    break;
                case SystemLanguage.Russian:
                    language = "Russian";
                    break;
                case SystemLanguage.Korean:
                    language = "Korean";
                    break;
                case SystemLanguage.Polish:
                    language = "Polish";
                    break;
                default:
                    // 該当国語以外は英語
                    language = "English";
                    break;
            }

            // Stores the detected language so later launches take the else branch and keep the
            // user's choice.
            SaveDataManager.SaveLanguage(language);
        }
        else
        {
            language = localSaveLanguage;
        }

        Localization.language = language;
    }

    private void InitAnalytics()
    {
        // Analytics stays off unless the debug flag allows it and the app is running on Android or
        // iOS, so it is also off in the editor. Otherwise CanRequest is left unchanged.
        if (!SingletonBehaviour<DebugManager>.Instance.useAnalytics ||
            (Application.platform != RuntimePlatform.Android &&
             Application.platform != RuntimePlatform.IPhonePlayer))
        {
            SimpleGoogleAnalytics.Instance.CanRequest = false;
        }
    }
}
