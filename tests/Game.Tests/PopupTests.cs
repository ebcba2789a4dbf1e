/*
 * Checks the popups and outside services through the built scene. StartAt writes a save into the
 * test's own folder before the scene loads, so a test begins on any recorded stage and past the
 * tutorial. Defeat and Lose change enemy and player HP directly and then run frames. Buttons are
 * tapped by object name. Results are read from the active hierarchy, from the children of the
 * popup parent, from the printed output (ad, URL and notification lines) and from SaveDataManager.
 * Shared singletons such as IsAdReady and CanSignIn are reset in finally blocks, because the tests
 * run one at a time in one shared world.
 */
using System;
using System.Linq;
using Casual.Advertisements;
using Casual.GameCenter;
using Dortefen.Localize;
using Dortefen.PageFlow;
using Dortefen.Sound;
using Host;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// The popups and services, from the scene that host/ builds.
    /// </summary>
    public class PopupTests
    {
        /// <summary>Starts with a save whose record (0-based) is given, past the tutorial.</summary>
        static Play StartAt(int record, bool hell = false, Scene.Options options = null, Action prepare = null)
        {
            // Constructing Play first points persistentDataPath and the console at this test's
            // folder and writer, so the saves below go into this test's own folder.
            var play = new Play();
            // InitSave at the scene's own version makes HasSaveData true, so Start loads the
            // values written next instead of treating them as no save.
            SaveDataManager.InitSave(Scene.VersionNo);
            // Marks the first tutorial as done, so Start runs straight to a playable stage.
            SaveDataManager.SaveFirstTutorial(true);
            // Records are 0-based: StartAt(29) makes stage 30 playable. In hell mode the normal
            // record is set to 50, the value at which the menu offers the hell switch.
            SaveDataManager.SaveReachedMaxLevelNormal(hell ? 50 : record);
            SaveDataManager.SaveReachedMaxLevelHell(hell ? record : 0);
            SaveDataManager.SaveIsHellMode(hell);
            // Runs after the base save and before the scene loads, so it can overwrite any of the
            // keys above.
            prepare?.Invoke();
            return play.Start(options);
        }

        /// <summary>Beats the stage's enemies, leaving the strongest `left` with at most `hp`.</summary>
        static void Defeat(Play play, int left = 0, int hp = 0)
        {
            // Takes the current wave's living target enemies in ascending HP order, so the last
            // `left` entries are the strongest.
            var enemies = WaveManager.Instance.GetNowWaveControllerObject().GetComponentsInChildren<EnemyController>()
                .Where(e => e.IsTarget() && !e.IsDead()).OrderBy(e => e.NowHP).ToList();
            // Every enemy except the strongest `left` loses all its HP.
            foreach (var e in enemies.Take(enemies.Count - left))
            {
                e.DecreaseHP(e.NowHP);
            }
            // Each remaining enemy loses NowHP minus hp, floored at 0, so one with 7 HP and hp 3
            // keeps 3, and one already at 2 keeps 2. A `left` larger than the count makes Take
            // return nothing and Skip return every enemy.
            foreach (var e in enemies.Skip(enemies.Count - left))
            {
                e.DecreaseHP(Math.Max(0, e.NowHP - hp));
            }
            // The 1.5 seconds let the clear or the next step of play show before the test asserts.
            play.Wait(1.5f);
        }

        /// <summary>The player is hit until the play ends.</summary>
        static void Lose(Play play, bool allowContinue = true)
        {
            // Marking the play's one continue as used makes the loss end in game over; the tests
            // then find RestartButton and no ContinuePopup.
            if (!allowContinue)
            {
                GameManager.Instance.SetNowContinueCount(1);
            }
            var player = PlayerController.Instance;
            // DecreaseHP is called until HP reaches zero, whatever the player's starting HP.
            while (player.NowHP > 0)
            {
                player.DecreaseHP();
            }
            play.Wait(1f);
        }

        /// <summary>
        /// Returns the text of the last active object with that name in AllObjects, or null when
        /// there is none, so a repeated name such as MessageText resolves to the later match.
        /// </summary>
        static string Text(string name) => EngineHost.AllObjects.LastOrDefault(o => o.name == name && o.activeInHierarchy)?.GetComponent<Text>().text;

        /// <summary>
        /// activeInHierarchy is false under an inactive parent, so a button inside a closed popup
        /// does not count as shown.
        /// </summary>
        static bool Shown(string name) => EngineHost.AllObjects.Any(o => o.name == name && o.activeInHierarchy);

        /// <summary>
        /// Lists only the direct children of the popup parent, joined by commas; an empty string
        /// means every popup is closed.
        /// </summary>
        static string Popups() => string.Join(",", GameObjectManager.GetUiPopupParentObj().transform.Cast<Transform>().Select(t => t.name));

        /// <summary>
        /// Waves are 0-based, so stage is wave plus one.
        /// </summary>
        static int Stage => WaveManager.Instance.GetNowWave() + 1;

        /// <summary>Presses a button without running the frame, so what it changed for the screenshot is still shown.</summary>
        static void Press(string name) => EngineHost.Tap(EngineHost.AllObjects.Last(o => o.name == name && o.activeInHierarchy));

        /// <summary>Closes the stage-clear popup with whichever next button it shows.</summary>
        static void Next(Play play)
        {
            // Taps whichever next button the stage-clear popup shows, since it shows the ad button
            // or the plain one but not both.
            play.Tap(Shown("NextStageAdButton") ? "NextStageAdButton" : "NextStageButton");
            play.Wait(1f);
        }

        /// <summary>
        /// The two-second wait lets the stage start run before MenuButton is tapped; Play.Tap fails
        /// the test if the button is not active.
        /// </summary>
        static Play Menu(Play play)
        {
            play.Wait(2f);
            play.Tap("MenuButton");
            return play;
        }

        [Fact]
        public void TenthStageRewardShowsTheStageAndTheVideoLeadsToTheNextStage()
        {
            // Stage 30 is a tenth stage. The theme is kept to check that stage 31 starts in a new
            // area.
            using var play = StartAt(29);
            var theme = UserData.nowStageThema;
            Defeat(play);
            string show = play.Show();
            Assert.Contains("text StageNoText: 30", show);
            Assert.Contains("text MessageText: Great work! A new area is open.", show);
            Assert.Contains("NextStageAdButton", show);
            Assert.DoesNotContain("NextStageButton,", show);

            // The reward video closes the popup, moves on to stage 31 with a different theme and
            // leaves no stage-clear effect objects behind.
            play.Tap("NextStageAdButton");
            play.Wait(3f);
            Assert.Contains("ad: Movie2 watched", play.Output);
            Assert.Equal("", Popups());
            Assert.Equal(31, Stage);
            Assert.NotEqual(theme, UserData.nowStageThema);
            Assert.DoesNotContain(EngineHost.AllObjects, o => o.name.StartsWith("StageClearEffect"));
        }

        [Fact]
        public void AllClearPopupRecordsTheLastWavePlusOne()
        {
            // Record 99 makes stage 100 the one played; clearing it shows the all-clear popup
            // instead of the stage-clear one.
            using var play = StartAt(99);
            Defeat(play, 0);
            Assert.Equal("StageAllClearPopup", Popups());
            Assert.Equal("100", Text("StageNoText"));
            Assert.Equal(new[] { "You cleared every stage!", "Thank you for playing!" }, new[] { Text("MessageText1"), Text("MessageText2") });

            // After closing, the normal record and the stage both stay at 100 rather than moving
            // past the last wave.
            play.Tap("AllClearCloseButton");
            play.Wait(3f);
            Assert.Equal("", Popups());
            Assert.Equal(100, SaveDataManager.LoadReachedMaxLevelNormal());
            Assert.Equal(100, Stage);
        }

        [Fact]
        public void ContinueShowsTheVideoAndThePlayerRisesOncePerPlay()
        {
            // Leaving one enemy with at most 3 HP keeps the stage uncleared, so the player can
            // lose.
            using var play = StartAt(9);
            Defeat(play, 1, 3);
            Lose(play);
            Assert.Equal("ContinuePopup", Popups());

            // After the video the player comes back with 1 HP, and the surviving enemy keeps its 3
            // HP.
            play.Tap("ContinueOkButton");
            play.Wait(2f);
            Assert.Contains("ad: Movie watched", play.Output);
            Assert.Equal("", Popups());
            Assert.Contains("enemies 1 (hp 3), player hp 1", play.Show());
            Assert.False(GameManager.Instance.IsGameOver());

            // A second loss in the same play shows no continue popup, only RestartButton.
            Lose(play);
            Assert.Equal("", Popups());
            Assert.True(Shown("RestartButton"));

            // A restart is a new play, which may continue once again.
            play.Tap("RestartButton");
            play.Wait(2f);
            Defeat(play, 1, 3);
            Lose(play);
            Assert.Equal("ContinuePopup", Popups());
        }

        [Fact]
        public void ArmourRaisesThePlayerToHp2AfterTwoRetries()
        {
            // Two losses with the continue already used, each followed by a restart, make
            // ArmorButton appear. CountDown stays hidden because the armour has never been pressed
            // in this save.
            using var play = StartAt(9);
            for (int i = 0; i < 2; i++)
            {
                Lose(play, false);
                play.Tap("RestartButton");
                play.Wait(2f);
            }
            Assert.True(Shown("ArmorButton"));
            Assert.False(Shown("CountDown"));

            // The armour video raises the player to 2 HP and saves that the armour was pressed.
            play.Tap("ArmorButton");
            play.Wait(1f);
            Assert.Contains("ad: UnityAdsMovie watched", play.Output);
            Assert.Contains("player hp 2", play.Show());
            Assert.True(SaveDataManager.LoadIsArmorGetPressed());
        }

        [Fact]
        public void MenuChangesTheStageWithinTheRecordAndRebuildsOnClose()
        {
            // Record 11 starts on stage 12. Opening the menu hides MenuButton and the footer ad,
            // and keeps the hell switch hidden below a normal record of 50.
            using var play = Menu(StartAt(11));
            Assert.Equal("MenuPopup", Popups());
            Assert.False(Shown("MenuButton"));
            Assert.Contains("ad: Footer hidden", play.Output);
            Assert.False(Shown("HellModeButton"));
            Assert.Equal("12", Text("NowLevelText"));

            // Each down arrow lowers the shown stage by one, from 12 to 10; closing the menu
            // rebuilds play on stage 10.
            play.Tap("LevelDownButton");
            play.Tap("LevelDownButton");
            Assert.Equal("10", Text("NowLevelText"));
            play.Tap("MenuCloseButton");
            play.Wait(1f);
            Assert.Equal("", Popups());
            Assert.Equal(10, Stage);

            // Stage 10 cleared before the stage-in animation ends: the menu button stays under the popup.
            Defeat(play);
            play.Wait(1f);
            Assert.Equal("StageClearPopup", Popups());
            Assert.False(Shown("MenuButton"));
            Next(play);
            play.Wait(3f);
            Assert.True(Shown("MenuButton"));
        }

        [Fact]
        public void SettingsMuteSwitchLanguageLinksLicenceAndRestore()
        {
            // isIos is set so the settings popup shows RestoreButton, which
            // TheRestoreButtonShowsOnlyOnAnIPhone shows is absent otherwise.
            using var play = Menu(StartAt(0, options: new Scene.Options { isIos = true }));
            play.Tap("SettingButton");
            Assert.Equal("English", Text("LanguageText"));
            // Muting both channels saves both flags and sets both volumes to zero at once.
            play.Tap("BgmButton");
            play.Tap("SeButton");
            Assert.True(SaveDataManager.LoadBgmIsMute() && SaveDataManager.LoadSeIsMute());
            Assert.Equal((0f, 0f), (SoundManager.Instance.BgmVolume, SoundManager.Instance.SeVolume));

            // The language arrow changes the shown name at once, but the saved language stays
            // English until the settings popup closes.
            play.Tap("LanguageRightButton");
            Assert.Equal("日本語", Text("LanguageText"));
            Assert.Equal("English", SaveDataManager.LoadLanguage());
            play.Tap("TermsButton");
            play.Tap("PrivacyButton");
            Assert.Contains("OpenURL https://publisher.example/en/terms/", play.Output);
            Assert.Contains("OpenURL https://publisher.example/en/privacy/", play.Output);
            // The licence popup takes the place of the settings popup, and closing it brings
            // settings back.
            play.Tap("LicenseButton");
            Assert.Equal("LicensePopup", Popups());
            play.Tap("LicenseCloseButton");
            Assert.Equal("SettingsPopup", Popups());

            // Closing settings saves the chosen language and applies it to Localization before
            // returning to the menu.
            play.Tap("LanguageRightButton");
            play.Tap("SettingsCloseButton");
            Assert.Equal("MenuPopup", Popups());
            Assert.Equal("Japanese", SaveDataManager.LoadLanguage());
            Assert.Equal("Japanese", Localization.language);

            play.Tap("SettingButton");
            // Restore shows the purchaser popup after a short wait; with nothing bought, it shows
            // its no-purchases message in the newly chosen Japanese.
            play.Tap("RestoreButton");
            play.Wait(0.5f);
            Assert.Equal("PurchaserPopup", Popups());
            Assert.Equal("復元できる購入はありません。", Text("MessageText"));
            play.Tap("PurchaserCloseButton");
            Assert.Equal("MenuPopup", Popups());
        }

        [Fact]
        public void LeaderboardShowsTheBoardWhenSignedInElseSignsIn()
        {
            // Sign-in is refused during startup so the game starts signed out. It is then allowed,
            // so the first tap signs in and only the second shows the board.
            GameCenterServiceManager.Instance.CanSignIn = false;
            try
            {
                using var play = Menu(StartAt(0));
                GameCenterServiceManager.Instance.CanSignIn = true;
                play.Tap("LeaderboardButton");
                Assert.EndsWith("leaderboard: signed in\n", play.Output);
                play.Tap("LeaderboardButton");
                Assert.Matches("leaderboard: board 0: (no score|best)", play.Output);
            }
            finally
            {
                // CanSignIn lives on a shared singleton and is put back even when an assertion
                // fails, so later tests start from the default.
                GameCenterServiceManager.Instance.CanSignIn = true;
            }
        }

        [Fact]
        public void MenuShareTakesAScreenshotThenOpensTheSharePages()
        {
            // The Press helper taps without running a frame: NativeAd is hidden at the tap and
            // shows again after 0.1 seconds. By then a screenshot has been written into the save
            // folder, and the share page has been opened with the game's text.
            using var play = Menu(StartAt(0));
            Press("MenuTwitterButton");
            Assert.False(Shown("NativeAd"));
            play.Wait(0.1f);
            Assert.True(Shown("NativeAd"));
            Assert.True(System.IO.File.Exists(System.IO.Path.Combine(play.SaveDir, "screenshot.png")));
            play.Tap("MenuFacebookButton");
            play.Wait(0.1f);
            Assert.Contains("OpenURL https://twitter.com/intent/tweet?text=Bounce%20your%20shots%20and%20break%20the%20polygons%21\n", play.Output);
            Assert.Contains("OpenURL https://www.facebook.com/sharer/sharer.php?quote=\n", play.Output);
        }

        [Theory]
        [InlineData(false, "https://play.google.com/store/apps/details?id=com.example.game")]
        [InlineData(true, "https://apps.apple.com/app/id")]
        public void StoreButtonOpensTheStorePage(bool ios, string url)
        {
            // The store page opened depends only on isIos.
            using var play = Menu(StartAt(0, options: new Scene.Options { isIos = ios }));
            play.Tap("StoreButton");
            Assert.Contains("OpenURL " + url, play.Output);
        }

        [Fact]
        public void ReviewPopupOpensTheReviewPageAndMovesOn()
        {
            // Clearing stage 20 and pressing next brings the review popup. Its button opens the
            // store's review page, closes the popup and starts stage 21.
            using var play = StartAt(19);
            Defeat(play);
            Next(play);
            Assert.Equal("ReviewPopup", Popups());
            play.Tap("ReviewButton");
            play.Wait(3f);
            Assert.Contains("OpenURL market://details?id=com.example.game", play.Output);
            Assert.Equal("", Popups());
            Assert.Equal(21, Stage);
        }

        [Fact]
        public void PauseSchedulesFourLocalizedRemindersAndResumeCancelsThem()
        {
            // With a Japanese device, pausing schedules four reminders at 1, 7, 14 and 28 days,
            // given in seconds, each with a Japanese title and one of two messages.
            using var play = StartAt(9, options: new Scene.Options { language = SystemLanguage.Japanese });
            EngineHost.SendApplicationPause(true);
            Assert.Equal(new[] { 86400, 604800, 1209600, 2419200 }, AndroidNotificationManager.Instance.ScheduledNotifications.Select(n => n.Time));
            Assert.All(AndroidNotificationManager.Instance.ScheduledNotifications, n =>
            {
                Assert.Equal("ポリゴンシューター", n.Title);
                Assert.Contains(n.Message, new[] { "新しいステージが待っています！", "戻ってきて記録を更新しよう！" });
            });
            // Resuming cancels all four and prints how many were cancelled.
            EngineHost.SendApplicationPause(false);
            Assert.Empty(AndroidNotificationManager.Instance.ScheduledNotifications);
            Assert.Contains("notification: cancelled 4", play.Output);

            // Notification permission is not asked on start or pause, only after the first stage
            // clear.
            Assert.DoesNotContain("permission", play.Output);
            Defeat(play);
            Assert.Contains("notification: permission requested", play.Output);
        }

        // ---- the rules the popups rest on ----

        [Theory]
        [InlineData(19, false, false, "ReviewPopup")]
        [InlineData(19, true, false, "")]
        [InlineData(49, false, false, "ReleaseHellModePopup")]
        [InlineData(49, false, true, "")]
        [InlineData(29, false, false, "")]
        public void AfterATenthStageTheReviewOrHellReleasePopupComesBeforeTheNextStage(int record, bool hell, bool releaseSeen, string next)
        {
            // Each row clears a tenth stage. Normal record 19 brings review, normal record 49
            // brings the hell release once, and hell mode or stage 30 brings neither. The stage
            // then ends at record + 2, for example 19 gives 21.
            using var play = StartAt(record, hell, prepare: () => SaveDataManager.SaveIsViewReleaseHellModePopup(releaseSeen));
            Defeat(play);
            Assert.Equal("StageClearPopup", Popups());
            Next(play);
            Assert.Equal(next, Popups());
            // The release flag is true afterwards if it was already saved or if the release popup
            // has just shown.
            Assert.Equal(releaseSeen || next == "ReleaseHellModePopup", SaveDataManager.LoadIsViewReleaseHellModePopup());
            if (next != "")
            {
                play.Tap(next == "ReviewPopup" ? "ReviewCloseButton" : "HellReleaseCloseButton");
            }
            play.Wait(3f);
            Assert.Equal("", Popups());
            Assert.Equal(record + 2, Stage);
        }

        [Theory]
        [InlineData(19, false, true, "NextStageButton")]
        [InlineData(29, false, true, "NextStageAdButton")]
        [InlineData(19, true, true, "NextStageAdButton")]
        [InlineData(29, false, false, "NextStageButton")]
        public void TheRewardVideoReplacesTheNextButtonFromStage30OrInHellModeWhenReady(int record, bool hell, bool ready, string button)
        {
            // Ad readiness is set before the scene starts and is always restored.
            AdManager.Instance.IsAdReady = ready;
            try
            {
                using var play = StartAt(record, hell);
                Defeat(play);
                // Filtering both names through Shown gives exactly the buttons on screen. The ad
                // button needs a ready ad and either stage 30 or above or hell mode.
                Assert.Equal(new[] { button }, new[] { "NextStageButton", "NextStageAdButton" }.Where(Shown));
            }
            finally
            {
                AdManager.Instance.IsAdReady = true;
            }
        }

        [Fact]
        public void DecliningTheContinueRestartsTheStage()
        {
            // Declining the continue restarts the stage: the survivor is back at 4 HP instead of
            // the 3 it was left with, and the armour retry count becomes 1.
            using var play = StartAt(9);
            Defeat(play, 1, 3);
            Lose(play);
            play.Tap("ContinueNoButton");
            play.Wait(2f);
            Assert.Equal("", Popups());
            Assert.Contains("enemies 1 (hp 4), player hp 1", play.Show());
            Assert.Equal(1, ArmorManager.Instance.GetRetryCount());
        }

        [Fact]
        public void AReturningPlayersArmourWorksOnlyWhileTheCountdownRuns()
        {
            // With the armour already pressed in an earlier session, CountDown shows after two
            // retries. Once six seconds pass, the armour tap leaves the player at 1 HP.
            using var play = StartAt(9, prepare: () => SaveDataManager.SaveIsArmorGetPressed(true));
            for (int i = 0; i < 2; i++)
            {
                Lose(play, false);
                play.Tap("RestartButton");
                play.Wait(2f);
            }
            Assert.True(Shown("CountDown"));
            play.Wait(6f);
            play.Tap("ArmorButton");
            Assert.Equal(1, PlayerController.Instance.NowHP);
        }

        [Theory]
        [InlineData(5, "LevelUpButton", "6")]
        [InlineData(5, "LevelDownButton", "5")]
        [InlineData(5, "LevelDown10Button", "1")]
        [InlineData(15, "LevelDown10Button", "6")]
        [InlineData(100, "LevelUp10Button", "100")]
        public void LevelArrowsStayBetweenStage1AndTheRecordCappedAtTheLastWave(int record, string arrow, string shown)
        {
            // The level arrows stay between 1 and the playable stage (record + 1), capped at 100.
            // Record 5 starts on 6, so up stays at 6 and down 10 stops at 1, while record 15 goes
            // from 16 to 6.
            using var play = Menu(StartAt(record));
            play.Tap(arrow);
            Assert.Equal(shown, Text("NowLevelText"));
        }

        [Theory]
        [InlineData(10, new string[0], false)]
        [InlineData(10, new[] { "LevelDownButton", "LevelUpButton" }, false)]
        [InlineData(10, new[] { "LevelDownButton" }, true)]
        [InlineData(50, new[] { "HellModeButton" }, true)]
        [InlineData(50, new[] { "HellModeButton", "SettingButton", "SettingsCloseButton" }, true)]
        public void ClosingTheMenuRebuildsTheStageOnlyWhenTheStageOrModeChanged(int record, string[] taps, bool rebuilt)
        {
            // The wave object is kept from before the menu opened. After a rebuild it has been
            // destroyed, and Unity's overloaded == reports a destroyed object as null.
            using var play = Menu(StartAt(record));
            var wave = WaveManager.Instance.GetNowWaveControllerObject();
            // Down then up returns to the same stage and causes no rebuild. A hell switch does,
            // even after a trip through settings.
            foreach (string tap in taps)
            {
                play.Tap(tap);
            }
            play.Tap("MenuCloseButton");
            play.Wait(3f);
            Assert.Equal(rebuilt, wave == null);
        }

        [Theory]
        [InlineData(49, false)]
        [InlineData(50, true)]
        public void TheHellModeSwitchShowsFromNormalRecord50AndSwitchesTheMode(int record, bool shown)
        {
            // The hell switch appears from a normal record of 50. Tapping it saves hell mode and
            // shows stage 1 in the hell text colour.
            using var play = Menu(StartAt(record));
            Assert.Equal(shown, Shown("HellModeButton"));
            if (shown)
            {
                play.Tap("HellModeButton");
                Assert.True(SaveDataManager.LoadIsHellMode());
                Assert.Equal("1", Text("NowLevelText"));
                Assert.Equal(GameConst.HellModeTextColor, EngineHost.AllObjects.Last(o => o.name == "NowLevelText").GetComponent<Text>().color);
                // UserData is static, so hell mode is switched back off for the tests that follow.
                UserData.isHellMode = false;
            }
        }

        [Theory]
        [InlineData(SystemLanguage.English, "LanguageRightButton", "日本語", "Japanese")]
        [InlineData(SystemLanguage.Japanese, "LanguageLeftButton", "English", "English")]
        [InlineData(SystemLanguage.German, "LanguageRightButton", "Italiano", "Italian")]
        [InlineData(SystemLanguage.Turkish, "LanguageLeftButton", "Polski", "Polish")]
        public void LanguageArrowsCycleTheTwelveLanguagesAndWrapAround(SystemLanguage device, string arrow, string shown, string saved)
        {
            // The device language picks the starting entry. The arrow shows the neighbouring name,
            // and the FontLocalize value moves to that language's index. The language is saved
            // only when settings close.
            using var play = Menu(StartAt(0, options: new Scene.Options { language = device }));
            play.Tap("SettingButton");
            play.Tap(arrow);
            Assert.Equal(shown, Text("LanguageText"));
            Assert.Equal(Localization.GetLanguageIndex(saved), EngineHost.AllObjects.Last(o => o.name == "LanguageText").GetComponent<FontLocalize>().value);
            play.Tap("SettingsCloseButton");
            Assert.Equal(saved, SaveDataManager.LoadLanguage());
        }

        [Fact]
        public void TheRestoreButtonShowsOnlyOnAnIPhone()
        {
            // Without isIos the settings popup has no restore button.
            using var play = Menu(StartAt(0));
            play.Tap("SettingButton");
            Assert.False(Shown("RestoreButton"));
        }

        [Theory]
        [InlineData(19, "ClearTwitterButton", "I%20cleared%20stage%2020%21", "MessageText", "Great work! A new area is open.")]
        [InlineData(99, "AllClearTwitterButton", "I%20cleared%20all%20100%20stages%21", "MessageText2", "Thank you for playing!")]
        public void ClearPopupsShareTheStageNumberAndRestoreTheirMessage(int record, string button, string text, string message, string after)
        {
            // During the tap frame the share button replaces the popup message and hides NativeAd.
            // After 0.1 seconds, both come back and the share page has been opened with the
            // cleared stage number, 20 or all 100.
            using var play = StartAt(record);
            Defeat(play);
            Press(button);
            Assert.NotEqual(after, Text(message));
            Assert.False(Shown("NativeAd"));
            play.Wait(0.1f);
            Assert.Contains("OpenURL https://twitter.com/intent/tweet?text=" + text + "\n", play.Output);
            Assert.Equal(after, Text(message));
            Assert.True(Shown("NativeAd"));
        }

        [Theory]
        [InlineData(10, 4, false)]
        [InlineData(10, 5, true)]
        [InlineData(0, 5, false)]
        public void TheInterstitialShowsEveryFifthCountedPlayFromStage10(int record, int clears, bool shown)
        {
            // Clears are counted only from stage 10. Starting on stage 11, four clears leave a
            // count of 4, and the fifth shows the interstitial and resets the count to 0; record 0
            // never counts.
            using var play = StartAt(record);
            for (int i = 0; i < clears; i++)
            {
                Defeat(play);
                // The extra wait lets the clear finish before the next Defeat reads the current
                // wave.
                play.Wait(2.5f);
            }
            Assert.Equal(shown, play.Output.Contains("ad: Interstitial watched"));
            // Expected count: 0 after an interstitial; otherwise the number of clears when record
            // is 9 or more, else 0. For example, (10, 4) gives 4 and (0, 5) gives 0.
            Assert.Equal(shown ? 0 : record >= 9 ? clears : 0, AdManager.Instance.InterstitialCount);
        }

        [Fact]
        public void DebugFastModeSchedulesTheRemindersIn10To40Seconds()
        {
            // Starts a fresh save without StartAt and sets the debug field, which shortens the
            // four reminders to 10, 20, 30 and 40 seconds.
            using var play = new Play().Start(new Scene.Options { debugFields = { "isNotificationFastMode" } });
            EngineHost.SendApplicationPause(true);
            Assert.Equal(new[] { 10, 20, 30, 40 }, AndroidNotificationManager.Instance.ScheduledNotifications.Select(n => n.Time));
            EngineHost.SendApplicationPause(false);
        }
    }
}
