/*
 * Drives the BeforeClassGame scene through scripted GameRun sessions and checks the host calls and
 * server requests in the Output log, along with the rendered screen dumps. Each test builds a
 * line-based script of steps such as wait, tap, screen, push, type, say, scroll, hold, focus and
 * key. Run appends quit, and run.Screen(n) returns the dump taken by the n-th screen step. Chat
 * writes a host push line directly, while Race builds its line through GameRun.Irc. The optional
 * changes JSON alters the server seed, for example its classId, planId or answerPing. The last two
 * tests call IRCManager and EmojiUtils directly and do not run the scene.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Protocol;
using Xunit;

namespace Program.Tests
{
    /// <summary>
    /// The before-class lobby (BeforeClassGame): classmates' pets, likes, hot words, the reward box, the race entry,
    /// and its class interaction: chat, the likes barrage, the red-envelope rain, class switch, PC ping.
    /// Class 801 of the server's seed has everything to come; 802 starts in 8 s; 803's race is over; in 804 the
    /// student's group is racing.
    /// </summary>
    public class LobbyTests
    {
        /// <summary>The first-visit guide, continued by its button once it shows.</summary>
        const string Continue = "wait 2.5\ntap GuidMonkey/ContinueBtn\nwait 0.5\n";

        /// <summary>
        /// The trailing quit ends the session once the script's own steps are done; changes goes to
        /// GameRun.Settings together with the scene name.
        /// </summary>
        static GameRun.Result Run(string input, string changes = null) =>
            GameRun.Run(GameRun.Settings("BeforeClassGame", changes), input + "quit\n");

        /// <summary>A chat message (key 130) from a sender.</summary>
        static string Chat(string sender, string id, string name, string msg) =>
            "push app.app.api.ircMessage {\"key\":\"130\",\"sender\":\"" + sender + "\",\"messageInfo\":{\"chatType\":0,\"msg\":\"" + msg + "\",\"stuId\":\"" + id + "\",\"name\":\"" + name + "\"}}\n";

        /// <summary>The race message of a group: its six students with a game status.</summary>
        static string Race(string key, int group, int firstId, int status) =>
            GameRun.Irc(key, "{\"type\":" + key + ",\"planId\":5001,\"groupId\":" + group + ",\"roomId\":\"room-801-g" + group + "\",\"stuList\":[" +
                string.Join(",", new[] { 0, 1, 2, 3, 4, 5 }.Select(i => "{\"stuId\":" + (firstId + i) + ",\"gameStatus\":" + status + ",\"sortId\":" + (i + 1) + "}")) +
                "],\"gameStartTimeStamp\":" + DateTimeOffset.UtcNow.ToUnixTimeSeconds() + ",\"gameWaitTime\":10,\"batchId\":1}");

        [Fact]
        public void TheLobbyOpensWithGuideClassmatesBannerTopRanksAndRefocusResyncs()
        {
            // Screen 0 is taken at 2.5 s, while the guide still covers the lobby, and screen 1
            // comes 4 s after Continue. The focus false/true pair then leads to a second pet
            // report, which the count of 2 below checks.
            var run = Run("wait 2.5\nscreen\ntap GuidMonkey/ContinueBtn\nwait 4\nscreen\nfocus false\nfocus true\nwait 0.5\n");
            Assert.Contains("[server] /pet/v1/resource/get", run.Output);
            Assert.Contains("<- app.api.lifeCycle.sceneDidLoad {\"status\":\"1\"}", run.Output);
            var guide = run.Screen(0);
            Assert.Contains("GuidMonkey\n      ContinueBtn\n    RectMask", guide);
            Assert.DoesNotContain("StuName  text \"小红\"", guide);
            var lobby = run.Screen(1);
            Assert.DoesNotContain("GuidMonkey", lobby);
            Assert.Equal(2, Regex.Matches(run.Output, "\\[server\\] /v1/student/puzzle/preGame/pet/report").Count);
            Assert.Contains("<- app.api.lifeCycle.mesPipelineLoaded", run.Output);
            // 21 classmates: 18 seats on the first page, 3 on the second.
            Assert.Equal(21, Regex.Matches(lobby, "_UI\\(Clone\\)  spine idle\\n\\s+ItemBtn\\n\\s+StuName  text \"").Count);
            // This seat has a PetClickBtn, while the 21 seats counted above have an ItemBtn, so it
            // is not among them.
            Assert.Contains("pet_1_1_UI(Clone)  spine idle\n      PetClickBtn\n      StuName  text \"小明\"", lobby);
            Assert.Contains("NextPageBtn", lobby);
            Assert.Contains("Title  text \"本场最佳\"", lobby);
            // The top rank must hold the pet's spine, then its name, then its level, in exactly
            // this order of the hierarchy.
            Assert.Matches("RankNum1\\n\\s+PetPos\\n\\s+pet_3_1_UI\\(Clone\\)  spine idle\\n\\s+Spine\\n\\s+NumName  text \"小刚\"\\n\\s+Lv  text \"Lv.19\"", lobby);
            // RedNum is the count of red-envelope rains still to come; the rain test sees it drop
            // from 2 to 1 once a rain starts.
            Assert.Contains("RedNum  text \"2\"", lobby);
            Assert.Contains("[server] /v1/student/puzzle/pregame/honour/getTaskInfos", run.Output);
        }

        [Fact]
        public void TheGuideGoesOnByItselfOnceAndThePagesTurnToAClassmatesHotWord()
        {
            // Continue is never tapped here, yet by 13 s screen 0 already shows classmates' names.
            // The chatType 2 message from student 10022 is an emoji tag, and that student sits on
            // the page opened by NextPageBtn.
            var run = Run("wait 13\nscreen\ntap NextPageBtn\n" +
                          GameRun.Irc("130", "{\"chatType\":2,\"msg\":\"[ok]\",\"stuId\":\"10022\",\"name\":\"小悦\"}", "10022") +
                          "wait 0.2\nscreen\npush app.app.api.reloadScene {}\nwait 3\nscreen\n");
            Assert.Contains("StuName  text \"小红\"", run.Screen(0));
            var page = run.Screen(1);
            Assert.Contains("LastPageBtn", page);
            Assert.DoesNotContain("NextPageBtn", page);
            // EmojiUtils gives [ok] index 4, and it shows here as hot_word_item_5. In the emoji
            // test, [666] has index 3 and shows as hot_word_item_4, so the image number is the
            // index plus one.
            Assert.Matches("HotWords  image hot_word_item_5\\n(.*\\n)?\\s+ItemBtn\\n\\s+StuName  text \"小悦\"", page);
            var reloaded = run.Screen(2);
            // reloadScene starts the scene again, which logs lifeCycle.start a second time; the
            // reloaded lobby skips the guide.
            Assert.Equal(2, Regex.Matches(run.Output, "<- app.api.lifeCycle.start").Count);
            Assert.Contains("StuName  text \"小悦\"", reloaded);
            Assert.DoesNotContain("GuidMonkey", reloaded);
        }

        [Fact]
        public void WithoutAPlanTheLobbyOpensWithoutAReport()
        {
            // With planId 0, both lifecycle steps still run, but no pet report is sent and no
            // full-screen loader shows.
            var run = Run("wait 3\nscreen\n", "{\"planId\":0}");
            Assert.Contains("<- app.api.lifeCycle.sceneDidLoad {\"status\":\"1\"}", run.Output);
            Assert.Contains("<- app.api.lifeCycle.mesPipelineLoaded", run.Output);
            Assert.DoesNotContain("pet/report", run.Output);
            Assert.DoesNotContain("FullLoadingImg", run.Screen(0));
        }

        [Fact]
        public void ClassmatesJoinChangePetRaceAndGetLikesThatScrollAcross()
        {
            // A 10212 push adds one new classmate and changes the pet of another. A 10214 message
            // then puts group 2's six students, starting at id 10007, in game status 1. Two likes
            // follow, tapped 0.4 s apart on the same upper-left seat.
            var run = Run(Continue +
                          GameRun.Irc("10212", "{\"type\":10212,\"stuInfos\":[{\"stuId\":10030,\"name\":\"小新\",\"petInfo\":{\"petId\":1,\"resourceId\":2000033,\"level\":9,\"eqInfos\":[{\"resourceId\":4000008,\"type\":2}]},\"gameStatus\":1}," +
                              "{\"stuId\":10002,\"name\":\"小红\",\"petInfo\":{\"petId\":100002,\"resourceId\":2000022,\"level\":21,\"eqInfos\":[{\"resourceId\":4000006,\"type\":2}]}}],\"currentTop\":[]}") +
                          Race("10214", 2, 10007, 1) +
                          "wait 1.5\ntap UpLeft1/ItemBtn\nwait 0.2\ntap UpLeft1/PetPos/LikeButton\nwait 0.2\n" +
                          "tap UpLeft1/ItemBtn\nwait 0.2\ntap UpLeft1/PetPos/LikeButton\nwait 0.2\nscreen\n" +
                          GameRun.Irc("10213", "{\"type\":1,\"likeType\":1,\"fromStudent\":{\"stuId\":10002,\"name\":\"小红\"},\"toStudent\":{\"stuId\":10003,\"name\":\"小刚\"}}") +
                          "wait 0.2\nscreen\nwait 12\nscreen\n");
            var seen = run.Screen(0);
            Assert.Matches("pet_3_3_UI\\(Clone\\)  spine idle\\n\\s+ItemBtn\\n\\s+StuName  text \"小新\"\\n\\s+GameStatus", seen);
            // (The like bubble stays open over the seat first tapped, which may be hers.)
            Assert.Matches("pet_2_2_UI\\(Clone\\)  spine idle\\n(.*\\n){0,3}\\s+ItemBtn\\n\\s+StuName  text \"小红\"", seen);
            // A student named in the race message has a GameStatus node right under the name.
            Assert.Matches("StuName  text \"小强\"\\n\\s+GameStatus", seen);
            // One like goes out; the second, within a second, is refused.
            Assert.Single(Regex.Matches(run.Output, "<- app.sys.irc.like "));
            Assert.Contains("\"logType\":\"likes_click\"", run.Output);
            Assert.Contains("Text  text \"发送消息频繁，1s后重试\"", seen);
            // The liked name is matched with a one-character wildcard, because the test does not
            // fix which seat it tapped first.
            Assert.Matches("BarrageItem\\(Clone\\)\\n\\s+BarrageBg  image barrage_bg_1\\n\\s+content  text \"我给小.点了一个赞\"", seen);
            // The pushed 10213 like between two classmates also joins the barrage; 12 s later
            // every barrage item has scrolled off.
            Assert.Contains("content  text \"小红给小刚点了一个赞\"", run.Screen(1));
            Assert.DoesNotContain("BarrageItem", run.Screen(2));
        }

        [Fact]
        public void AClassmatesNewLightPlateShowsAndHidesAgainAfterTheFirstOneHid()
        {
            // Light must be an image just above the PetPos and seat of student 10002, at most two
            // lines before its ItemBtn.
            const string Light = "Light  image [^\\n]*\\n\\s+PetPos\\n(.*\\n){0,2}\\s+ItemBtn\\n\\s+StuName  text \"小红\"";
            // No plate shows at 9.5 s after the guide. The 10212 push then gives student 10002 a
            // second equipment entry, whose plate shows 1.5 s later and is gone again after 9 more
            // seconds.
            var run = Run(Continue + "wait 9.5\nscreen\n" +
                          GameRun.Irc("10212", "{\"type\":10212,\"stuInfos\":[{\"stuId\":10002,\"name\":\"小红\",\"petInfo\":{\"petId\":100002,\"resourceId\":2000021,\"level\":12,\"eqInfos\":[{\"resourceId\":4000006,\"type\":2},{\"resourceId\":4000101,\"type\":2}]}}],\"currentTop\":[]}") +
                          "wait 1.5\nscreen\nwait 9\nscreen\n");
            Assert.DoesNotMatch(Light, run.Screen(0));
            Assert.Matches(Light, run.Screen(1));
            Assert.DoesNotMatch(Light, run.Screen(2));
        }

        [Fact]
        public void TheBoxOpensOnATapAndAClassSwitchGivesTheCompensationThenQuits()
        {
            // The box is tapped 2 s after the guide, screen 1 is taken 0.5 s later and screen 2
            // another 3 s later. A 102 class switch then brings screen 3, and the game quits
            // within the final 4 s.
            var run = Run(Continue + "wait 2\nscreen\ntap PetBoxPanel/Box\nwait 0.5\nscreen\nwait 3\nscreen\n" +
                          GameRun.Irc("102", "{}") + "wait 1\nscreen\nwait 4\n");
            Assert.Contains("PetBoxPanel\n    Box  spine", run.Screen(0));
            // The signbox body carries the seed's student, class and plan with bizId 2; a reply of
            // stat 1 counts as a successful open, as the reload test relies on.
            Assert.Contains("/honour/signbox {\"stuId\":10001,\"classId\":801,\"planId\":5001,\"bizId\":2} -> {\"stat\":1", run.Output);
            Assert.Contains("\"logType\":\"submit\",\"Interactionid\":\"\",\"type\":1,\"ex\":\"Y\",\"extra\":{\"type\":\"1\"", run.Output);
            var rewards = run.Screen(1);
            Assert.Contains("Num  text \"知识果实+3\"", rewards);
            Assert.Contains("Num  text \"学习币+20\"", rewards);
            Assert.Contains("Num  text \"能量+10\"", rewards);
            Assert.DoesNotContain("PetBoxPanel", run.Screen(2));
            Assert.Contains("Num  text \"能量+20\"", run.Screen(3));
            // closeType 3 follows a 102 class switch, while the 221 dismissal in the countdown
            // test closes with closeType 2.
            Assert.Contains("<- app.api.lifeCycle.close {\"type\":2,\"onlineTime\":0,\"closeType\":3,\"sceneTag\":\"BeforeClassGame\"}", run.Output);
            Assert.True(run.Ended);
        }

        [Fact]
        public void AClassSwitchAfterAReloadOpensTheBoxOnceAndAFailedOpenClosesTheBox()
        {
            var run = Run(Continue + "push app.app.api.reloadScene {}\nwait 1\n" + GameRun.Irc("102", "{}") +
                          "wait 2\nscreen\ntap PetBoxPanel/Box\nwait 0.3\nscreen\n");
            // Only the lobby shown opens the box on the switch, not the one the reload replaced; the box's own open then fails.
            Assert.Equal(2, Regex.Matches(run.Output, "/honour/signbox \\{").Count);
            Assert.Single(Regex.Matches(run.Output, "/honour/signbox \\{.*\\} -> \\{\"stat\":1"));
            // Screen 0 is 2 s after the switch, and the box panel is still up, as it is before a
            // tap in the box test.
            Assert.Contains("PetBoxPanel\n    Box  spine", run.Screen(0));
            // The failed open closes the empty box panel.
            Assert.DoesNotContain("PetBoxPanel", run.Screen(1));
        }

        [Fact]
        public void TheClassCountsDownToItsStartWithNoRainAndADismissalQuits()
        {
            // Class 802 is seeded, and the guide never shows. A tap on IconRoot at 1 s shows the
            // rain's end state and its toast; screens at about 4.2 s and 6.6 s catch the
            // CountDown321 and BeginClass stages.
            var run = Run("wait 1\ntap IconRoot\nwait 0.2\nscreen\nwait 3\nscreen\nwait 2.4\nscreen\n" + GameRun.Irc("221", "{}") + "wait 1\n", "{\"classId\":802}");
            var first = run.Screen(0);
            Assert.DoesNotContain("GuidMonkey", first);
            Assert.Contains("RedTime  text \"已结束\"", first);
            Assert.Contains("Text  text \"奖励发放完毕，下次早点来哦\"", first);
            Assert.Contains("CountDown\n      CountDown321", run.Screen(1));
            Assert.Contains("CountDown\n      BeginClass", run.Screen(2));
            // Nothing to compensate: the dismissal (221) closes the game.
            Assert.Contains("{\"boxList\":[]}", run.Output);
            Assert.Contains("<- app.api.lifeCycle.close {\"type\":2,\"onlineTime\":0,\"closeType\":2,", run.Output);
        }

        [Fact]
        public void TheRaceStartWaitsForTheBoxToCloseThenLoadsTheRace()
        {
            // Race 10214 for group 1 starts at id 10001, so it covers ids 10001 to 10006. It
            // arrives 2 s after the guide, while the box panel is still open.
            var run = Run(Continue + "wait 2\n" + Race("10214", 1, 10001, 1) + "wait 1.5\nscreen\nwait 6\nscreen\n");
            var waiting = run.Screen(0);
            Assert.Contains("PetBoxPanel", waiting);
            // Only the prefix 00:0 is matched, so any remaining time under ten seconds passes.
            Assert.Contains("Title  text \"闯关进行中：00:0", waiting);
            Assert.Contains("\"sno\":\"103\",\"stable\":\"\",\"logType\":\"click\"", run.Output);
            var race = run.Screen(1);
            // Loading the race removes the lobby's MainPetPanel and brings in RaceGameManager.
            Assert.DoesNotContain("MainPetPanel", race);
            Assert.Contains("RaceGameManager", race);
        }

        [Fact]
        public void TheRaceEntryButtonOfARacingGroupLoadsTheRace()
        {
            // In class 804, JumpToGame shows PetIcon pet_1_1, the pet on the PetClickBtn seat in
            // the first test; a tap loads the race within 1 s.
            var run = Run(Continue + "screen\ntap JumpToGame\nwait 1\nscreen\n", "{\"classId\":804}");
            Assert.Contains("JumpToGame\n      PetIcon  image pet_1_1", run.Screen(0));
            Assert.Contains("RaceGameManager", run.Screen(1));
        }

        [Fact]
        public void TheRaceOverToastWaitsForTheBoxAndTheGroupsEndHidesTheEntry()
        {
            // Class 803 is seeded: 8 s after the guide the race-over toast shows without the box
            // panel, and 2.5 s later it is gone.
            var over = Run(Continue + "wait 8\nscreen\nwait 2.5\nscreen\n", "{\"classId\":803}");
            Assert.Contains("RaceGameEndToast\n    Text  text \"本场闯关已结束\"", over.Screen(0));
            Assert.DoesNotContain("PetBoxPanel", over.Screen(0));
            Assert.DoesNotContain("RaceGameEndToast", over.Screen(1));
            // A 10215 message with status 2 for group 1, which includes student 10003, ends that
            // group's race. The GameStatus node under that student's name disappears, and so does
            // the JumpToGame entry.
            var ended = Run(Continue + "screen\n" + Race("10215", 1, 10001, 2) + "wait 1.5\nscreen\n", "{\"classId\":804}");
            Assert.Matches("StuName  text \"小刚\"\\n\\s+GameStatus", ended.Screen(0));
            var lobby = ended.Screen(1);
            Assert.DoesNotContain("JumpToGame", lobby);
            Assert.DoesNotMatch("StuName  text \"小刚\"\\n\\s+GameStatus", lobby);
        }

        [Fact]
        public void IncomingChatShowsHidesAndTheWholeHistoryOnHover()
        {
            // Two messages show together, and after 5.5 s the window hides. A third message then
            // shows alone, and holding the Scroll brings back the whole history.
            var run = Run(Continue + Chat("t_801", "0", "王老师", "同学们好") + Chat("10002", "10002", "小红", "老师好") + "wait 0.2\nscreen\nwait 5.5\nscreen\n" +
                          Chat("10003", "10003", "小刚", "我来了") + "wait 0.2\nscreen\nhold ChatWindow/Scroll 0.2\nscreen\n" +
                          Chat("10004", "10004", "小雪", "1") + Chat("10005", "10005", "小燕", "2") + "scroll ChatWindow/Scroll 2\n" + Chat("10006", "10006", "小军", "3") +
                          "wait 0.2\nscreen\ntap ChatWindow/RemindNumBg\nscreen\n" + Chat("10007", "10007", "小丽", "4") + "wait 0.2\nscreen\n");
            var shown = run.Screen(0);
            // The teacher's line, sent with sender t_801 and stuId 0, gets the chat_role_t image
            // and a prefix of seven U+00A0 spaces before the name.
            Assert.Contains("Role  image chat_role_t\n                  Content  text \"\u00A0\u00A0\u00A0\u00A0\u00A0\u00A0\u00A0王老师:同学们好\"", shown);
            Assert.Contains("Content  text \"小红:老师好\"", shown);
            // After 5.5 s without messages, the window no longer contains its Scroll.
            Assert.DoesNotMatch("ChatWindow\\n\\s+Scroll", run.Screen(1));
            var latest = run.Screen(2);
            Assert.Contains("Content  text \"小刚:我来了\"", latest);
            Assert.DoesNotContain("小红:老师好", latest);
            var history = run.Screen(3);
            Assert.Contains("小红:老师好", history);
            Assert.Contains("小刚:我来了", history);
            // Scrolled up, new messages count on the unread badge; a tap on it brings the newest into view, so the next one adds no badge.
            Assert.Contains("RemindNum  text \"1条新消息\"", run.Screen(4));
            Assert.DoesNotContain("条新消息", run.Screen(5));
            var next = run.Screen(6);
            Assert.DoesNotContain("条新消息", next);
            // The last Content match is the newest message, so messages are appended at the end of
            // the list.
            Assert.Equal("小丽:4", Regex.Matches(next, "Content  text \"(.+)\"").Last().Groups[1].Value);
        }

        [Fact]
        public void TheUnreadBadgeShowsTheWholeHistoryAndTheNextMessageKeepsIt()
        {
            // Five messages arrive after the chat hides, then the list is scrolled up, then one
            // more arrives; only that last message counts on the badge.
            var run = Run(Continue + Chat("t_801", "0", "王老师", "同学们好") + Chat("10002", "10002", "小红", "老师好") + "wait 5.5\n" +
                          Chat("10003", "10003", "小刚", "1") + Chat("10004", "10004", "小雪", "2") + Chat("10005", "10005", "小燕", "3") +
                          Chat("10006", "10006", "小军", "4") + Chat("10007", "10007", "小丽", "5") + "scroll ChatWindow/Scroll 2\n" +
                          Chat("10008", "10008", "小燕", "6") + "wait 0.2\nscreen\ntap ChatWindow/RemindNumBg\nscreen\n" +
                          Chat("10009", "10009", "小杰", "7") + "wait 0.2\nscreen\n");
            // Messages since the chat last hid, scrolled up: the badge counts the new one.
            Assert.DoesNotContain("小红:老师好", run.Screen(0));
            Assert.Contains("RemindNum  text \"1条新消息\"", run.Screen(0));
            // A tap on it shows the whole history, and the next message is added to that history.
            Assert.Contains("小红:老师好", run.Screen(1));
            var next = run.Screen(2);
            Assert.Contains("王老师:同学们好", next);
            Assert.Contains("小红:老师好", next);
            // After the tap on the badge, the next message is still the last one in the full
            // history.
            Assert.Equal("小杰:7", Regex.Matches(next, "Content  text \"(.+)\"").Last().Groups[1].Value);
        }

        [Fact]
        public void EmojiTypedAndSpokenMessagesGoOutComeBackAndTheTeacherCanCloseChat()
        {
            // The order is: an emoji, then a text tap within the 3 s cooldown (screen 0), then 45
            // typed characters sent with Return, then speech sent with Send. After that comes a
            // say with no words, then a 103 push that closes chat, and finally a tap on
            // clearScreen.
            var run = Run(Continue + "tap ChatWindow/BottomIcons/emoji\ntap EmojiWindow/Emoji4\nwait 0.2\ntap ChatWindow/BottomIcons/text\nwait 0.1\nscreen\n" +
                          "wait 3.5\ntap ChatWindow/BottomIcons/text\nwait 0.2\nscreen\ntype ChatPcInput(Clone)/TextRoot/Content " + new string('好', 45) + "\nscreen\n" +
                          "key Return\nwait 3.5\ntap ChatWindow/BottomIcons/audio\nwait 0.2\nsay 我准备好上课了\nscreen\nwait 1.5\nscreen\n" +
                          "tap ChatPcInput(Clone)/TextRoot/Send\nwait 3.5\ntap ChatWindow/BottomIcons/audio\nwait 0.2\nsay\nwait 0.2\nscreen\ntap ChatPcInput(Clone)/TextRoot/Send\n" +
                          "tap ChatPcInput(Clone)/TextRoot/Cancel\n" + GameRun.Irc("103", "{\"type\":\"1\",\"open\":false}") +
                          "wait 0.2\nscreen\ntap ChatWindow/BottomIcons/clearScreen\nwait 0.2\nscreen\n");
            // Emoji: sent, echoed as mine (on my pet too), then a 3 s cooldown.
            Assert.Contains("<- app.sys.irc.chat {\"chatType\":2,\"msg\":\"[666]\",\"stuId\":10001}", run.Output);
            var emoji = run.Screen(0);
            Assert.Contains("Content  text \"我:\"\n                  Emoji  image emoji_4", emoji);
            Assert.Contains("HotWord  image hot_word_item_4", emoji);
            Assert.Contains("Text  text \"3秒后才能再次点击!\"", emoji);
            // Typed: the send button waits for text; 40 characters at most; Enter sends.
            Assert.Contains("Send  image chat_send_off | button disabled", run.Screen(1));
            var typed = run.Screen(2);
            Assert.Contains("Size  text \"(40/40)\"", typed);
            Assert.Contains("Send  image chat_send_on\n", typed);
            // Of 45 characters typed, 40 are kept, so the counter reads (40/40) and exactly those
            // 40 are sent.
            Assert.Contains("<- app.sys.irc.chat {\"chatType\":0,\"msg\":\"" + new string('好', 40) + "\",\"stuId\":10001}", run.Output);
            // Spoken: the partial text, then the final one to send.
            Assert.Matches("VoiceIng\\n\\s+EffectUI\\n\\s+VoiceEffect  spine idle\\n\\s+Content  input \"我准备好\"", run.Screen(3));
            Assert.Contains("Content  input \"我准备好上课了\"", run.Screen(4));
            Assert.Contains("<- app.sys.irc.chat {\"chatType\":0,\"msg\":\"我准备好上课了\",\"stuId\":10001}", run.Output);
            Assert.Contains("Content  text \"我:我准备好上课了\"", run.Screen(5));
            // Nothing heard: an error tip, and an empty box cannot be sent.
            Assert.Contains("Text  text \"语音识别异常\"", run.Screen(5));
            Assert.Contains("Send  button disabled", run.Screen(5));
            // No chat with an empty msg is ever logged.
            Assert.DoesNotContain("\"msg\":\"\"", run.Output);
            // The teacher closes chat: the input buttons are off; clearing the screen hides them.
            var closed = run.Screen(6);
            Assert.Contains("emoji  button disabled", closed);
            Assert.Contains("audio  button disabled", closed);
            var cleared = run.Screen(7);
            Assert.Contains("clearScreen  image chat_clear_on", cleared);
            Assert.DoesNotContain("audio  button", cleared);
        }

        [Fact]
        public void TheRedEnvelopeRainCountsDownFallsIsCaughtAndSettled()
        {
            // Six rounds, 0.6 s apart, each tap a falling envelope and then its award icon, during
            // the rain that starts about 27.5 s after the guide.
            string taps = string.Concat(Enumerable.Repeat("tap RedRainFalls/RedWarItem(Clone)/RedIcon\ntap RedRainFalls/RedWarItem(Clone)/AwardIconSprite\nwait 0.6\n", 6));
            var run = Run(Continue + "screen\nwait 27.5\n" + taps + "screen\nwait 3.6\nscreen\nwait 3.5\nscreen\n" +
                          "wait 225\ntap RedRainFalls/RedWarItem(Clone)/RedIcon\nwait 15\nscreen\ntap IconRoot\nwait 0.2\nscreen\n");
            var before = run.Screen(0);
            Assert.Contains("RedNum  text \"2\"", before);
            Assert.Matches("RedTime  text \"00:(1\\d|20)\"", before);
            var rain = run.Screen(1);
            Assert.Contains("RedRainRoot\n            RedRainFalls\n              RedWarItem(Clone)", rain);
            Assert.Contains("RedNum  text \"1\"", rain);
            // petChange settles the catch as two resources; their counts are captured here, must
            // add up to more than zero, and must match the result page.
            var settled = Regex.Match(run.Output, "/honour/petChange \\{\"stuId\":10001,\"classId\":801,\"planId\":5001,\"bizId\":2,\"rewordInfos\":\\[\\{\"resourceId\":\"1000001\",\"num\":(\\d+),\"idx\":0\\},\\{\"resourceId\":\"1000003\",\"num\":(\\d+),\"idx\":0\\}\\],\"index\":0\\} -> \\{\"stat\":1");
            Assert.True(settled.Success);
            Assert.True(int.Parse(settled.Groups[1].Value) + int.Parse(settled.Groups[2].Value) > 0);
            var result = run.Screen(2);
            Assert.Contains("Num  text \"知识果实+" + settled.Groups[1].Value + "\"", result);
            Assert.Contains("Num  text \"学习币+" + settled.Groups[2].Value + "\"", result);
            Assert.Contains("\"eventtype\":\"Classred_rain\",\"sno\":\"100.3\",\"stable\":\"1\",\"logType\":\"click\",\"Interactionid\":\"\",\"type\":0,\"ex\":\"Y\"", run.Output);
            var after = run.Screen(3);
            Assert.DoesNotContain("RewardResult(Clone)", after);
            Assert.DoesNotContain("WarRoot", after);
            // After the result closes, the icon counts down 3 to 4 minutes to the next rain; the
            // 225 s wait then reaches it.
            Assert.Matches("RedTime  text \"0[34]:\\d\\d\"", after);
            // After the last rain's result the icon shows the end, and a tap on it says so.
            var last = run.Screen(4);
            Assert.Contains("RedTime  text \"已结束\"", last);
            Assert.DoesNotContain("RewardResult", last);
            Assert.Contains("Text  text \"奖励发放完毕，下次早点来哦\"", run.Screen(5));
            // The PC ping was answered every 5 s all along.
            Assert.Contains("<- app.api.pc.ping {\"ackNum\":8}", run.Output);
        }

        [Fact]
        public void AClassSwitchDuringARainStopsItBeforeItsSettlement()
        {
            // The switch comes with two or three of the rain's eight seconds left; its compensation page closes 3 s later and quits.
            var run = Run(Continue + "wait 31.5\nscreen\n" + GameRun.Irc("102", "{}") + "wait 4\n");
            // The countdown shows 2 or 3 s left when the switch arrives.
            Assert.Matches("CountDownTimeRoot\\n\\s+time  text \"[23]\"", run.Screen(0));
            Assert.Contains("/honour/honourCompensate", run.Output);
            Assert.Contains("<- app.api.lifeCycle.close {\"type\":2,\"onlineTime\":0,\"closeType\":3,", run.Output);
            // There is no petChange request, so the interrupted rain is never settled; only the
            // compensation request goes out.
            Assert.DoesNotContain("/honour/petChange", run.Output);
        }

        [Fact]
        public void WithoutThePcsAnswerToItsPingTheGameQuits()
        {
            // With answerPing false, the first ping logs ackNum 0, and by 5.5 s the game has quit.
            var run = Run("wait 4.5\nscreen\nwait 1\nscreen\n", "{\"answerPing\":false}");
            Assert.Contains("<- app.api.pc.ping {\"ackNum\":0}", run.Output);
            // Splitting on the ApplicationQuit line gives 2 parts exactly when that line occurs
            // once.
            Assert.Equal(2, Regex.Split(run.Output, "(?m)^ApplicationQuit$").Length);
            Assert.True(run.Ended);
        }

        /// <summary>Each IRC key of a host push reaches its listeners as the event and payload they cast to.</summary>
        [Theory]
        [InlineData("130", GameEvent.IrcChatNativeToUnity, typeof(ircmessage_sc_chat))]
        [InlineData("10213", GameEvent.IrcLikeNativeToUnity, typeof(ircmessage_sc_like_bean))]
        [InlineData("103", GameEvent.IrcClose_Chat, typeof(ircmessage_sc_close_chat_bean))]
        [InlineData("102", GameEvent.IrcClassSwitchNativeToUnity, typeof(ircmessage_sc_class_switch))]
        [InlineData("221", GameEvent.IrcClassSwitchNativeToUnity, typeof(ircmessage_sc_class_switch))]
        [InlineData("10212", GameEvent.RefreshBeforeClassStudents, typeof(ircmessage_sc_students))]
        [InlineData("10214", GameEvent.RaceGameLogic, typeof(ircmessage_sc_game))]
        [InlineData("10215", GameEvent.GetIRCEndGameTimeEnd, typeof(ircmessage_sc_game))]
        [InlineData("1000106", GameEvent.RaceDestroyCoin, typeof(irc_message_coin))]
        [InlineData("1000107", GameEvent.RaceOtherPlayerEvalSucceed, typeof(irc_message_evalSucceed))]
        [InlineData("100010218", GameEvent.RaceIrcOnlineState, typeof(irc_online_status))]
        [InlineData("100010215", GameEvent.RaceFrameSynchronize, typeof(irc_message_frame))]
        public void EachIrcKeyReachesItsEventWithThePayloadItsListenersCast(string key, GameEvent gameEvent, Type payload)
        {
            var got = new List<object>();
            Action<List<object>> listener = data => got.Add(data[0]);
            EventManager.instance.AddEvent(gameEvent, listener);
            // One body with both stuId and groupId serves every payload type, and both 102 and 221
            // map to the class switch event. The listener is removed at once so that later tests
            // on the shared bus do not see it.
            MonoSinglton<IRCManager>.Instance.ReceivedMessage("{\"key\":\"" + key + "\",\"sender\":\"t_801\",\"messageInfo\":{\"stuId\":10002,\"groupId\":1}}");
            EventManager.instance.RemoveEventFunc(gameEvent, listener);
            // Single means the key raised its event exactly once, and IsType requires the exact
            // payload class, not a subclass.
            Assert.Single(got);
            Assert.IsType(payload, got[0]);
        }

        [Fact]
        public void EmojiTagsAndTheirIndexesMapBothWays()
        {
            var tags = new[] { "[加油]", "[1]", "[2]", "[666]", "[ok]", "[捂脸哭]" };
            for (int i = 0; i < tags.Length; i++)
            {
                // Indexes 0 to 5 and their tags map to each other in this order.
                Assert.Equal(tags[i], BeforeClassGame.Interaction.utils.EmojiUtils.parseEmojiIndexToContent(i));
                Assert.Equal(i, BeforeClassGame.Interaction.utils.EmojiUtils.parseEmojiContentToIndex(tags[i]));
            }
            // Index 6, one past the last tag, gives an empty string.
            Assert.Equal("", BeforeClassGame.Interaction.utils.EmojiUtils.parseEmojiIndexToContent(6));
            // An unknown tag gives 0, the same index as the first tag, so a result of 0 alone does
            // not tell a match from a miss.
            Assert.Equal(0, BeforeClassGame.Interaction.utils.EmojiUtils.parseEmojiContentToIndex("[?]"));
        }
    }
}
