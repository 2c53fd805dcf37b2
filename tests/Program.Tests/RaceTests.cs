using System;
using System.Linq;
using Google.Protobuf;
using System.Collections.Generic;
using System.Text.Json.Nodes;
using System.Text.RegularExpressions;
using Xunit;

namespace Program.Tests
{
    /// <summary>The boat race and its voice quiz, entered as the game enters it: from the lobby,
    /// when the class server's race message (IRC 10214) starts the team's race.</summary>
    public class RaceTests
    {
        /// <summary>Lobby settings plus the input that starts the race `startsIn` seconds from now (real time; the game's
        /// waits run faster, so the 10 s wait counts down from about `startsIn` once in the race). Under 7 s, no guide.
        /// "START" in the input pushes the same race start again.</summary>
        static GameRun.Result Race(string input, string changes = null, int startsIn = 7, int timeout = 90)
        {
            long stamp = DateTimeOffset.UtcNow.ToUnixTimeSeconds() + startsIn - 10;
            string team = string.Join(",", new[] { 10001, 10002, 10003, 10004, 10005, 10006 }
                .Select((id, i) => "{\"stuId\":" + id + ",\"gameStatus\":1,\"sortId\":" + (i + 1) + "}"));
            string start = GameRun.Irc("10214", "{\"type\":10214,\"planId\":5001,\"groupId\":1,\"roomId\":\"room-801\",\"gameStartTimeStamp\":" + stamp +
                ",\"gameWaitTime\":10,\"batchId\":3,\"stuList\":[" + team + "]}", "t");
            // The lobby's first-visit guide is continued, then the teacher starts the race.
            return GameRun.Run(GameRun.Settings("BeforeClassGame", changes),
                "wait 2.5\ntap GuidMonkey/ContinueBtn\nwait 1.5\n" + start + input.Replace("START\n", start) + "quit\n", timeout);
        }

        [Fact]
        public void EnteringStartsTheRaceWithSixBoatsAndCoinsAreCollectedCountedAndReported()
        {
            var run = Race("wait 2\nscreen\nwait 14\nscreen\n");
            string o = run.Output;
            Assert.Contains("getMaterialInfo", o);
            Assert.Contains("<- app.bus.joinChatSubRoom", o);
            Assert.Contains("闯关准备", o);
            foreach (var boat in new[] { "  player\n", "  player3\n", "  robot4\n", "  robot5\n" }) Assert.Contains(boat, o);
            Assert.Contains("<- app.sys.irc.frameSynchronize", o);
            Assert.Contains("<- app.sys.irc.coin {\"groupId\":0,\"roomId\":\"room-801\",\"coinName\":\"gold_0\"", o);
            Assert.Contains("reportEatenCoins", o);
            Assert.Contains("\"list\":[{\"resourceId\":1000003,\"num\":2}]", o);
            Assert.Contains("Value  text \"2\"", o);
        }

        [Fact]
        public void AtTheCheckpointTheQuizIsReadScoredSubmittedAndTheBoatBoostsToTheFinish()
        {
            var run = Race("wait 24\nsay 春眠不觉晓\nwait 1\nscreen\nwait 8\nscreen\n");
            string o = run.Output;
            Assert.Contains("<- app.bus.voiceRecoginze {\"content\":\"春眠不觉晓\"", o);
            Assert.Contains("image voice_title_very_good", o);
            Assert.Contains("HanZi  text \"春\"", o);
            Assert.Contains("/puzzle/preGame/reportScore", o);
            Assert.Contains("<- app.sys.irc.evalSuccess {\"stuId\":10001,\"roomId\":\"room-801\",\"type\":1000107,\"score\":90,\"evalIndex\":1}", o);
            Assert.Contains("/puzzle/preGame/getGameRecord", o);
        }

        [Fact]
        public void AFailedScoreReportIsCachedAndTheBoatStillGoesOn()
        {
            var run = Race("wait 24\nsay 春眠不觉\ntap Canvas/VoiceInteractManager/VoiceInteract(Clone)/Volume\nwait 1\nscreen\nwait 8\n", "{\"race\": {\"reportScoreFails\": true}}");
            Assert.Contains("image voice_title_great", run.Output);
            Assert.Contains("\"msg\":\"score not saved\"", run.Output);
            Assert.Contains("<- app.sys.irc.evalSuccess", run.Output);
        }

        [Fact]
        public void ADeniedMicrophoneShowsTheAlertAndTheSettingsChangeGoesOn()
        {
            var run = Race("wait 22\nscreen\ntap Canvas/CanvasMask/AlertPanel(Clone)/ForceSure\npush app.sys.permission {\"permissionType\":202,\"authorStatus\":3,\"actionType\":2}\nwait 4\nscreen\n",
                "{\"micPermission\": false}");
            Assert.Contains("AlertPanel(Clone)\n      Description  text \"闯关过程中需要使用麦克风，请打开麦克风权限\"", run.Screen(0));
            Assert.DoesNotContain("AlertPanel", run.Screen(1));
            Assert.Contains("<- app.bus.voiceRecoginze {\"content\":\"春眠不觉晓\"", run.Output);
        }

        [Fact]
        public void AMicrophoneAlertRefreshedByARepeatedAnswerStartsTheRecogniserOnceOnItsTap()
        {
            // The app answers the check twice, the settings grant the microphone, then the pupil taps the alert once.
            var run = Race("wait 22\npush app.sys.permission {\"permissionType\":202,\"authorStatus\":2,\"actionType\":1}\n" +
                           "push app.sys.permission {\"permissionType\":202,\"authorStatus\":3,\"actionType\":2}\ntap Canvas/CanvasMask/AlertPanel(Clone)/ForceSure\nwait 4\n",
                "{\"micPermission\": false}");
            Assert.Single(Regex.Matches(run.Output, "<- app.bus.voiceRecoginze \\{\"content\":\"春眠不觉晓\".*\"type\":1,"));
        }

        [Fact]
        public void TheFirstRaceTeachesTheKeysTheReturnButtonLeavesAndTheNextRaceOpensThePreviewWhoseMicrophoneAlertCanBeCancelled()
        {
            var run = Race("wait 3\nscreen\ntap Canvas/CanvasMask/RaceGuide(Clone)/ContinueBtn\nwait 0.5\nscreen\nkey LeftArrow\nwait 2\nkey RightArrow\n" +
                           "wait 2.5\nscreen\nkey LeftArrow\nkey RightArrow\nwait 3\nscreen\ntap Canvas/CanvasTop/Return(Clone)/LeftReturn\nwait 0.5\nscreen\n" +
                           "tap Canvas/CanvasTop/AlertPanel(Clone)/Sure\nwait 5\nscreen\nSTART\nwait 10\nscreen\n" +
                           "tap Canvas/CanvasMask/AlertPanel(Clone)/Cancel\nwait 1\nscreen\n", "{\"micPermission\": false}", startsIn: 40);
            Assert.Contains("RaceGuide(Clone)\n      GuideMonkey\n        board", run.Screen(0));
            Assert.Matches("PcGuide\\n\\s+hand\\(Clone\\)\\n\\s+MesUp\\n\\s+Text  text \"按住键盘左键，控制小船前进方向\"", run.Screen(1));
            Assert.Contains("Name  text \"小明\"", run.Screen(1));
            Assert.Matches("PcGuide\\n(.*\\n){3}\\s+MesUp\\n\\s+Text  text \"同时按住键盘左右键，小船加速前进\"", run.Screen(2));
            // The guide closes after the three key steps and the voice preview opens.
            Assert.DoesNotContain("RaceGuide", run.Screen(3));
            Assert.Contains("VoiceInteract(Clone)\n      TitleText  text \"<color=#FF7D20>第</color><color=#FA5F38>1</color>", run.Screen(3));
            Assert.Contains("AlertPanel(Clone)\n      Description  text \"确定退出闯关\"", run.Screen(4));
            Assert.Contains("<- app.bus.leaveChatSubRoom {\"roomId\":\"room-801\",\"groupId\":1,\"stuId\":10001,\"online\":false", run.Output);
            Assert.Contains("MainPetPanel", run.Screen(5));
            // The returning player gets the preview without the guide.
            var again = run.Screen(6);
            Assert.DoesNotContain("RaceGuide", again);
            Assert.Contains("VoiceInteract(Clone)\n      TitleText", again);
            // Its microphone check is optional: denied, the alert offers Cancel, which closes it without waiting for the settings.
            Assert.Matches("CanvasMask\\n    AlertPanel\\(Clone\\)\\n      Description  text \"闯关过程中需要使用麦克风，请打开麦克风权限\"\\n(.*\\n){2}      Cancel\\n", again);
            Assert.DoesNotContain("AlertPanel", run.Screen(7));
            Assert.DoesNotContain("麦克风异常", run.Output);
        }

        /// <summary>A frame of another player as the relay pushes it: stuId at (-1, y), paddling left.</summary>
        static string Frame(int stuId, float y)
        {
            var msg = new PbMessage.ClientMessage { Sender = new PbMessage.UserMessage { StuId = stuId, FrameIdx = 1, LeftPadding = true,
                Location = new PbMessage.Location { X = -1, Y = y, Z = -20 } } };
            return "push app.app.api.ircFrameSync {\"key\":\"100010215\",\"sender\":\"" + stuId + "\",\"messageInfo\":{\"groupId\":1,\"roomId\":\"room-801\"," +
                   "\"key\":\"k\",\"msgId\":1,\"clientMes\":[" + string.Join(",", msg.ToByteArray()) + "]}}\n";
        }

        [Fact]
        public void OthersFramesPassesAndCoinsShowThenTheFinishAndTheEndGiveRecordRankingPodiumAndResults()
        {
            var run = Race("wait 13\n" + Frame(10002, 20) +
                           GameRun.Irc("1000107", "{\"stuId\":10003,\"roomId\":\"room-801\",\"type\":1000107,\"score\":90,\"evalIndex\":1}", "10003") +
                           GameRun.Irc("1000106", "{\"roomId\":\"room-801\",\"coinName\":\"gold_2\",\"type\":0}", "10002") +
                           "wait 1.2\nscreen\nwait 12\nsay 春眠不觉晓\nwait 12\nscreen\n" +
                           GameRun.Irc("10215", "{\"type\":10215,\"planId\":5001,\"groupId\":1,\"roomId\":\"room-801\",\"stuList\":[],\"gameStartTimeStamp\":0,\"gameWaitTime\":10,\"batchId\":3}", "t") +
                           "wait 3\nscreen\nwait 12\nscreen\nwait 12\nscreen\n");
            var racing = run.Screen(0);
            Assert.Contains("player1\n    title\n      name  text \"小红\"", racing);
            Assert.Matches("player1\\n(.*\\n){4}    boat  spine left-paddling", racing);
            // The robots paddle by themselves: ahead of the classmate who sent no frame.
            var ranked = Regex.Matches(racing, "Content  text \"(.+)\"").Select(m => m.Groups[1].Value).ToList();
            Assert.True(ranked.IndexOf("小军") < ranked.IndexOf("小丽") && ranked.IndexOf("小芳") < ranked.IndexOf("小丽"));
            Assert.DoesNotContain("gold_2", racing);
            Assert.Contains("whirlpool(Clone)", racing);
            var finished = run.Screen(1);
            Assert.Contains("/puzzle/preGame/getGameRecord", run.Output);
            Assert.Contains("ReadChar  text \"<size=100><b>5</b></size> 个\"", finished);
            Assert.Contains("Level  text \"<size=100><b>1</b></size> 个\"", finished);
            // The used time counts from the race's start to the finish.
            int used = int.Parse(Regex.Match(finished, "Timer  text \"<size=100><b>(\\d+)</b></size> 秒\"").Groups[1].Value);
            Assert.InRange(used, 10, 60);
            Assert.Contains("GameEnd  text \"闯关结束\"", run.Screen(2));
            Assert.Contains("/puzzle/preGame/getRankList", run.Output);
            var results = run.Screen(3);
            Assert.Contains("RaceResultAward(Clone)", results);
            Assert.Matches("result_item_other\\n\\s+PetImage  image pet_4_1\\n\\s+RankImage  image rank_1\\n(.*\\n)\\s+Content  text \"小刚\"\\n\\s+Time  text \"01:35\"", results);
            Assert.Matches("result_item_mine\\n(.*\\n){2}.*\\n\\s+Content  text \"小明\"\\n\\s+Time  text \"00:" + used.ToString("00") + "\"", results);
            // The podium holds every boat, the player's own among them.
            string podium = results.Substring(results.IndexOf("RaceResultAward(Clone)\n    Pos\n", StringComparison.Ordinal));
            podium = podium.Substring(0, podium.IndexOf("\nRaceThrough3D", StringComparison.Ordinal));
            foreach (var boat in new[] { "player", "player1", "player2", "player3", "robot4", "robot5" }) Assert.Contains("\n      " + boat + "\n", podium);
            Assert.Contains("Unfinished  text \"未完成\"", results);
            Assert.Contains("<- app.bus.leaveChatSubRoom", run.Output);
            Assert.Contains("MainPetPanel", run.Screen(4));
            // The live ranking's timer ended with the race's boards: nothing of it runs on in the lobby.
            Assert.DoesNotContain("at RankingList.", run.Output);
        }

        [Fact]
        public void TheSpectatorWatchesARobotAndStaysOnTheLastRivalToFinish()
        {
            // The classmates' frames put them at the finish line; the robots finish after their quiz stop (90-119 s).
            var run = Race("wait 13\n" + Frame(10002, 30) + Frame(10003, 30) + Frame(10004, 30) + "wait 11\nsay 春眠不觉晓\nwait 14\n" +
                           GameRun.Irc("220", "{}", "t") + "wait 7\nscreen\nwait 150\nscreen\n", timeout: 120);
            const string watched = "UIObservatePanel\\n(.*\\n){3}\\s+icon  image head_default_\\d\\n\\s+name  text \"小[军芳]\"";
            Assert.Matches(watched, run.Screen(0));
            var end = run.Screen(1);
            foreach (var robot in new[] { "小军", "小芳" }) Assert.Contains("Content  text \"" + robot + "\"\n          passBarrier", end);
            // With no rival left racing, the camera stays on the last one.
            Assert.Matches(watched, end);
            Assert.DoesNotContain("at RaceObservationManager", run.Output);
        }

        [Fact]
        public void ADropOutShowsTheErrorPanelTheRejoinClosesItAndAClassSwitchGivesTheCompensationThenQuits()
        {
            string online(bool on) => GameRun.Irc("100010218", "{\"online\":" + (on ? "true" : "false") + ",\"stuIds\":[10001]}", "t");
            var run = Race("wait 14\n" + online(false) + "wait 2\nscreen\n" + online(true) + "wait 3\nscreen\n" +
                           GameRun.Irc("102", "{\"type\":102}", "t") + "wait 2\nscreen\nwait 3\n");
            Assert.Contains("RaceNetErrorPanel(Clone)  text \"网络连接中断，正在重连…\"", run.Screen(0));
            var back = run.Screen(1);
            Assert.DoesNotContain("RaceNetErrorPanel", back);
            Assert.Contains("Value  text \"2\"", back);
            Assert.Equal(3, Regex.Matches(run.Output, "\\[server\\] /v1/student/puzzle/preGame/pet/report").Count);
            Assert.Contains("/puzzle/pregame/honour/honourCompensate", run.Output);
            Assert.Matches("RewardResult\\(Clone\\)\\n(.*\\n){3}\\s+Num  text \"能量\\+20\"", run.Screen(2));
            Assert.Contains("<- app.api.lifeCycle.close {\"type\":2,\"onlineTime\":0,\"closeType\":3,\"sceneTag\":\"BeforeClassGame_RaceTrough\"}", run.Output);
        }
            /// <summary>The own boat's frames sent to the host (position in the output, location), in order.</summary>
        static List<(int at, PbMessage.Location loc)> OwnFrames(string output) =>
            Regex.Matches(output, "(?m)^\\[app\\] <- app.sys.irc.frameSynchronize (.*)$").Select(m =>
                (m.Index, PbMessage.ClientMessage.Parser.ParseFrom(JsonNode.Parse(m.Groups[1].Value)["clientMes"].AsArray()
                    .Select(b => (byte)(int)b).ToArray()).Sender.Location)).ToList();

        /// <summary>The own boat's last frame sent before the n-th `screen` print.</summary>
        static PbMessage.Location AtScreen(GameRun.Result run, int n)
        {
            int screen = Regex.Matches(run.Output, "(?m)^ApplicationQuit$")[n].Index;
            return OwnFrames(run.Output).Last(f => f.at < screen).loc;
        }

        [Fact]
        public void TheArrowKeysSteerAndSpeedTheBoatAndAWallDiziesAndStopsIt()
        {
            string lefts = string.Concat(Enumerable.Repeat("key LeftArrow\nwait 0.2\n", 5));
            var run = Race("wait 12\nscreen\n" + lefts + "screen\nwait 0.5\nscreen\nwait 0.5\nscreen\nkey RightArrow\nwait 0.5\nscreen\n" +
                           "key LeftArrow\nkey RightArrow\nwait 0.5\nscreen\n");
            var frames = OwnFrames(run.Output);
            // The largest move between two frames (1/15 s apart) from the n-th screen print to the next.
            float most(int n, Func<PbMessage.Location, float> axis)
            {
                int from = frames.FindLastIndex(f => f.loc.Equals(AtScreen(run, n))), to = frames.FindLastIndex(f => f.loc.Equals(AtScreen(run, n + 1)));
                return Enumerable.Range(from + 1, to - from).Max(k => axis(frames[k].loc) - axis(frames[k - 1].loc));
            }
            // Cruising: baseSpeed 180 px/s at 30 fps is 3 units a second, 0.2 between two frames.
            var start = AtScreen(run, 0);
            int i = frames.FindLastIndex(f => f.loc.Equals(start));
            Assert.Equal(0.2f, frames[i].loc.Y - frames[i - 1].loc.Y, 3);
            // The left arrow turns left, into the left wall: the hit is logged (100.8), the boat is dizzy and stays put.
            Assert.True(AtScreen(run, 1).X < start.X - 0.5f);
            int hit = run.Output.IndexOf("<- app.bus.api.sno {\"eventtype\":\"\",\"sno\":\"100.8\"", StringComparison.Ordinal);
            Assert.True(hit > 0);
            Assert.Matches("\\n  player\\n(.*\\n){5}    Dizziness\\n", run.Screen(1) + run.Screen(2));
            var after = frames.Where(f => f.at > hit).Take(11).ToList();
            Assert.True(after[10].loc.Y - after[0].loc.Y < 1f);
            // The right arrow turns right (faster than the bounce's drift), both arrows speed the boat up (bothPaddle 360 px/s).
            Assert.True(most(2, l => l.X) < 0.06f && most(3, l => l.X) > 0.08f);
            Assert.True(most(4, l => l.Y) > 0.3f);
        }

        [Fact]
        public void BelowSixtyTheQuizRetriesAndAfterTheFinishTheEndCountdownOpensTheReviewAndResendsTheCachedScore()
        {
            const string quiz = "Canvas/VoiceInteractManager/VoiceInteract(Clone)";
            var run = Race("wait 24\nsay 春眠\ntap " + quiz + "/Volume\nwait 1.2\nscreen\nwait 6\nsay 春眠不觉晓\nwait 14\n" +
                           GameRun.Irc("220", "{}", "t") + "wait 7\nscreen\ntap " + quiz + "/CloseBtn\nwait 1\nscreen\n" +
                           "tap Canvas/UIButtonParent/UIObservatePanel/evalResultBtn\nwait 1\nscreen\n", "{\"race\": {\"reportScoreFails\": 1}}");
            string o = run.Output;
            // Two of five words read: 48 points, "again", and reading starts over without a report.
            Assert.Contains("EvalResult  spine again", run.Screen(0));
            var starts = Regex.Matches(o, "<- app.bus.voiceRecoginze \\{\"content\":\"春眠不觉晓\",\"isChinese\":true,\"timeOutLength\":120,\"type\":1");
            Assert.Equal(2, starts.Count);
            var reports = Regex.Matches(o, "\\[server\\] /v1/student/puzzle/preGame/reportScore .*totalScore\":(\\d+).* -> (.*)");
            Assert.Equal(2, reports.Count);
            Assert.True(reports[0].Index > starts[1].Index);
            // The pass (90) is not saved, so it is cached; the boat goes on all the same.
            Assert.Equal("90", reports[0].Groups[1].Value);
            Assert.StartsWith("{\"stat\":0", reports[0].Groups[2].Value);
            Assert.Contains("<- app.sys.irc.evalSuccess {\"stuId\":10001,\"roomId\":\"room-801\",\"type\":1000107,\"score\":90", o);
            // After the finish the end countdown (IRC 220) starts spectating and opens the review, which sends the cache again.
            int countdown = o.IndexOf("push app.app.api.ircMessage {\"key\":\"220\"", StringComparison.Ordinal);
            Assert.True(reports[1].Index > countdown);
            Assert.StartsWith("{\"stat\":1", reports[1].Groups[2].Value);
            var review = run.Screen(1);
            Assert.Contains("EndTime  text \"倒计时：00:5", review);
            Assert.Matches("UIObservatePanel\\n(.*\\n){3}\\s+icon  image head_default_\\d\\n\\s+name  text \"小[军芳红刚丽]\"", review);
            Assert.Contains("VoiceInteract(Clone)\n      TitleText  text \"<color=#FF7D20>第</color><color=#FA5F38>1</color>", review);
            Assert.Contains("HanZi  text \"春\"", review);
            // The live ranking: the finisher first, then by distance (the robots ahead of the classmates left at the start).
            var rows = Regex.Matches(review, "Content  text \"(.+)\"").Select(m => m.Groups[1].Value).ToList();
            Assert.Equal("小明", rows[0]);
            Assert.Equal(new[] { "小军", "小芳" }, rows.Skip(1).Take(2).OrderBy(n => n));
            // Closed, then opened again from the observe panel's review button.
            Assert.DoesNotContain("VoiceInteract(Clone)", run.Screen(2));
            Assert.Contains("VoiceInteract(Clone)\n      TitleText", run.Screen(3));
            Assert.Equal(2, Regex.Matches(o, "<- app.bus.api.sno \\{[^\\n]*\"sno\":\"100.7\"[^\\n]*reading_panel").Count);
        }

        [Fact]
        public void ATapDuringTheReadyCountdownStartsNoSecondReading()
        {
            const string quiz = "Canvas/VoiceInteractManager/VoiceInteract(Clone)";
            // The microphone allowed in the settings starts the 3 s countdown; the read button is tapped a second into it
            // (a second check of the permission would raise the alert again, whose confirming tap follows).
            var run = Race("wait 22\ntap Canvas/CanvasMask/AlertPanel(Clone)/ForceSure\npush app.sys.permission {\"permissionType\":202,\"authorStatus\":3,\"actionType\":2}\n" +
                           "wait 1\ntap " + quiz + "/Volume\nwait 0.5\ntap Canvas/CanvasMask/AlertPanel(Clone)/ForceSure\nwait 4\nsay 春眠不觉晓\nwait 6\n", "{\"micPermission\": false}");
            var starts = Regex.Matches(run.Output, "<- app.bus.voiceRecoginze \\{\"content\":\"春眠不觉晓\",\"isChinese\":true,\"timeOutLength\":120,\"type\":1");
            Assert.Single(starts);
            Assert.Matches("reportScore .*\"answerNum\":1\\b", run.Output);
        }

        [Fact]
        public void TheWordsAreLaidOutWithTheirPunctuationAndTheSavedResultGivesTheReviewItsScores()
        {
            var measure = new UnityEngine.GameObject("WidthWord").AddComponent<VoiceWordItem>();
            Text(out measure.hanZiText); Text(out measure.pinYinText); Text(out measure.leftSpecialText); Text(out measure.rightSpecialText);
            var arr = new List<string> { "“", "春", "眠", "”", "，", "不", "觉", "晓", "。", "\n", "处", "处" };
            var rows = HanZiCharTools.ParseWords("chun mian bu jue xiao chu chu", "“", arr, VoiceInteractType.VoiceInteractType_Answer, false, 301, measure.gameObject);
            var words = rows.SelectMany(r => r.voiceWordslist).ToList();
            // The opening quote joins the next word; closing marks go after the word before; no pinyin taken for marks.
            Assert.Equal(new[] { "“春", "眠”，", "不", "觉", "晓。", "处", "处" }, words.Select(w => w.contentHanZi));
            Assert.Equal(new[] { "“", "", "", "", "", "", "" }, words.Select(w => w.prefixPunctuation));
            Assert.Equal("”，", words[1].suffixPunctuation);
            Assert.Equal(new[] { "chun", "mian", "bu", "jue", "xiao", "chu", "chu" }, words.Select(w => w.contentPinYin));
            // A line break starts a new row; every paragraph's first row is indented by 150.
            Assert.Equal(new[] { 5, 2 }, rows.Select(r => r.voiceWordslist.Count));
            Assert.Equal(150f, rows[1].voiceWordslist[0].location_x);
            Assert.True(words[1].location_x > words[0].location_x);
            // A mark that starts the text with no word before it (a dash) goes before the first word.
            var dashed = HanZiCharTools.ParseWords("chun mian", "“", new List<string> { "—", "春", "眠" }, VoiceInteractType.VoiceInteractType_Answer, false, 301, measure.gameObject)
                .SelectMany(r => r.voiceWordslist).ToList();
            Assert.Equal(new[] { "—春", "眠" }, dashed.Select(w => w.contentHanZi));
            Assert.Equal(new[] { "chun", "mian" }, dashed.Select(w => w.contentPinYin));

            // A review reads the scores from the result file saved for the topic, by word.
            GameConfig.plan_id = 5001;
            RecoginzeResultFile.WriteRecoginzeResultFile("{\"type\":2,\"recResult\":{\"asr_content\":{\"total_score\":62,\"nbest\":[" +
                string.Join(",", new[] { 90, 20, 90, 90, 20, 90, 90 }.Select(n => "{\"word\":\"x\",\"score\":" + n + "}")) + "]}}}", 301);
            var scored = HanZiCharTools.ParseWords("chun mian bu jue xiao chu chu", "“", arr, VoiceInteractType.VoiceInteractType_ResultReView, true, 301, measure.gameObject)
                .SelectMany(r => r.voiceWordslist).Select(w => w.score);
            Assert.Equal(new[] { 90, 20, 90, 90, 20, 90, 90 }, scored);
            Assert.All(HanZiCharTools.ParseWords("chun", "“", new List<string> { "春" }, VoiceInteractType.VoiceInteractType_ResultReView, true, 999, measure.gameObject)
                .SelectMany(r => r.voiceWordslist), w => Assert.Equal(0, w.score));
        }

        static void Text(out UnityEngine.UI.Text text) => text = new UnityEngine.GameObject("t").AddComponent<UnityEngine.UI.Text>();
    }
}
