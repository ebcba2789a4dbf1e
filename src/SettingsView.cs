/*
 * Drives the settings popup. It has a language picker that cycles through the keys of the map of
 * localized language names, and BGM and SE mute toggles that save the choice, apply it to the
 * sound player and play a slider animation. The chosen language stays only in launguageKey until
 * OnClose saves and applies it, if it differs from the current one, and then opens the menu popup.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using Dortefen.Localize;
using Dortefen.PageFlow;

public class SettingsView : SingletonBehaviour<SettingsView>
{
    [SerializeField]
    private GameObject restoreButtonObject;
    // Language
    [SerializeField]
    private Text launguageText;
    [SerializeField]
    FontLocalize launguageFontLocalize;
    // BGM
    [SerializeField]
    Animator bgmAnimator;
    // SE
    [SerializeField]
    Animator seAnimator;

    List<string> launguageKeyList;
    string launguageKey;

    void Start()
    {
        Init();
    }

    private void Init()
    {
        // The restore button is shown only on iOS.
        if (CommonUtil.IsIOS())
        {
            restoreButtonObject.SetActive(true);
        }
        else
        {
            restoreButtonObject.SetActive(false);
        }
        // The list follows the order in which the map's keys are enumerated, which fixes the order
        // the picker cycles through.
        launguageKeyList = new List<string>(LocalizeConst.localizeSettingsViewMap.Keys);
        launguageKey = SaveDataManager.LoadLanguage();
        ChangeLanguage(launguageKey);

        // サウンド
        SetViewBGMVolume(true);
        SetViewSEVolume(true);
    }

    public void ChangeLanguage(string key)
    {
        launguageText.text = LocalizeConst.localizeSettingsViewMap[key];
        // The font index comes from the launguageKey field, and every call in this class passes
        // that same field as key.
        int langIndex = Localization.GetLanguageIndex(launguageKey);
        launguageFontLocalize.value = langIndex;
    }

    public void ChangeLanguage(int indexOffset)
    {
        int languageIndexNum = launguageKeyList.IndexOf(launguageKey);
        int tmpLanguageIndexNum = languageIndexNum + indexOffset;
        // Wraps at the ends: with three languages, index 2 plus 1 becomes 0 and index 0 minus 1
        // becomes 2. A key missing from the list gives index -1, so adding 1 lands on the first
        // entry.
        if (tmpLanguageIndexNum >= LocalizeConst.localizeSettingsViewMap.Count)
        {
            tmpLanguageIndexNum = 0;
        }
        else if (tmpLanguageIndexNum < 0)
        {
            tmpLanguageIndexNum = LocalizeConst.localizeSettingsViewMap.Count - 1;
        }
        launguageKey = launguageKeyList[tmpLanguageIndexNum];

        ChangeLanguage(launguageKey);
    }

    public void ChangeBGMVolume()
    {
        // Flips the mute flag and saves it, then lets the sound player read the new value before
        // the slider animation follows.
        SingletonData<CommonData>.Instance.isBgmMute = SingletonData<CommonData>.Instance.isBgmMute ? false : true;
        SaveDataManager.SaveBgmIsMute(SingletonData<CommonData>.Instance.isBgmMute);
        SingletonBehaviour<SoundPlayManager>.Instance.SetBgmVolume();
        SetViewBGMVolume();
    }

    private void SetViewBGMVolume(bool immediate = false)
    {
        float normalizedTime = 0f;
        if (immediate)
        {
            normalizedTime = float.MaxValue;
        }
        if (SingletonData<CommonData>.Instance.isBgmMute)
        {
            AnimatorUtil.Play(bgmAnimator, "Anm_VolumeSlider_OFF", normalizedTime);
        }
        else
        {
            AnimatorUtil.Play(bgmAnimator, "Anm_VolumeSlider_ON", normalizedTime);
        }
    }

    public void ChangeSEVolume()
    {
        SingletonData<CommonData>.Instance.isSeMute = SingletonData<CommonData>.Instance.isSeMute ? false : true;
        SaveDataManager.SaveSeIsMute(SingletonData<CommonData>.Instance.isSeMute);
        SingletonBehaviour<SoundPlayManager>.Instance.SetSeVolume();
        SetViewSEVolume();
    }

    private void SetViewSEVolume(bool immediate = false)
    {
        float normalizedTime = 0f;
        if (immediate)
        {
            normalizedTime = float.MaxValue;
        }
        if (SingletonData<CommonData>.Instance.isSeMute)
        {
            AnimatorUtil.Play(seAnimator, "Anm_VolumeSlider_OFF", normalizedTime);
        }
        else
        {
            AnimatorUtil.Play(seAnimator, "Anm_VolumeSlider_ON", normalizedTime);
        }
    }

    // 「X」ボタン
    public void OnClose()
    {
        // The language is saved only here, so leaving it unchanged, or cycling back to the current
        // one, writes nothing.
        if(launguageKey != Localization.language) {
            SaveDataManager.SaveLanguage(launguageKey);
            Localization.language = launguageKey;
        }

        PopupManager.CreatePopup("MenuPopup", true);
    }
}
