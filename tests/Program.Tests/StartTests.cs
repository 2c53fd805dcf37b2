/*
 * Starts each scene from the launcher and checks the host handshake lines in the output, the
 * reload push, the start timeout and the two force-quit types. These tests call GameRun.Run
 * directly, so their scripts get no leading "wait 3".
 */
using System.Diagnostics;
using System.Text.RegularExpressions;
using Xunit;

namespace Program.Tests
{
    /// <summary>The start: the launcher, the host's launch data, the scene it names, reload and quit.</summary>
    public class StartTests
    {
        [Theory]
        [InlineData("PetCultivate")]
        [InlineData("BeforeClassGame")]
        [InlineData("RaceThrough")]
        public void TheHostsLaunchDataLoadsTheSceneItNames(string scene)
        {
            var run = GameRun.Run(GameRun.Settings(scene), "wait 2\nscreen\nquit\n");
            Assert.Contains("<- app.api.lifeCycle.start", run.Output);
            Assert.Contains("\"sceneName\":\"" + scene + "\"", run.Output);
            Assert.DoesNotContain("Failed to load scene", run.Output);
            // FirstScript gives the first traffic line each scene is expected to produce.
            Assert.Contains(FirstScript[scene], run.Output);
        }

        /// <summary>
        /// Indexing throws KeyNotFoundException for any scene missing here, so every InlineData
        /// scene needs an entry.
        /// </summary>
        static readonly System.Collections.Generic.Dictionary<string, string> FirstScript = new System.Collections.Generic.Dictionary<string, string>
        {
            ["PetCultivate"] = "app.api.lifeCycle.sceneDidLoad",
            ["BeforeClassGame"] = "app.api.lifeCycle.sceneDidLoad",
            ["RaceThrough"] = "/puzzle/preGame/getMaterialInfo",
        };

        [Fact]
        public void AReloadScenePushStartsTheSequenceAgain()
        {
            var run = GameRun.Run(GameRun.Settings("PetCultivate"), "wait 2\npush app.app.api.reloadScene {}\nwait 2\nquit\n");
            // A count of 2 means one start and one sceneDidLoad from launch, plus one of each from
            // the reload push.
            Assert.Equal(2, Regex.Matches(run.Output, "<- app.api.lifeCycle.start").Count);
            Assert.Equal(2, Regex.Matches(run.Output, "<- app.api.lifeCycle.sceneDidLoad").Count);
        }

        [Fact]
        public void AHostThatNeverAnswersTheStartEndsTheGameAfterSixSeconds()
        {
            var clock = Stopwatch.StartNew();
            // Empty script with input kept open, so the run can end only by itself once the host
            // does not answer the start.
            var run = GameRun.Run(GameRun.Settings("PetCultivate", "{\"answerStart\": false}"), "", 20, keepInputOpen: true);
            Assert.True(run.Ended, run.Output);
            // The 5.5 s lower bound allows some slack around the six-second limit; the upper bound
            // equals the 20 s timeout.
            Assert.InRange(clock.Elapsed.TotalSeconds, 5.5, 20);
            Assert.DoesNotContain("收到 native消息", run.Output);
        }

        [Fact]
        public void AForceQuitOfType2EndsTheRunAndType1DoesNot()
        {
            var run = GameRun.Run(GameRun.Settings("PetCultivate"),
                "wait 1\npush app.app.api.forceQuitApp {\"type\":1}\nwait 1\nscreen\npush app.app.api.forceQuitApp {\"type\":2}\n", 30, keepInputOpen: true);
            Assert.True(run.Ended, run.Output);
            Assert.Contains("NativeManager\n", run.Output);
        }
    }
}
