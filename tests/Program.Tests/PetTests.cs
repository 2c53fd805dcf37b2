/*
 * Runs the PetCultivate scene through a scripted launcher and checks two things: the host and
 * server traffic written to run.Output, and the text dumps that each "screen" command produces.
 * Every test builds a newline-separated script of wait, tap, hold, push, screen and quit commands
 * and hands it to Run. run.Screen(n) is then the n-th dump in script order, counted from zero.
 * Node paths are built by appending child names to the Panel, Bar, Shop and Egg prefixes. The
 * assertions depend on the dumps' exact indentation and two-space separators, so a layout change
 * in the dump format breaks many of them.
 */
using System.Text.RegularExpressions;
using Xunit;

namespace Program.Tests
{
    /// <summary>The PetCultivate scene: the pet screen, the top bar, the shop and the egg screen, from the launcher.</summary>
    public class PetTests
    {
        /// <summary>
        /// Each prefix ends in a slash, so a child path such as "Right/FeedBtn" can be appended
        /// directly.
        /// </summary>
        const string Panel = "UIManager/Canvas/PetCultivatePanel/";
        const string Bar = "UIManager/Canvas/TopBarPanel/";

        /// <summary>
        /// Prepends "wait 3" to every script, so the scene has three seconds to load first; the
        /// times in the test comments count from the start of the run. The changes string goes into
        /// GameRun.Settings next to the scene name, which lets a test alter launch settings such as
        /// stuId.
        /// </summary>
        static GameRun.Result Run(string input, string changes = null, int timeout = 60) =>
            GameRun.Run(GameRun.Settings("PetCultivate", changes), "wait 3\n" + input, timeout);

        [Fact]
        public void OpeningShowsTheShownPetItsGuideAndATapAnimatesIt()
        {
            // Two screen commands: Screen(0) is taken before any tap, and Screen(1) after the
            // stage tap and the pet tap.
            var run = Run("screen\ntap " + Panel + "Left/Stages/Stage1\ntap CharacterManager/PetPos/pet_1_3(Clone)\nscreen\nquit\n");
            var first = run.Screen(0);
            Assert.Contains("<- app.api.lifeCycle.sceneDidLoad {\"status\":\"1\"}", run.Output);
            Assert.Contains("Name  text \"炎龙王\"", first);
            Assert.Contains("Level  text \"LV.45\"", first);
            Assert.Contains("Exp  text \"1200/1240\"", first);
            Assert.Contains("Stage3  toggle on", first);
            // \s+ is used because only the nesting of Text under Fruit is fixed, not its depth.
            Assert.Matches("Fruit\\n\\s+Text  text \"12\"", first);
            // The embedded newline and fixed indentation tie the New marker to the pet_2_1 icon,
            // not to some other cell.
            Assert.Contains("Icon  image pet_2_1\n            New", first);
            Assert.Contains("pet_1_3(Clone)  spine idle", first);
            Assert.Contains("Text  text \"点击给你的学伴精灵喂食~\"", first);
            // An earlier stage than the owned one cannot be previewed; the pet answers a tap.
            var second = run.Screen(1);
            Assert.Contains("Stage3  toggle on", second);
            Assert.Contains("\"eventtype\":\"pet_click_pet\"", run.Output);
            // The character class accepts any of three tap animations, so the test holds whichever
            // one is played.
            Assert.Matches("pet_1_3\\(Clone\\)  spine dianji[123]", second);
        }

        [Fact]
        public void AnotherLineIsSelectedPreviewedEvolvedAndShown()
        {
            // Five dumps in order: after picking the PetCell clone marked #1, after feeding, after
            // tapping Stage2, 2.5 s after evolving, and after ShowBtn. The 6 s wait before ShowBtn
            // lets the evolve tip go away.
            var run = Run("tap " + Panel + "Scroll/Content/PetCell(Clone)#1\nscreen\ntap " + Panel + "Right/FeedBtn\nwait 2\nscreen\n" +
                          "tap " + Panel + "Left/Stages/Stage2\nwait 0.1\nscreen\n" +
                          "tap " + Panel + "Left/Stages/Stage1\ntap " + Panel + "Right/StageBtn\nwait 2.5\nscreen\nwait 6\n" +
                          "tap " + Panel + "Right/ShowBtn\nwait 0.5\nscreen\nquit\n");
            // Picking a line in the list reports that pet (102) through the backpack status change
            // request before any screen is taken.
            Assert.Contains("/pet/v1/user/backpack/status/change {\"stu_id\":10001,\"dress_resource_ids\":[],\"pet_ids\":[102],\"egg_ids\":[]} -> {\"stat\":1", run.Output);
            var selected = run.Screen(0);
            Assert.Contains("Name  text \"小灵猫\"", selected);
            Assert.Contains("Exp  text \"880/920\"", selected);
            // The evolve button is absent while the pet is below the top of its band.
            Assert.DoesNotContain("StageBtn", selected);
            Assert.DoesNotContain("Icon  image pet_2_1\n            New", selected);
            // Fed to the top of its band (Lv20), the pet takes no more food: evolving is unlocked in its place.
            var top = run.Screen(1);
            Assert.Contains("Level  text \"LV.20\"", top);
            Assert.Contains("Exp  text \"待进阶\"", top);
            Assert.DoesNotContain("FeedBtn", top);
            // The button label and the gem cost line must sit directly under StageBtn, in this
            // order and at these depths.
            Assert.Contains("StageBtn\n          Text  text \"进阶\"\n          Gems  text \"<sprite name=\"diamond_2\">x2/2\"", top);
            var preview = run.Screen(2);
            Assert.Contains("Name  text \"风灵猫\"", preview);
            Assert.Contains("FeedBtn  button disabled", preview);
            Assert.Contains("pet_2_2(Clone)  spine zhihui", preview);
            // action_type 2 is the evolve request; the feeding test below sends action_type 1 to
            // the same endpoint.
            Assert.Contains("/pet/v1/pet/attribute {\"pet_id\":102,\"stu_id\":10001,\"action_type\":2,\"action_num\":1} -> {\"stat\":1", run.Output);
            // Screen(3), taken 2.5 s after the evolve tap, still shows the evolve tip.
            Assert.Contains("PetTips\n      StageUpMode", run.Screen(3));
            var shown = run.Screen(4);
            Assert.DoesNotContain("PetTips", shown);
            Assert.Contains("Text  text \"展示成功\"", shown);
            Assert.Contains("Icon  image pet_2_2\n            InUse", shown);
            Assert.Contains("Name  text \"风灵猫\"", shown);
        }

        [Fact]
        public void FeedingByTapAndHoldSpendsFoodAndRaisesTheLevel()
        {
            // The script runs a single tap, a 1 s hold and then a 2 s hold. Fruit goes 12 to 11
            // after the tap (action_num 1), then 11 to 7 after the first hold (action_num 4). The
            // second hold asks for all 7 that are left.
            var run = Run("tap " + Panel + "Right/FeedBtn\nwait 3\nscreen\nhold " + Panel + "Right/FeedBtn 1\nscreen\nwait 3\n" +
                          "hold " + Panel + "Right/FeedBtn 2\nscreen\nquit\n");
            Assert.Contains("\"action_type\":1,\"action_num\":1} -> {\"stat\":1", run.Output);
            var tapped = run.Screen(0);
            Assert.Contains("Level  text \"LV.46\"", tapped);
            Assert.Contains("LevelUp\n        Text  text \"46\"", tapped);
            Assert.Matches("Fruit\\n\\s+Text  text \"11\"", tapped);
            // While held, the top bar previews the spending; one request goes on release.
            Assert.Matches("Fruit\\n\\s+Text  text \"7\"", run.Screen(1));
            Assert.Contains("\"action_type\":1,\"action_num\":4} -> {\"stat\":1", run.Output);
            // The shortage tip in Screen(2) follows the hold that spent the last 7 fruits.
            Assert.Contains("Tips\n        Text  text \"知识果实不足\"", run.Screen(2));
            Assert.Contains("\"action_type\":1,\"action_num\":7} -> {\"stat\":1", run.Output);
            // The feed guide's step is reported, and the next step's hint follows.
            Assert.Contains("/pet/v1/user/onboarding/report {\"stu_id\":10001,\"onboarding_steps\":[5]}", run.Output);
            Assert.Contains("Text  text \"在这里可以进行装扮～\"", run.Screen(2));
        }

        [Fact]
        public void TheTopBarsNoticeIsDismissedByTheTapCatcherAndQuitClosesTheGame()
        {
            // No quit command is given; the Quit button in the top bar must end the run on its own
            // within the 30 s timeout.
            var run = Run("tap " + Bar + "Energy\nscreen\ntap " + Panel + "ClearAllResourceNotice\nscreen\ntap " + Bar + "Quit\nwait 1\n", timeout: 30);
            var notice = run.Screen(0);
            Assert.Contains("EnergyNotice", notice);
            Assert.Contains("ClearAllResourceNotice", notice);
            // No Fragments node is present, so the energy tap opens only its own notice.
            Assert.DoesNotContain("Fragments", notice);
            // Matching on "Notice" covers both EnergyNotice and the ClearAllResourceNotice
            // catcher.
            Assert.DoesNotContain("Notice", run.Screen(1));
            // The close message reports onlineTime 0, closeType 4 and the scene tag.
            Assert.Contains("<- app.api.lifeCycle.close {\"type\":1,\"onlineTime\":0,\"closeType\":4,\"sceneTag\":\"PetCultivate\"}", run.Output);
            Assert.True(run.Ended);
        }

        [Fact]
        public void TheHostsAddictionNoticeOpensTheOvertimeTipWhoseCloseQuitsWithTheOnlineTime()
        {
            // push delivers a host message into the game; the 10 s wait gives the overtime tip
            // time to appear before it is dumped.
            var run = Run("push app.sys.addiction {\"message\":\"今天玩太久了\"}\nwait 10\nscreen\ntap " + Panel + "OvertimeTips(Clone)/SureBtn\nwait 1\n", timeout: 30);
            Assert.Contains("OvertimeTips(Clone)\n        Text  text \"今天玩太久了\"", run.Screen(0));
            // The indulge request must be sent in response to the addiction push.
            Assert.Contains("/pet/v1/resource/indulge", run.Output);
            // Here onlineTime is 10, unlike the 0 in the plain quit test.
            Assert.Contains("<- app.api.lifeCycle.close {\"type\":1,\"onlineTime\":10,\"closeType\":4", run.Output);
            Assert.True(run.Ended);
        }

        [Fact]
        public void AFailedBackpackShowsTheNetworkErrorPanelWhoseRetryAsksAgain()
        {
            // The changes string switches to student 10002, whose backpack request fails, so
            // sceneDidLoad reports status "0".
            var run = Run("screen\ntap CharacterManager/ErrorCanvas/NetErrorPanel/RefreshBtn\nwait 1\nquit\n", "{\"stuId\": 10002}");
            Assert.Contains("ErrorCanvas\n    NetErrorPanel", run.Screen(0));
            Assert.Contains("<- app.api.lifeCycle.sceneDidLoad {\"status\":\"0\"}", run.Output);
            // Brackets and braces are escaped for Regex. A count of 2 means the first backpack
            // request plus exactly one from RefreshBtn.
            Assert.Equal(2, Regex.Matches(run.Output, "\\[server\\] /pet/v1/user/backpack/get \\{\"stu_id\":10002").Count);
        }
        /// <summary>
        /// The Shop and Egg prefixes serve only the tests below them.
        /// </summary>
        const string Shop = "UIManager/Canvas/ShopPanel/";
        const string Egg = "UIManager/Canvas/EggPanel/";

        [Fact]
        public void TheShopBuysSavesAndAsksBeforeLeavingAnUnsavedOutfit()
        {
            const string cell = Shop + "Scroll/Content/ShopCell(Clone)#";
            // Dumps: 0 shop open; 1 after buying cell 3 with too few coins; 2 after confirming
            // cell 2 and trying cell 3 again; 3 after changing tab, picking a cell and pressing
            // Quit; 4 after answering Yes.
            var run = Run("tap " + Bar + "DressUp\nwait 1\nscreen\ntap " + cell + "3\ntap " + Shop + "BuyBtn\nscreen\n" +
                          "tap " + cell + "2\ntap " + Shop + "BuyBtn\ntap " + Shop + "Tips/Yes\nwait 1\ntap " + cell + "3\ntap " + Shop + "BuyBtn\nscreen\n" +
                          "tap " + cell + "2\ntap " + Shop + "SaveBtn\nwait 1\n" +
                          "tap " + Shop + "Tabs/LightTab\ntap " + Shop + "Scroll/Content/ShopCell(Clone)#0\ntap " + Bar + "Quit\nscreen\n" +
                          "tap " + Shop + "Tips/Yes\nwait 0.5\nscreen\nquit\n");
            var open = run.Screen(0);
            Assert.Contains("AllowBuyTime  text \"本周可购买1次\"", open);
            Assert.Matches("StudyCoin\\n\\s+Text  text \"250\"", open);
            // The Icon's image name is empty, so the match includes the trailing space after
            // "image".
            Assert.Contains("Name  text \"星空舞台\"\n            Icon  image \n            PriceObj\n              Price  text \"200\"", open);
            // Too few coins (250 for 300): the tip, no confirm dialog.
            var poor = run.Screen(1);
            Assert.Contains("Text  text \"学习币不足\"", poor);
            Assert.DoesNotContain("确定购买吗", poor);
            // The week's one purchase spent: the tip before any price check. One buy request in all.
            Assert.Single(Regex.Matches(run.Output, "\\[server\\] /pet/v1/malls/personal/buy "));
            Assert.Contains("/pet/v1/malls/personal/buy {\"stu_id\":10001,\"resource_id\":4000007} -> {\"stat\":1", run.Output);
            var bought = run.Screen(2);
            Assert.Contains("AllowBuyTime  text \"本周可购买0次\"", bought);
            // 250 − 200 = 50 after buying the item priced 200.
            Assert.Matches("StudyCoin\\n\\s+Text  text \"50\"", bought);
            Assert.Contains("Name  text \"星空舞台\"\n            Icon  image \n            Have", bought);
            Assert.Contains("Text  text \"本周购买次数已经用完！\"", bought);
            // Saving sends one equip request that lists two resources with different resource_type
            // values for pet 101.
            Assert.Contains("/pet/v1/attribute/equip {\"resource_info\":[{\"resource_id\":4000007,\"resource_type\":9},{\"resource_id\":4000101,\"resource_type\":8}],\"pet_id\":101,\"resource_id\":0} -> {\"stat\":1", run.Output);
            Assert.Contains("Content  text \"是否要退出当前装扮？\"", run.Screen(3));
            var back = run.Screen(4);
            // After Yes, the shop closes and the pet screen is visible again.
            Assert.DoesNotContain("ShopPanel", back);
            Assert.Contains("PetCultivatePanel", back);
        }

        [Fact]
        public void AnEggFinishesByTimeThenTheNextIsIncubatedAndSpedUpToItsLastDay()
        {
            // EggCell has no #index suffix, so the tap goes to the clone matched by this bare
            // path.
            const string cell = Egg + "Scroll/Content/EggCell(Clone)";
            // Dumps: 0 egg screen open; 1 after picking the waiting egg; 2 after the 30 s wait and
            // tapping IngEgg; 3 after incubating 302; 4 after a tap and a 1.5 s hold on
            // AccelerateBtn.
            var run = Run("tap " + Bar + "Egg\nwait 1\nscreen\ntap " + cell + "\nscreen\nwait 30\ntap " + Egg + "Left/IngEgg\nscreen\n" +
                          "tap " + cell + "\ntap " + Egg + "Left/IncubationBtn\nwait 0.5\nscreen\n" +
                          "tap " + Egg + "Left/AccelerateBtn\nwait 1.5\nhold " + Egg + "Left/AccelerateBtn 1.5\nscreen\nquit\n");
            var open = run.Screen(0);
            Assert.Contains("ProgressInfo  text \"孵化中\"\n          Progress  text \"还需1小时\"", open);
            Assert.Contains("Background  image egg_bg_2\n            Arabesques  image egg_arabesque_2\n            New", open);
            // The egg screen's top bar shows no StudyCoin.
            Assert.DoesNotContain("StudyCoin", open);
            // One egg at a time: while 301 incubates, the waiting egg's incubate button is greyed.
            var waiting = run.Screen(1);
            Assert.Contains("ProgressInfo  text \"待孵化\"\n          Progress  text \"0/5\"", waiting);
            Assert.Contains("IncubationBtn  button disabled", waiting);
            // The 30 s check asks again and finds 301 hatched by the clock.
            Assert.Contains("ProgressInfo  text \"孵化成功\"", run.Screen(2));
            Assert.Contains("/pet/v1/balls/incubate {\"ball_id\":302,\"stu_id\":10001} -> {\"stat\":1", run.Output);
            var incubating = run.Screen(3);
            Assert.Contains("ProgressInfo  text \"孵化中\"\n          Progress  text \"还需5天\"", incubating);
            Assert.Contains("AccelerateBtn", incubating);
            // A tap takes a day; a hold stops at the days left (4, not the 5 the energy allows).
            Assert.Contains("/pet/v1/balls/accelerated {\"ball_id\":302,\"stu_id\":10001,\"resource_id\":1000002,\"action_num\":1} -> {\"stat\":1", run.Output);
            // 1 + 4 = 5, the five days shown in Screen(3).
            Assert.Contains("/pet/v1/balls/accelerated {\"ball_id\":302,\"stu_id\":10001,\"resource_id\":1000002,\"action_num\":4} -> {\"stat\":1", run.Output);
            var sped = run.Screen(4);
            Assert.Matches("Energy\\n\\s+Text  text \"40\"", sped);
            Assert.Contains("ProgressInfo  text \"孵化成功\"", sped);
            Assert.Contains("Text  text \"宠物蛋孵化完成\"", sped);
        }

        [Fact]
        public void HatchedEggsOpenToAGemOrANewPetAndFragmentsCompoundOnlyByFifty()
        {
            // The snippet taps the egg on stage, waits for it to open, dumps and closes the tip.
            // It is used twice, so Screen(0) and Screen(1) are the two breaks.
            const string egg = "tap CharacterManager/EggPos/Egg\nwait 10\nscreen\ntap UIManager/Canvas/PetTips/CloseButton\nwait 1\n";
            // The first 20 s wait lets egg 301 finish by the server's clock before the egg screen
            // opens. Screen(2) is the compound panel; Screen(3) is taken after reopening it.
            var run = Run("wait 20\ntap " + Bar + "Egg\nwait 1\n" + egg + egg + "tap " + Egg + "Right/CombinedBtn\nwait 1\nscreen\n" +
                          "tap " + Egg + "EggCompoundPanel(Clone)/Close\nwait 1\ntap " + Egg + "Right/CombinedBtn\nscreen\nquit\n");
            Assert.Contains("/pet/v1/user/egg/break {\"stu_id\":10001,\"egg_id\":301} -> {\"stat\":1", run.Output);
            Assert.Contains("PetName  text \"精灵重复，已生成红宝石，可用于进阶\"", run.Screen(0));
            Assert.Contains("/pet/v1/user/egg/break {\"stu_id\":10001,\"egg_id\":303} -> {\"stat\":1", run.Output);
            Assert.Contains("pet_3_1_UI(Clone)  spine idle\n      PetMode\n        PetName  text \"小玉兔\"", run.Screen(1));
            Assert.Contains("EggCompoundPanel(Clone)", run.Screen(2));
            var fewer = run.Screen(3);
            // With 10 fragments, the second compound attempt gets the shortage tip.
            Assert.Matches("Fragments\\n\\s+Text  text \"10\"", fewer);
            Assert.Contains("Text  text \"碎片数量不足\"", fewer);
            // Only the first compound reaches the server; the refused second attempt sends
            // nothing.
            Assert.Single(Regex.Matches(run.Output, "\\[server\\] /pet/v1/user/egg/compound "));
        }

        [Fact]
        public void ASpeedUpTheServerRefusesKeepsTheEnergyAndTellsWhy()
        {
            // 301 hatches by the server's clock at 20 s; the egg screen, open since 3 s, still shows it incubating.
            var run = Run("tap " + Bar + "Egg\nwait 19\ntap " + Egg + "Left/AccelerateBtn\nwait 0.5\nscreen\nquit\n");
            // stat 0 is the server's refusal of the speed-up for egg 301.
            Assert.Contains("/pet/v1/balls/accelerated {\"ball_id\":301,\"stu_id\":10001,\"resource_id\":1000002,\"action_num\":1} -> {\"stat\":0", run.Output);
            var refused = run.Screen(0);
            // The energy still shows 240 after the refused request.
            Assert.Matches("Energy\\n\\s+Text  text \"240\"", refused);
            Assert.Contains("Text  text \"这个蛋不在孵化中\"", refused);
        }

        [Fact]
        public void TheIncubateGuidesFirstStepOnTheEggButtonHasItsOwnTip()
        {
            // Same as the egg snippet in the test above, but without a screen, so only the two
            // final dumps are counted.
            const string egg = "tap CharacterManager/EggPos/Egg\nwait 10\ntap UIManager/Canvas/PetTips/CloseButton\nwait 1\n";
            // Feeding, opening and leaving dress-up, breaking both eggs and compounding finish the
            // other guide steps. The 16 s wait lets egg 301 finish before the egg screen opens.
            var run = Run("tap " + Panel + "Right/FeedBtn\nwait 3\ntap " + Bar + "DressUp\nwait 1\ntap " + Bar + "Quit\nwait 16\ntap " + Bar + "Egg\nwait 1\n" +
                          egg + egg + "tap " + Egg + "Right/CombinedBtn\nwait 1\ntap " + Egg + "EggCompoundPanel(Clone)/Close\nwait 1\nscreen\n" +
                          "tap " + Bar + "Quit\nscreen\nquit\n");
            // Feed, dress-up and compound done, eggs broken and a new one compounded: only incubating is left.
            Assert.Contains("Icon  image guid_egg\n      Text  text \"点击这里开始孵化吧~\"", run.Screen(0));
            // Screen(1), taken after leaving the egg screen, shows the top-bar egg hint.
            Assert.Contains("Icon  image guid_topegg_icon\n      Text  text \"有新的学伴精灵蛋可以孵化啦~\"", run.Screen(1));
        }
    }
}

