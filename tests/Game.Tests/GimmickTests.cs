using System;
using System.Linq;
using System.Reflection;
using Dortefen.Sound;
using Dortefen.Utility;
using Host;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

namespace Game.Tests
{
    /// <summary>
    /// The gimmicks of the waves (moving, rotating and scaling parts, portals, speed zones,
    /// blinds) follow the rules their comments give.
    /// </summary>
    public class GimmickTests : IDisposable
    {
        /// <summary>Edit-scene indexes (0-based) of the designs in the normal wave list.</summary>
        const int PortalWave = 6, SpeedWave = 7, BlindWave = 8, MixWave = 18;

        /// <summary>A shot's step in one frame, in play-field pixels (20 world units a second).</summary>
        const float ShotStep = 20f / 60f * 100f;

        public GimmickTests() => EngineHost.UnloadScene();

        public void Dispose() => EngineHost.UnloadScene();

        [Fact]
        public void TheMixWaveMovesItsPartsWithinTheirRanges()
        {
            using var play = new Play().Start(new Scene.Options { editWave = MixWave }, 0.5f);
            Transform circle = Object.FindObjectOfType<MoveController>().transform;
            Transform custom = Object.FindObjectOfType<CustomMoveController>().transform;
            Transform scaled = Object.FindObjectOfType<ScaleController>().transform;
            Transform rotated = Object.FindObjectOfType<RotateController>().transform;
            var seen = new[] { circle.localPosition, custom.localPosition, scaled.localScale, rotated.localEulerAngles };
            for (int i = 0; i < 35; i++)
            {
                play.Wait(0.1f);
                Assert.Equal(60f, Vector3.Distance(circle.localPosition, new Vector3(0f, 350f, 0f)), 1);
                Assert.Equal(500f, custom.localPosition.y, 1);
                Assert.InRange(custom.localPosition.x, -200.5f, 200.5f);
                Assert.InRange(scaled.localScale.x, 0.3f, 1.6f);
                Assert.InRange(Mathf.DeltaAngle(0f, rotated.localEulerAngles.z), -30.5f, 30.5f);
            }
            Assert.Equal(90f, custom.localEulerAngles.z, 1);
            Assert.Equal(new[] { false, false, false, false }, new[] { seen[0] == circle.localPosition, seen[1] == custom.localPosition,
                seen[2] == scaled.localScale, seen[3] == rotated.localEulerAngles });
        }

        /// <summary>A gimmick on a fresh object, its serialized fields set before its Start.</summary>
        static T Make<T>(Vector3 position, params (string name, object value)[] fields) where T : Component
        {
            T c = new GameObject(typeof(T).Name).AddComponent<T>();
            c.transform.localPosition = position;
            foreach (var (name, value) in fields)
            {
                FieldInfo f = typeof(T).GetField(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                f.SetValue(c, f.FieldType.IsEnum ? Enum.Parse(f.FieldType, (string)value) : value);
            }
            return c;
        }

        static void AssertNear(Vector3 expected, Vector3 actual)
        {
            Assert.True(Vector3.Distance(expected, actual) < 0.5f, $"expected {expected}, got {actual}");
        }

        [Theory]
        // Start applies one step at once, so 29 frames make 30 steps (half a second).
        // 590 + 30 passes 600 and warps 1200 back; -790 - 50 passes -800 and warps 1600 up.
        [InlineData("Horizontal", 590f, 0f, 60f, 0f, -580f, 0f)]
        [InlineData("Vertical", 0f, -790f, -100f, 0f, 0f, 760f)]
        // Circle: moveSpeed is radians a second, a quarter turn in half a second.
        [InlineData("Circle", 0f, 0f, Mathf.PI, 100f, 0f, 100f)]
        // OvalX: the height is a quarter of the radius.
        [InlineData("OvalX", 0f, 0f, Mathf.PI, 100f, 0f, 25f)]
        public void MoveControllerMovesAndWarpsAcrossTheRange(string type, float x, float y, float speed, float radius, float ex, float ey)
        {
            MoveController move = Make<MoveController>(new Vector3(x, y, 0f), ("moveType", type), ("moveSpeed", speed), ("radius", radius));
            EngineHost.Run(29f / 60f);
            AssertNear(new Vector3(ex, ey, 0f), move.transform.localPosition);
        }

        [Theory]
        // Along (0,0) (60,0) (60,60) and back to (0,0) takes 3.41 s; 240 steps (4 s) go 35.1 further:
        // Loop starts the path again. PingPong turns at the last point and at the first: 315 steps go
        // out to (60,60), back to (0,0) and 75 out again.
        [InlineData("Loop", 240, 35.1f, 0f)]
        [InlineData("PingPong", 315, 60f, 15f)]
        public void MoveControllerPathLoops(string loop, int steps, float ex, float ey)
        {
            var points = new[] { Vector3.zero, new Vector3(60f, 0f, 0f), new Vector3(60f, 60f, 0f) };
            MoveController move = Make<MoveController>(Vector3.zero, ("moveType", "Path"), ("loopType", loop), ("pathPositions", points));
            EngineHost.Run((steps - 1) / 60f);
            AssertNear(new Vector3(ex, ey, 0f), move.transform.localPosition);
        }

        [Theory]
        // One entry: wait 0.5 s, then 1 s to (60,0) growing to scale 2, turned to 90 at once.
        [InlineData("OneShot", 0.25f, 0f, 1f, 0f)]
        [InlineData("OneShot", 1f, 30f, 1.5f, 90f)]
        [InlineData("OneShot", 2.5f, 60f, 2f, 90f)]
        // Loop: after arriving it waits again and starts over from the start point.
        [InlineData("Loop", 2.25f, 15f, 1.25f, 90f)]
        // PingPong: back to the start with no delay; going back the angle changes only on arrival.
        [InlineData("PingPong", 2f, 30f, 1.5f, 90f)]
        [InlineData("PingPong", 2.75f, 0f, 1f, 0f)]
        public void CustomMoveControllerWaitsMovesAndLoops(string loop, float seconds, float ex, float escale, float eangle)
        {
            var data = new[] { new CustomMoveController.CustomMoveData(0.5f, new Vector3(60f, 0f, 0f), 60f, 90f, new Vector2(2f, 2f)) };
            Transform t = Make<CustomMoveController>(Vector3.zero, ("customMoveData", data), ("loopType", loop)).transform;
            EngineHost.Run(seconds);
            AssertNear(new Vector3(ex, 0f, 0f), t.localPosition);
            Assert.Equal(escale, t.localScale.x, 2);
            Assert.Equal(eangle, t.localEulerAngles.z, 1);
        }

        [Theory]
        // Smooth, endless: clockwise at 90 a second. Smooth turns only about z, so a tilt about x stays.
        [InlineData(true, 90f, 0f, false, 0f, 1f, -90f, 30f)]
        // Smooth within -45..45 from 45: 1 s down to -45, then half a second back up.
        [InlineData(true, 90f, 0f, true, 45f, 1.5f, 0f, 30f)]
        // Stepped, endless: 30 degrees clockwise every 30/60 s.
        [InlineData(false, 60f, 30f, false, 0f, 1.25f, -60f)]
        // Stepped within -45..45, 45 degrees each second: from the upper bound it turns clockwise
        // first, from the lower bound counter-clockwise, and it turns back at each bound.
        [InlineData(false, 45f, 45f, true, 45f, 1.5f, 0f)]
        [InlineData(false, 45f, 45f, true, -45f, 1.5f, 0f)]
        [InlineData(false, 45f, 45f, true, 45f, 4.5f, 45f)]
        public void RotateControllerTurnsSmoothOrSteppedWithinItsRange(bool smooth, float speed, float step, bool range, float start, float seconds, float expected, float tilt = 0f)
        {
            RotateController rotate = Make<RotateController>(Vector3.zero, ("rotateSpeed", speed), ("isSmoothRotate", smooth),
                ("rotateAngle", step), ("isRotateRange", range), ("rotateRange", new Vector2(-45f, 45f)));
            rotate.transform.localEulerAngles = new Vector3(tilt, 0f, start);
            EngineHost.Run(seconds);
            // Within two frames' turn: the turning point may fall a frame late.
            Assert.InRange(Mathf.DeltaAngle(expected, rotate.transform.localEulerAngles.z), -3.5f, 3.5f);
            Assert.Equal(tilt, rotate.transform.localEulerAngles.x, 1);
        }

        [Theory]
        // Range 1..2 at half a range a second from 1: after 2.2 s PingPong has bounced at 2 to 1.9,
        // Loop has wrapped to 1.1; after 4.2 s PingPong has bounced at 1 as well.
        [InlineData("PingPong", 2.2f, 1.9f)]
        [InlineData("Loop", 2.2f, 1.1f)]
        [InlineData("PingPong", 4.2f, 1.1f)]
        public void ScaleControllerBouncesOrWrapsInItsRange(string loop, float seconds, float expected)
        {
            ScaleController scale = Make<ScaleController>(Vector3.zero, ("loopType", loop), ("scalingSpeedX", 0.5f),
                ("scalingRangeX", new Vector2(1f, 2f)), ("useScalingX", true), ("scalingRangeY", new Vector2(1f, 2f)));
            EngineHost.Run(seconds);
            Assert.Equal(expected, scale.transform.localScale.x, 2);
            Assert.Equal(1f, scale.transform.localScale.y);
        }

        [Fact]
        public void CircleMoveRunsAnEllipseInTheXzPlaneFromTheGameTime()
        {
            CircleMove circle = Make<CircleMove>(new Vector3(10f, 20f, 0f), ("speed", 2f), ("width", 100f), ("height", 4f), ("offsetAngle", 90f));
            EngineHost.Run(0.7f);
            float a = (Time.time + Mathf.Deg2Rad * 90f) * 2f;
            AssertNear(new Vector3(10f + Mathf.Cos(a) * 100f, 20f, Mathf.Sin(a) * 4f), circle.transform.localPosition);
        }

        [Fact]
        public void AShotIntoAPortalLeavesFromItsPairHeadingThePairsWay()
        {
            using var play = new Play().Start(new Scene.Options { editWave = PortalWave }, 1f);
            GameObject.Find("PortalB").transform.localEulerAngles = new Vector3(0f, 0f, 90f);
            play.Tap("TapArea");
            Transform shot = Object.FindObjectOfType<BulletController>().transform;
            for (int i = 0; i < 60 && shot.localPosition.x > -100f; i++)
            {
                EngineHost.Step();
            }
            AssertNear(new Vector3(-220f, 150f, 0f), shot.localPosition);
            // The pair is ignored for two frames, so the shot is not sent straight back.
            EngineHost.Run(2f / 60f);
            AssertNear(new Vector3(-220f - 2f * ShotStep, 150f, 0f), shot.localPosition);
        }

        [Theory]
        // The zone multiplies the base speed (a negative coefficient stops the shot); leaving it
        // restores the base speed.
        [InlineData(0.4f, 0.4f)]
        [InlineData(-1f, 0f)]
        public void ASpeedZoneChangesTheShotsSpeedWhileItIsInside(float coefficient, float factor)
        {
            using var play = new Play().Start(new Scene.Options { editWave = SpeedWave }, 1f);
            SpeedChangeController zone = Object.FindObjectOfType<SpeedChangeController>();
            typeof(SpeedChangeController).GetField("speedCoefficient", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(zone, coefficient);
            play.Tap("TapArea");
            Transform shot = Object.FindObjectOfType<BulletController>().transform;
            Func<float> step = () => { float y = shot.localPosition.y; EngineHost.Step(); return shot.localPosition.y - y; };
            for (int i = 0; i < 60 && shot.localPosition.y < 110f; i++)
            {
                step();
            }
            Assert.InRange(shot.localPosition.y, 110f, 190f);
            Assert.Equal(factor * ShotStep, step(), 1);
            for (int i = 0; i < 30 && shot.localPosition.y < 195f; i++)
            {
                step();
            }
            Assert.Equal(factor == 0f ? 0f : ShotStep, step(), 1);
        }

        [Fact]
        public void AFireworkBurstsOnceACycle()
        {
            // A cycle waits a random 0.2 to 1 s, bursts with one sound and waits for the burst to end,
            // so no two of its sounds play at once.
            using var play = new Play().Start(new Scene.Options { editWave = 0 }, 0.1f);
            InstantiateUtil.Instantiate(EffectManager.Instance.gameObject, "Effects/Firework");
            int most = 0;
            for (int i = 0; i < 300; i++)
            {
                play.Wait(1f / 60f);
                most = Math.Max(most, SoundManager.Instance.GetComponents<AudioSource>().Count(s => s.isPlaying && s.clip.name == "se_hanabi"));
            }
            Assert.Equal(1, most);
        }

        [Fact]
        public void ABlindMakesItsFogOnceAndColoursItForTheTheme()
        {
            using var play = new Play().Start(new Scene.Options { editWave = BlindWave }, 1f);
            StageObjectInstantiate blind = Object.FindObjectOfType<StageObjectInstantiate>();
            blind.InstantiateObj();
            GameObject fog = blind.GetInstantiateObj();
            Assert.Single(blind.transform.Cast<Transform>(), t => t.name.StartsWith("BlindFog_["));
            Assert.Equal(CommonData.blindColorMap[UserData.nowStageThema], fog.GetComponent<ParticleSystem>().startColor);
        }
    }
}
