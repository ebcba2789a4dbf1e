/*
 * Tests that drive the game scene through Play: they start it (the edit scene with a chosen wave
 * when a test needs a known layout), tap named objects, let simulated seconds pass, then check the
 * text dump from Show, the host's Output log, the sounds playing, the save data and the
 * transforms. The game keeps its state in statics and singletons (UserData, WaveManager,
 * GameManager, ArmorManager, AdManager), which every test reads and many change, so Dispose puts
 * back the values the tests alter. The helpers find the current wave's enemies, look objects up by
 * name, list the clips that are sounding and read a mesh's material colour.
 */
using System;
using System.Linq;
using System.Reflection;
using Casual.Advertisements;
using Dortefen.Sound;
using Host;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

namespace Game.Tests
{
    /// <summary>
    /// The game screen from the scene that host/ builds (the first wave is one enemy of HP 1 straight above
    /// the player, the third a column led by an enemy of HP 2 or more), then the rules it rests on.
    /// </summary>
    public class GameScreenTests : IDisposable
    {
        /// <summary>
        /// xUnit disposes the class after each test; without this, the hell mode, record, theme or
        /// ad state set by the theory rows would carry into the next test.
        /// </summary>
        public void Dispose()
        {
            UserData.isHellMode = false;
            UserData.ReachedMaxLevelNormal = 0;
            UserData.nowStageThema = CommonData.StageTheme.Noon;
            AdManager.Instance.IsAdReady = true;
        }

        /// <summary>
        /// Starts the edit scene on the given normal-wave index (0-based, so 2 is the third wave)
        /// and runs 0.1 s so the scene has set itself up before the test acts.
        /// </summary>
        static Play Edit(int wave = 0) => new Play().Start(new Scene.Options { editWave = wave }, 0.1f);

        static EnemyController[] Enemies() => WaveManager.Instance.GetNowWaveControllerObject().GetComponentsInChildren<EnemyController>();

        /// <summary>
        /// Tests rely on these names being unique in the scene, such as TapArea, ShotParent and
        /// UpperReflector.
        /// </summary>
        static Transform Find(string name) => GameObject.Find(name).transform;

        /// <summary>
        /// Only clips playing now are listed, so each test asserts right after the Wait in which
        /// the sound should start.
        /// </summary>
        static string[] Sounds() => SoundManager.Instance.GetComponents<AudioSource>().Where(s => s.isPlaying).Select(s => s.clip.name).ToArray();

        /// <summary>
        /// Reads the first MeshRenderer below the component, including inactive ones, and its
        /// shared material, so the check sees the colour the game set on that material.
        /// </summary>
        static Color ColorOf(Component c) => c.GetComponentInChildren<MeshRenderer>(true).sharedMaterial.color;

        /// <summary>Hides the wave's enemies, so nothing stands in a shot's way.</summary>
        static void HideWave()
        {
            foreach (EnemyController enemy in Enemies())
            {
                enemy.gameObject.SetActive(false);
            }
        }

        /// <summary>A shot that hits nothing flies to the upper reflector and back onto the player.</summary>
        static void MissAndGetHit(Play play)
        {
            // Hiding the wave first means even stage 1's single enemy cannot stop the shot, and
            // 1.2 s lets it fly up and come back onto the player.
            HideWave();
            play.Tap("TapArea");
            play.Wait(1.2f);
        }

        [Fact]
        public void StartCreatesTheSaveOpensTheFirstStageAndResumesAtTheRecord()
        {
            // A first start with no save makes the save file, defaults to English and opens stage
            // 1 at record 1.
            using var play = new Play().Start();
            Assert.True(SaveDataManager.HasSaveData());
            Assert.Equal("English", SaveDataManager.LoadLanguage());
            string show = play.Show();
            Assert.Contains("text StageNo: 1", show);
            Assert.Contains("stage 1 theme Noon: enemies 1 (hp 1), player hp 1, record 1", show);
            Assert.Equal(401, Find("CubeParent").childCount);
            Assert.Contains("ad: Footer shown", play.Output);

            // The tap's shot kills the single HP-1 enemy above the player; the later Start resumes
            // at the saved record, stage 2.
            play.Tap("TapArea");
            play.Wait(1f);
            play.Start(seconds: 3f);
            Assert.Contains("stage 2 theme Noon", play.Show());
        }

        [Fact]
        public void FirstStartSlidesTheReflectorInAndSavesTheTutorialOnce()
        {
            // Three seconds into the first start the upper reflector is still sliding in (above
            // its resting 5.2), and a tap fires no shot until the slide ends.
            using var play = new Play().Start(seconds: 3f);
            Assert.InRange(Find("UpperReflector").position.y, 5.3f, 7f);
            play.Tap("TapArea");
            Assert.Equal(0, Find("ShotParent").childCount);
            Assert.False(SaveDataManager.LoadFirstTutorial());

            play.Wait(6f);
            Assert.Equal(5.2f, Find("UpperReflector").position.y, 3);
            Assert.Contains("bgm_game", Sounds());
            Assert.True(SaveDataManager.LoadFirstTutorial());

            // The tutorial flag is now saved, so the second start has the reflector at rest and
            // accepts a tap after 2.5 s.
            play.Start(seconds: 2.5f);
            Assert.Equal(5.2f, Find("UpperReflector").position.y, 3);
            play.Tap("TapArea");
            Assert.Equal(1, Find("ShotParent").childCount);
        }

        [Fact]
        public void ShotFliesUpAndLowersTheFirstEnemyInItsPath()
        {
            using var play = Edit(2);
            WaveController wave = WaveManager.Instance.GetNowWaveControllerObject();
            // The first enemy in the shot's path is the lowest one near x = 0, as the shot flies
            // straight up from the player.
            EnemyController target = Enemies().Where(e => Math.Abs(e.transform.localPosition.x) < 1f).OrderBy(e => e.transform.localPosition.y).First();
            int hp = target.NowHP;
            Assert.True(hp >= 2);

            play.Tap("TapArea");
            Transform shot = Find("ShotParent").GetChild(0);
            float y = shot.localPosition.y;
            play.Wait(0.1f);
            Assert.True(shot.localPosition.y > y);
            play.Wait(0.5f);
            var colours = CommonData.stageThemePlayerColorMap[UserData.nowStageThema];
            Assert.Equal(hp - 1, target.NowHP);
            Assert.StartsWith(string.Format("Enemy_{0}_View", hp + 1), target.GetComponentInChildren<MeshRenderer>().name);
            // The expected colour lerps by (old HP - 2) / (EnemyMaxHp - 1), i.e. (new HP - 1) /
            // (max - 1); for example old HP 3 and max 3 give 0.5, midway between the theme's min
            // and max colours.
            Assert.Equal(Color.Lerp(colours.GetEnemyColorMin(), colours.GetEnemyColorMax(), (hp - 2f) / (wave.EnemyMaxHp - 1)), ColorOf(target));
            Assert.Contains("se_damage_1", Sounds());

            // A second hit plays the second damage sound, so the clip changes from one hit to the
            // next.
            play.Tap("TapArea");
            play.Wait(0.4f);
            Assert.Contains("se_damage_2", Sounds());
        }

        [Fact]
        public void ClearingTheWaveMovesOnAndSavesTheRecord()
        {
            // Game over and restart first, then the tap's shot clears the single enemy of stage 1.
            using var play = new Play().Start();
            MissAndGetHit(play);
            play.Tap("RestartButton");
            play.Wait(2f);
            float cameraZ = Find("BackgroundCamera").localPosition.z;
            play.Tap("TapArea");
            play.Wait(2f);
            // Clearing sends the analytics event, saves record 1 and submits it to the leaderboard
            // in the same step that moves on to stage 2.
            Assert.Contains("analytics: event Clear / 0001 / Normal / 1", play.Output);
            Assert.True(Find("UpperReflector").position.y < 5f);
            Assert.Contains("text StageNo: 2", play.Show());
            Assert.Equal(1, SaveDataManager.LoadReachedMaxLevelNormal());
            Assert.Contains("leaderboard: board 0 score 1 sent", play.Output);

            play.Wait(2f);
            // Two more seconds end the transition: the reflector is back at 5.2 and the background
            // camera has moved 30 along z.
            Assert.Equal(5.2f, Find("UpperReflector").position.y, 3);
            Assert.Equal(cameraZ + 30f, Find("BackgroundCamera").localPosition.z, 2);
            Assert.Contains("stage 2 theme Noon: enemies", play.Show());
        }

        [Fact]
        public void ShotReturningOntoThePlayerEndsThePlay()
        {
            // A shot returning onto the player at stage 1 shows the restart button but no continue
            // popup, since continue needs stage ten or hell mode (see the last theory).
            using var play = new Play().Start();
            MissAndGetHit(play);
            string show = play.Show();
            Assert.Contains("player down", show);
            Assert.Contains("RestartButton", show);
            Assert.DoesNotContain("ContinuePopup", show);
            Assert.True(Time.timeScale < 1f);
            Assert.Contains("se_game_over", Sounds());
            Assert.True(GameObject.Find("PlayerDestroyParticle(Clone)").activeInHierarchy);
        }

        [Fact]
        public void RestartRebuildsTheSameWaveAndCountsTheRetry()
        {
            // Restart rebuilds stage 1 as it was, with the player at HP 1, hides the restart
            // button and adds one to the retry count used by the armour offer.
            using var play = new Play().Start();
            MissAndGetHit(play);
            play.Tap("RestartButton");
            play.Wait(2f);
            string show = play.Show();
            Assert.Contains("stage 1 theme Noon: enemies 1 (hp 1), player hp 1", show);
            Assert.DoesNotContain("RestartButton", show);
            Assert.Equal(1, ArmorManager.Instance.GetRetryCount());
            Assert.Contains("analytics: event Retry / 0000 / Normal", play.Output);
        }

        [Fact]
        public void EditScenePlaysThePlacedWave()
        {
            using var play = Edit(2);
            // The wave list is private, so reflection reads it to get the design that index 2
            // should place.
            var list = (GameObject[])typeof(WaveManager).GetField("normalWaveList", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(WaveManager.Instance);
            Transform placed = Find("EnemyParent").GetChild(0);
            Assert.Equal(list[2].name + "(Clone)", placed.name);
            Assert.Same(placed.GetComponent<WaveController>(), WaveManager.Instance.GetNowWaveControllerObject());
            // The shown enemy count counts only children whose IsTarget is true, inactive ones
            // included.
            Assert.Contains(string.Format("enemies {0} (", list[2].GetComponentsInChildren<EnemyController>(true).Count(e => e.IsTarget())), play.Show());
            play.Tap("TapArea");
            Assert.Equal(1, Find("ShotParent").childCount);
        }

        [Fact]
        public void ThemeColoursTheBackgroundPlayerAndEnemies()
        {
            // Debug fields force the Night theme; fog, light, cube material, player and
            // weakest-enemy colours must all follow it.
            using var play = new Play().Start(new Scene.Options { debugFields = { "setStageTheme", "selectStageTheme=Night" } });
            Assert.Contains("theme Night", play.Show());
            Assert.Equal(CommonUtil.SetColorWith255(40, 40, 120), RenderSettings.fogColor);
            Assert.Equal(CommonUtil.SetColorWith255(0, 0, 40), GameManager.Instance.GetMainBackgroundDirectionalLight().color);
            Assert.Equal(400, Find("CubeParent").GetComponentsInChildren<MeshRenderer>().Count(r => r.sharedMaterial.color == CommonUtil.SetColorWith255(12, 0, 64)));
            var colours = CommonData.stageThemePlayerColorMap[CommonData.StageTheme.Night];
            Assert.Equal(colours.GetPlayerColor(), ColorOf(PlayerController.Instance));
            Assert.Equal(colours.GetEnemyColorMin(), ColorOf(Enemies()[0]));
        }

        [Theory]
        [InlineData(false, 8, false, "Noon")]
        [InlineData(false, 8, true, "Noon")]
        [InlineData(false, 9, true, "normal")]
        [InlineData(false, 30, false, "normal")]
        [InlineData(true, 0, false, "hell")]
        public void ThemeIsNoonBelowStageTenElseAnotherThemeOfTheModesPool(bool hell, int record, bool nextLevel, string pool)
        {
            // Rows: record 8 stays Noon even when moving to the next level; record 9 moving on, or
            // record 30, draws from the normal pool; hell mode draws from the hell list from
            // record 0.
            using var play = Edit();
            UserData.isHellMode = hell;
            UserData.ReachedMaxLevelNormal = record;
            // The choice is random, so 30 draws are checked, and each must differ from the theme
            // before it.
            for (int i = 0; i < 30; i++)
            {
                CommonData.StageTheme before = UserData.nowStageThema;
                GameManager.Instance.ChoiceStageTheme(nextLevel);
                CommonData.StageTheme theme = UserData.nowStageThema;
                if (pool == "Noon")
                {
                    Assert.Equal(CommonData.StageTheme.Noon, theme);
                    continue;
                }
                Assert.NotEqual(before, theme);
                Assert.Equal(pool == "hell", CommonData.stageThemeHellModeList.Contains(theme));
            }
        }

        [Fact]
        public void WavesStartAtTheRecordAndNeverPassTheLast()
        {
            // The edit scene holds 99 waves; Init starts at the saved record but clamps a record
            // past the last to the last.
            using var play = Edit();
            WaveManager waves = WaveManager.Instance;
            int max = waves.GetMaxWave();
            Assert.Equal(99, max);
            UserData.ReachedMaxLevelNormal = 4;
            waves.Init();
            Assert.Equal(4, waves.GetNowWave());
            UserData.ReachedMaxLevelNormal = max + 1;
            waves.Init();
            Assert.Equal(max, waves.GetNowWave());
            // Progressing from the last wave stays on it and leaves exactly one wave under
            // EnemyParent.
            waves.ProgressNextWave(1);
            Assert.Equal(max, waves.GetNowWave());
            Assert.Single(Find("EnemyParent").GetComponentsInChildren<WaveController>());
        }

        [Theory]
        [InlineData(0f, 180f)]
        [InlineData(45f, 270f)]
        [InlineData(-45f, 90f)]
        public void ShotLeavesAReflectorAtTheMirrorAngle(float reflectorAngle, float expected)
        {
            using var play = Edit();
            HideWave();
            // A thin wall tagged Reflector is placed in the shot's path; with the wave hidden it
            // is the first thing the upward shot meets.
            var wall = new GameObject("Wall") { tag = "Reflector", layer = 11 };
            wall.transform.eulerAngles = new Vector3(0f, 0f, reflectorAngle);
            wall.AddComponent<BoxCollider2D>().size = new Vector2(4f, 0.1f);
            wall.AddComponent<ReflectController>();

            play.Tap("TapArea");
            play.Wait(0.3f);
            // The shot leaves at the mirror angle: a flat wall sends it straight back (180), a
            // wall at 45 sends it to 270; the tolerance allows 3 degrees.
            Assert.InRange(Mathf.DeltaAngle(expected, Find("ShotParent").GetChild(0).eulerAngles.z), -3f, 3f);
            Assert.Contains("se_reflect", Sounds());
        }

        [Fact]
        public void WaveCountsOnlyTargetsAndScalesEnemyColourByHp()
        {
            // Enemy1..3 give HP 1 to 3, so EnemyMaxHp is 3 and the colours are min, midway and
            // max; the Reflector prefab is neither counted nor recoloured.
            using var play = Edit();
            var wave = new GameObject("Wave").AddComponent<WaveController>();
            foreach (string name in new[] { "Enemy1", "Enemy2", "Enemy3", "Reflector" })
            {
                Object.Instantiate(Resources.Load<GameObject>("Prefabs/EditGameObjs/" + name), wave.transform);
            }
            Color reflector = ColorOf(wave.transform.GetChild(3));
            wave.Init();
            Assert.Equal(3, wave.GetMaxEnemyCount());
            Assert.Equal(3, wave.EnemyMaxHp);
            var colours = CommonData.stageThemePlayerColorMap[UserData.nowStageThema];
            Assert.Equal(colours.GetEnemyColorMin(), ColorOf(wave.transform.GetChild(0)));
            Assert.Equal(Color.Lerp(colours.GetEnemyColorMin(), colours.GetEnemyColorMax(), 0.5f), ColorOf(wave.transform.GetChild(1)));
            Assert.Equal(colours.GetEnemyColorMax(), ColorOf(wave.transform.GetChild(2)));
            Assert.Equal(reflector, ColorOf(wave.transform.GetChild(3)));
        }

        [Theory]
        [InlineData(false, 9, 2, 1, false, true, true)]
        [InlineData(false, 8, 2, 1, false, true, false)]
        [InlineData(true, 0, 2, 1, false, true, true)]
        [InlineData(false, 9, 1, 1, false, true, false)]
        [InlineData(false, 9, 2, 2, false, true, false)]
        [InlineData(false, 9, 2, 1, true, true, false)]
        [InlineData(false, 9, 2, 1, false, false, false)]
        public void ArmourIsOfferedFromStageTenAfterTwoRetries(bool hell, int wave, int retries, int hp, bool over, bool adReady, bool expected)
        {
            // The first row meets every condition (stage ten, two retries, HP 1, not over, ad
            // ready); each other row breaks one of them, except hell mode, which waives the stage.
            using var play = Edit();
            UserData.isHellMode = hell;
            WaveManager.Instance.SetNowWave(wave);
            for (int i = 0; i < retries; i++)
            {
                ArmorManager.Instance.AddRetryCount();
            }
            if (hp > 1)
            {
                // AddHP lifts the player to HP 2, which rules the offer out.
                PlayerController.Instance.AddHP();
            }
            GameManager.Instance.SetGameOver(over);
            AdManager.Instance.IsAdReady = adReady;
            Assert.Equal(expected, ArmorManager.Instance.CanArmorGet());
        }

        [Theory]
        [InlineData(false, 9, new[] { 3 }, 0, true, true)]
        [InlineData(false, 8, new[] { 3 }, 0, true, false)]
        [InlineData(true, 0, new[] { 3 }, 0, true, true)]
        [InlineData(false, 9, new[] { 4 }, 0, true, false)]
        [InlineData(false, 9, new[] { 1, 1 }, 0, true, false)]
        [InlineData(false, 9, new[] { 3 }, 1, true, false)]
        [InlineData(false, 9, new[] { 3 }, 0, false, false)]
        public void ContinueIsOfferedForOneWeakLastEnemyFromStageTen(bool hell, int wave, int[] hps, int used, bool adReady, bool expected)
        {
            using var play = Edit();
            UserData.isHellMode = hell;
            WaveManager.Instance.SetNowWave(wave);
            Transform placed = WaveManager.Instance.GetNowWaveControllerObject().transform;
            // The placed enemies are hidden so only the enemies made below count as the wave's
            // remaining ones.
            foreach (Transform child in placed)
            {
                child.gameObject.SetActive(false);
            }
            foreach (int hp in hps)
            {
                // Each new enemy is initialised here, as the wave was set up before these were
                // added.
                Object.Instantiate(Resources.Load<GameObject>("Prefabs/EditGameObjs/Enemy" + hp), placed).GetComponent<EnemyController>().Init();
            }
            GameManager.Instance.SetNowContinueCount(used);
            AdManager.Instance.IsAdReady = adReady;
            // A continue needs one last enemy of HP 3 or less, no continue used, an ad ready and
            // stage ten or hell mode.
            Assert.Equal(expected, GameManager.Instance.CanContinue());
        }
    }
}
