/*
 * Checks SaveDataManager over PlayerPrefs using a table of the eleven settings, each with its key,
 * a sample value and its save and load calls. A theory runs once per key. Every test gets a new
 * save folder through Play, and unloading the scene between a save and a load shows that values
 * outlast it. Besides round trips, it checks that stored strings differ from the plain values, how
 * the stored version number is compared and updated, that Load fills UserData only after InitSave,
 * and which keys each delete removes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Host;
using UnityEngine;
using Xunit;
using K = SaveDataManager.SaveKeyConst;

namespace Game.Tests
{
    /// <summary>
    /// The save data (SaveDataManager over encrypted PlayerPrefs).
    /// </summary>
    public class SaveDataTests
    {
        /// <summary>Each setting: its key, a value to save, the save and the load.</summary>
        static readonly Dictionary<string, (object value, Action<object> save, Func<object> load)> settings = new()
        {
            [K.SAVE_KEY_LANGUAGE] = ("Korean", v => SaveDataManager.SaveLanguage((string)v), () => SaveDataManager.LoadLanguage()),
            [K.SAVE_KEY_BGM_IS_MUTE] = (true, v => SaveDataManager.SaveBgmIsMute((bool)v), () => SaveDataManager.LoadBgmIsMute()),
            [K.SAVE_KEY_SE_IS_MUTE] = (true, v => SaveDataManager.SaveSeIsMute((bool)v), () => SaveDataManager.LoadSeIsMute()),
            [K.SAVE_KEY_REACHED_MAX_LEVEL_NORMAL] = (42, v => SaveDataManager.SaveReachedMaxLevelNormal((int)v), () => SaveDataManager.LoadReachedMaxLevelNormal()),
            [K.SAVE_KEY_REACHED_MAX_LEVEL_HELL] = (7, v => SaveDataManager.SaveReachedMaxLevelHell((int)v), () => SaveDataManager.LoadReachedMaxLevelHell()),
            [K.SAVE_KEY_IS_HELL_MODE] = (true, v => SaveDataManager.SaveIsHellMode((bool)v), () => SaveDataManager.LoadIsHellMode()),
            [K.SAVE_KEY_IS_VIEW_RELEASE_HELL_MODE_POPUP] = (true, v => SaveDataManager.SaveIsViewReleaseHellModePopup((bool)v), () => SaveDataManager.LoadIsViewReleaseHellModePopup()),
            [K.SAVE_KEY_IS_AD_DELETE_PURCHASED] = (true, v => SaveDataManager.SaveIsAdDeletePurchased((bool)v), () => SaveDataManager.LoadIsAdDeletePurchased()),
            [K.SAVE_KEY_ACHIEVE_DATA] = ("normal_stage10,normal_stage20", v => SaveDataManager.SaveAchieveData((string)v), () => SaveDataManager.LoadAchieveData()),
            [K.SAVE_KEY_IS_ARMOR_GET_PRESSED] = (true, v => SaveDataManager.SaveIsArmorGetPressed((bool)v), () => SaveDataManager.LoadIsArmorGetPressed()),
            [K.SAVE_KEY_IS_FIRST_TUTORIAL] = (true, v => SaveDataManager.SaveFirstTutorial((bool)v), () => SaveDataManager.LoadFirstTutorial()),
        };

        /// <summary>
        /// Wraps each table key in an object array, which is the form MemberData needs to feed one
        /// theory case per setting.
        /// </summary>
        public static IEnumerable<object[]> Keys => settings.Keys.Select(k => new object[] { k });

        /// <summary>
        /// Reads every public field of the key constants, version key included; GetValue(null)
        /// works because constant fields are static.
        /// </summary>
        static string[] AllKeys => typeof(K).GetFields().Select(f => (string)f.GetValue(null)).ToArray();

        [Fact]
        public void StartCreatesAnEncryptedSaveAndAnOtherVersionKeepsTheRecord()
        {
            // A first start writes a save at the scene's version, but the raw stored version
            // string differs from the plain version, so it is not kept as plain text.
            using (var play = new Play().Start())
            {
                Assert.True(SaveDataManager.HasSaveData());
                Assert.False(SaveDataManager.DifferentVersionNo(Scene.VersionNo));
                Assert.NotEqual(Scene.VersionNo, PlayerPrefs.GetString(K.SAVE_KEY_VERSION_NO));
            }

            // A save from version 0.9.0 with record 12 is moved to the current version on start
            // and keeps its record, so stage 13 is shown.
            using (var play = new Play())
            {
                SaveDataManager.InitSave("0.9.0");
                SaveDataManager.SaveReachedMaxLevelNormal(12);
                SaveDataManager.SaveFirstTutorial(true);
                play.Start();
                Assert.False(SaveDataManager.DifferentVersionNo(Scene.VersionNo));
                Assert.Contains("stage 13 ", play.Show());
            }
        }

        [Theory]
        [MemberData(nameof(Keys))]
        public void EverySettingRoundTripsEncryptedAndReadsEmptyWhenMissing(string key)
        {
            using var play = new Play();
            var (value, save, load) = settings[key];
            // The value a missing key loads as, by type: "" for strings, 0 for ints, false for
            // bools.
            object empty = value is string ? "" : value is int ? 0 : false;
            Assert.Equal(empty, load());

            save(value);
            Assert.Equal(value, load());
            string raw = PlayerPrefs.GetString(key);
            Assert.NotEqual("", raw);
            // The raw string must differ from the plain form: "1" or "0" for bools, ToString
            // otherwise. For example, 42 must not be stored as "42".
            Assert.NotEqual(value is bool b ? (b ? "1" : "0") : value.ToString(), raw);

            // Unloading the scene and loading again shows that the value lives in PlayerPrefs, not
            // in the scene.
            EngineHost.UnloadScene();
            Assert.Equal(value, load());
        }

        [Fact]
        public void VersionChecksAndInitSave()
        {
            using var play = new Play();
            // With no save yet, HasSaveData is false and every version counts as different.
            Assert.False(SaveDataManager.HasSaveData());
            Assert.True(SaveDataManager.DifferentVersionNo("1.0.0"));

            // Writing a setting alone does not create a save; only InitSave does, and it keeps the
            // 5 written before it.
            SaveDataManager.SaveReachedMaxLevelNormal(5);
            Assert.False(SaveDataManager.HasSaveData());
            SaveDataManager.InitSave("1.0.0");
            Assert.True(SaveDataManager.HasSaveData());
            Assert.False(SaveDataManager.DifferentVersionNo("1.0.0"));
            Assert.True(SaveDataManager.DifferentVersionNo("1.0.1"));
            Assert.Equal(5, SaveDataManager.LoadReachedMaxLevelNormal());

            // Save stores the new version, so that version no longer counts as different.
            SaveDataManager.Save("1.0.1");
            Assert.False(SaveDataManager.DifferentVersionNo("1.0.1"));
        }

        [Fact]
        public void LoadFillsUserDataOnlyWhenThereIsASave()
        {
            using var play = new Play();
            // Before InitSave, Load leaves UserData alone even though 30 is stored; after it, all
            // four values are copied in.
            UserData.ReachedMaxLevelNormal = 3;
            SaveDataManager.SaveReachedMaxLevelNormal(30);
            SaveDataManager.Load();
            Assert.Equal(3, UserData.ReachedMaxLevelNormal);

            SaveDataManager.InitSave("1.0.0");
            SaveDataManager.SaveReachedMaxLevelHell(8);
            SaveDataManager.SaveIsHellMode(true);
            SaveDataManager.SaveIsAdDeletePurchased(true);
            SaveDataManager.Load();
            Assert.Equal((30, 8, true, true), (UserData.ReachedMaxLevelNormal, UserData.ReachedMaxLevelHell, UserData.isHellMode, UserData.isAdDeletePurchased));
            // UserData is static, so the flags are reset for later tests.
            UserData.isHellMode = false;
            UserData.isAdDeletePurchased = false;
        }

        [Fact]
        public void ClearSaveRemovesEveryKeyAndDeleteAchieveDataOnlyItsOwn()
        {
            using var play = new Play();
            SaveDataManager.InitSave("1.0.0");
            foreach (var (value, save, _) in settings.Values)
            {
                save(value);
            }

            // After every setting is written, DeleteAchieveData leaves exactly one key missing,
            // the achievement key; the version key written by InitSave remains.
            SaveDataManager.DeleteAchieveData();
            Assert.Equal(new[] { K.SAVE_KEY_ACHIEVE_DATA }, AllKeys.Where(k => !PlayerPrefs.HasKey(k)));

            // ClearSave removes every key, including the version, so afterwards there is no save.
            SaveDataManager.ClearSave();
            EngineHost.UnloadScene();
            Assert.DoesNotContain(AllKeys, PlayerPrefs.HasKey);
            Assert.False(SaveDataManager.HasSaveData());
        }
    }
}
