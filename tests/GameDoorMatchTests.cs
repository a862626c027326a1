using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json.Nodes;
using System.Threading;
using StandIn;
using UnityEngine;
using Xunit;
using static Play;

/// <summary>GameDoor: practice and formal matches.</summary>
public class GameDoorMatchTests
{
    /// <summary>
    /// Path prefixes of the message box, main screen, match list, practice detail and formal
    /// detail; assertions match screen lines of the form path: Type "text" under these prefixes.
    /// </summary>
    const string Box = "UICanvas/dlgMsgBox/bg/";
    const string Main = "UICanvas/dlguimain/bg2/";
    const string List = "UICanvas/dlgsaishilibiao/";
    const string Lxs = "UICanvas/dlglianxisai/bg/";
    const string Zss = "UICanvas/dlgzhengshisai/bg/";


    /// <summary>The answer button holding the right answer of the question on the screen.</summary>
    static string RightAnswer(string dialog)
    {
        // Takes the first screen line that starts with this dialog's question path and keeps the
        // text after the first Text " with the closing quote trimmed; First throws if no question
        // is on screen.
        string q = Screen().Split('\n').First(l => l.StartsWith("UICanvas/" + dialog + "/bg/question: Text ")).Split("Text \"")[1].TrimEnd('"');
        // Every bank in the server's question file is searched, so the caller need not know which
        // bank the question was drawn from.
        var banks = JsonNode.Parse(File.ReadAllText(Path.Combine(Play.Server.DataDir, "gamedoor-questions.json")))["banks"].AsObject();
        // Bank entries store their text with a T: prefix, so a question reading X matches content
        // T:X; a question found in no bank makes First throw.
        JsonNode found = banks.SelectMany(b => b.Value.AsArray()).First(x => (string)x["content"] == "T:" + q);
        // The correct field is used as the answer button's number, so correct 3 on dlggameanswer
        // gives click UICanvas/dlggameanswer/bg/answer3.
        return "click UICanvas/" + dialog + "/bg/answer" + (int)found["correct"];
    }

    /// <summary>
    /// Opens the match list from the given button, then the match in row slot, and returns once the
    /// detail's countdown text is on screen; the default button is the main screen's practice
    /// button, and the formal test passes the formal screen's practice button instead.
    /// </summary>
    static void OpenPractice(int slot, string button = Main + "Group_Middle/lianxisai")
    {
        Play.Do("click " + button);
        // Waiting for the list's back button keeps the row click from being sent before the list
        // has been built.
        Play.WaitFor(List + "btn_fanhui");
        Play.Do("click " + List + "item" + slot + "/item");
        Play.WaitFor(Lxs + "text_daojishi");
    }

    /// <summary>
    /// Role 1 is shown a price dialog closed by its close button; role 2 gets a message box
    /// instead, dismissed with ButtonSure.
    /// </summary>
    [Theory]
    [InlineData(1, "6元")]
    [InlineData(2, "下周解锁《进阶测评》")]
    public void PracticeListLocksBanksNotBoughtAndOffersTheUnlock(int role, string shown)
    {
        Play.StartGameDoorAs(Id("list"), u => u.Role = role);
        // A failed config fetch takes the waiting box away and shows the network error; the next visit asks again.
        Play.DoWhileFailing("static.galvimex.example/torrario_matches.json", "click " + Main + "Group_Middle/lianxisai", "wait 1");
        // After the failed fetch the loading text must be gone and the network error shown; the
        // retry after ButtonSure must then load the list.
        Assert.DoesNotContain("正在加载赛题列表", Screen());
        Assert.Contains("网络连接错误", Screen());
        Play.Do("click " + Box + "ButtonSure", "click " + Main + "Group_Middle/lianxisai");
        string screen = Play.WaitFor(List + "btn_fanhui");
        // Row 1 shows its icon, row 2 has no unlock button, row 3 offers one, and rows 6 and 10
        // carry the lock image.
        Assert.Contains(List + "item1/icon: Image gxp/match1", screen);
        Assert.DoesNotContain(List + "item2/jiesuo", screen);
        Assert.Contains(List + "item3/jiesuo: Button", screen);
        Assert.Contains(List + "item6/suo", screen);
        Assert.Contains(List + "item10/suo", screen);
        Play.Do("click " + List + "item3/jiesuo");
        Assert.Contains(shown, Screen());
        // Each role closes the dialog it was shown; leaving the list must bring back the main
        // screen with its practice button.
        Play.Do("click " + (role == 1 ? "UICanvas/dlgjiesuo/bg/close" : Box + "ButtonSure"), "click " + List + "btn_fanhui");
        Assert.DoesNotContain(List, Screen());
        Assert.Contains(Main + "Group_Middle/lianxisai", Screen());
    }

    [Fact]
    public void PracticeDetailCountsDownRanksAndPaysClaimedRewards()
    {
        string id = Id("rank"), rival = Id("rival");
        // This account starts with 50 coins, the figure the claimed reward is added to below.
        var me = Play.GameDoorAccount(id, u => u.Res["money"] = 50);
        var other = Play.GameDoorAccount(rival);
        // The rival saves nine scores of 5 and this account five, so the board reads 45 and 25 and
        // this account ranks 2.
        foreach (var (user, times) in new[] { (other, 9), (me, 5) })
            for (int i = 0; i < times; i++)
                Play.Post("game.galvimex.example/match/score/save", "uid", user.Id.ToString(), "matchid", "101", "score", "5");
        Play.StartGameDoorAs(id);
        OpenPractice(1);
        string screen = Play.WaitFor("itemcopy1/score");
        // The countdown must show 100 to 199 hours with minutes and seconds each in 00 to 59.
        Assert.Matches(@"text_daojishi: Text ""1[0-9]{2}:[0-5][0-9]:[0-5][0-9]""", screen);
        Assert.Contains("itemcopy0/name: Text \"选手" + rival + "\"", screen);
        Assert.Contains("itemcopy0/score: Text \"45\"", screen);
        Assert.Contains("itemcopy1/score: Text \"25\"", screen);
        Assert.Contains(Lxs + "text_paiming: Text \"2\"", screen);
        Play.Do("click " + Lxs + "paihangbang_bg/gotoreward");
        string rewards = Lxs + "jiangli_bg/Scroll View/Viewport/Content/";
        // Row 0's reward can be claimed (jiangli_lingqu image) while row 1's shows award2;
        // claiming row 0 then turns its image into award1.
        screen = Play.WaitFor("lingqu: Image jiangli_lingqu");
        Assert.Contains(rewards + "itemcopy0/lingqu: Image jiangli_lingqu", screen);
        Assert.Contains(rewards + "itemcopy1/lingqu: Image award2", screen);
        Play.Do("click " + rewards + "itemcopy0/lingqu", "click UICanvas/dlgtishi/button");
        screen = Play.WaitFor("itemcopy0/lingqu: Image award1");
        Assert.Contains(rewards + "itemcopy0/lingqu: Image award1", screen);
        // The claim adds 20 coins: 50 becomes 70, both on the detail's counter and in the server
        // account.
        Assert.Contains(Lxs + "text_1: Text \"70\"", screen);
        Assert.Equal(70, me.Res["money"]);

        // Back and in again at once: one countdown, not two, runs.
        Play.Do("click " + Lxs + "btn_fanhui", "click " + List + "item1/item", "wait 1");
        // Reads the countdown line just after re-entering, then again after a 4 s wait.
        string before = Screen().Split('\n').First(l => l.Contains("text_daojishi"));
        Play.Do("wait 4");
        // Turns "h:m:s" into seconds by folding the parts left to right, so 123:04:05 gives
        // (123·60+4)·60+5 = 443045.
        TimeSpan left(string line) => TimeSpan.FromSeconds(line.Split('"')[1].Split(':').Select(int.Parse).Aggregate((a, b) => a * 60 + b));
        // A single timer drops about 4 s in the 4 s wait; a second one running as well would
        // roughly double the drop and fall outside 3 to 5.
        Assert.InRange((left(before) - left(Screen().Split('\n').First(l => l.Contains("text_daojishi")))).TotalSeconds, 3, 5);

        // In again while the server is slow: the waiting box stays until all three answers have come.
        Play.Do("click " + Lxs + "btn_fanhui");
        // The helper thread signals only once it holds the server lock, so the click below surely
        // meets a stalled server; the lock is kept for 1.5 s.
        var held = new ManualResetEventSlim();
        var slow = new Thread(() => { lock (Play.Server) { held.Set(); Thread.Sleep(1500); } });
        slow.Start();
        held.Wait();
        // Half a second in, the server is still locked, so the initializing box must still be up.
        Play.Do("click " + List + "item1/item", "wait 0.5");
        Assert.Contains("正在初始化赛事信息", Screen());
        // Joining makes sure the lock is released before the test ends, so later server calls are
        // not stalled.
        slow.Join();
    }

    [Fact]
    public void EndedPracticeShowsZeroAndTheClosedOverlay()
    {
        // Match 102's window is set to have run for a week and ended a minute ago.
        long now = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
        Play.Server.SetGameDoorMatchWindow(102, now - 7 * 86400, now - 60);
        try
        {
            Play.StartGameDoorAs(Id("ended"));
            OpenPractice(2);
            // An ended match shows 00:00:00 and the closed overlay button btn_kaishibisai2.
            Assert.Contains(Lxs + "text_daojishi: Text \"00:00:00\"", Play.WaitFor("00:00:00"));
            Assert.True(Shown(Lxs + "btn_kaishibisai2"));

            // A match that ends while its detail is open closes its start button too.
            Play.Server.SetGameDoorMatchWindow(102, now - 86400, DateTimeOffset.UtcNow.ToUnixTimeSeconds() + 30);
            Play.StartGameDoorAs(Id("ending"));
            OpenPractice(2);
            // With the end 30 s ahead the overlay starts hidden; WaitFor's 40 s limit covers the
            // countdown reaching zero, after which the overlay must show.
            Assert.False(Shown(Lxs + "btn_kaishibisai2"));
            Play.WaitFor("00:00:00", 40);
            Assert.True(Shown(Lxs + "btn_kaishibisai2"));
        }
        finally { Play.Server.SetGameDoorMatchWindow(102, now - 86400, now + 7 * 86400); }
    }

    [Fact]
    public void PracticeDetailOpensWhenItsFlagOrTheTimeFailsToLoad()
    {
        // Points match 102's icon at an image that fails to load; the detail must still open and
        // the initializing box must not stay up.
        Play.Server.SetGameDoorMatchIcon(102, "http://img.galvimex.example/flag/none");
        try
        {
            Play.StartGameDoorAs(Id("noflag"));
            OpenPractice(2);
            Assert.True(Play.Shown(Lxs + "text_daojishi"));
            Assert.DoesNotContain("正在初始化赛事信息", Screen());
            Play.Do("click " + Lxs + "btn_fanhui");
            // The same check with the server-time request failing while row 1 is opened.
            Play.DoWhileFailing("game.galvimex.example/gettime", "click " + List + "item1/item", "wait 1");
            Assert.True(Play.Shown(Lxs + "text_daojishi"));
            Assert.DoesNotContain("正在初始化赛事信息", Screen());
        }
        finally { Play.Server.SetGameDoorMatchIcon(102, "http://img.galvimex.example/flag/match2.png"); }
    }

    [Fact]
    public void PracticePlayCostsHpScoresRightAnswersAndUsesProps()
    {
        string id = Id("play");
        // hp 0 so the first start is refused; one owned tanghulu, no binggun and 100 coins for the
        // item checks below.
        var me = Play.StartGameDoorAs(id, u => { u.Res["hp"] = 0; u.Res["tanghulu"] = 1; u.Res["binggun"] = 0; u.Res["money"] = 100; });
        OpenPractice(2);
        // Start is confirmed with ButtonOK; with no hp the stamina message appears instead of the
        // game.
        Play.Do("click " + Lxs + "btn_kaishibisai", "click " + Box + "ButtonOK");
        Assert.Contains("您的体力已不足，请购买体力或者完成相关任务获得体力.", Screen());
        // The new hp is written under the server lock, then the game is restarted so it reads hp
        // 2.
        lock (Play.Server) me.Res["hp"] = 2;
        Play.StartGameDoorAs(id);
        OpenPractice(2);
        // A failed question download takes the waiting box away and shows the network error.
        Play.DoWhileFailing("game.galvimex.example/getquestions", "click " + Lxs + "btn_kaishibisai", "click " + Box + "ButtonOK", "wait 1");
        // A failed question download is handled like the failed config fetch: the loading text
        // goes and the network error shows.
        Assert.DoesNotContain("正在加载题库", Screen());
        Assert.Contains("网络连接错误", Screen());
        Play.Do("click " + Box + "ButtonSure", "click " + Lxs + "btn_kaishibisai", "click " + Box + "ButtonOK");
        // The guide opens on page 1 of 3 and is passed with two Next clicks and Finish.
        Assert.Contains("UICanvas/dlgguide/pageText: Text \"1/3\"", Play.WaitFor("dlgguide/pageText"));
        Play.Do("click UICanvas/dlgguide/NextButton", "click UICanvas/dlgguide/NextButton", "click UICanvas/dlgguide/FinishButton", "wait 1.5");
        // 1.5 s after the guide the start countdown reads 2; the first question is given up to 8 s
        // to appear.
        Assert.Contains("UICanvas/dlgtishi/kaishidaojishi/time: Text \"2\"", Screen());
        Play.WaitFor("dlggameanswer/bg/question", 8);
        // Starting the game cost one hp: 2 became 1.
        Assert.Equal(1, me.Res["hp"]);

        // tanghulu (owned), then money; binggun (none owned) is bought: +10 s; the third bomb answers; the fourth is over the limit.
        Play.Do("click UICanvas/dlggameanswer/bg/item1btn", "wait 0.3", "click UICanvas/dlggameanswer/bg/item1btn", "wait 0.3",
            "click UICanvas/dlggameanswer/bg/item2btn", "wait 0.3");
        // Using binggun adds the ice image to the answer dialog.
        Assert.Contains("UICanvas/dlggameanswer/bg/ice: Image", Screen());
        Play.Do("wait 1");
        // Counts answer lines still shown as buttons; after the items used above only two remain.
        Assert.Equal(2, Screen().Split('\n').Count(l => l.StartsWith("UICanvas/dlggameanswer/bg/answer") && l.EndsWith(": Button")));
        Play.Do("click UICanvas/dlggameanswer/bg/item1btn", "wait 0.3", "click UICanvas/dlggameanswer/bg/item1btn", "wait 0.1");
        Assert.Contains("UICanvas/dlggameanswer/tips2/Text: Text \"已到使用上限\"", Screen());
        // The score panel reads 5 once the question answered by the item has been scored.
        Assert.Contains("UICanvas/dlggamecbjt/bg/fenshu: Text \"5\"", Screen());
        // Tanghulu is used up and coins stand at 100 - 10 - 10 - 20 + 2 = 62.
        Assert.Equal((0, 100 - 10 - 10 - 20 + 2), (me.Res["tanghulu"], me.Res["money"]));

        Play.Do("wait 2.2");
        // Clicks answer 2 when the right one is 1 and answer 1 otherwise, so this answer is wrong
        // on purpose and the no flag shows; the 2.2 s waits give each next question time to appear
        // before it is read.
        Play.Do("click UICanvas/dlggameanswer/bg/answer" + (RightAnswer("dlggameanswer").EndsWith("1") ? "2" : "1"), "wait 0.2");
        Assert.Contains("flagno: Image", Screen());
        // Eight right answers follow; with the 5 already scored the total reaches 45.
        for (int i = 0; i < 8; i++) { Play.Do("wait 2.2"); Play.Do(RightAnswer("dlggameanswer")); }
        Play.Do("wait 0.5");
        Assert.False(Play.Shown("UICanvas/dlgtishi/gfx1"));   // the countdown's start animation went with the countdown
        Play.Do("click UICanvas/dlgtishi/button");
        // The reward screen shows 45 points, 18 coins and the normal grade image.
        string screen = Play.WaitFor("dlgreward/text_fenshu");
        Assert.Contains("UICanvas/dlgreward/text_fenshu: Text \"45\"", screen);
        Assert.Contains("UICanvas/dlgreward/text_jinbi: Text \"18\"", screen);
        Assert.Contains("UICanvas/dlgreward/normal: Image", screen);
        Play.Do("click UICanvas/dlgreward/btn_return");
        // Back on the detail this account's 45 leads the board, and the server account holds 78
        // coins.
        Assert.Contains("itemcopy0/score: Text \"45\"", Play.WaitFor("itemcopy0/score"));
        Assert.Equal(78, me.Res["money"]);
    }

    [Fact]
    public void FormalEntryNeedsAVideoAndARedeemCodeAndFollowsTheWindow()
    {
        string id = Id("zs");
        // VideoType 0 makes entry fail with the no-video message; after setting 2 the redeem-code
        // dialog opens instead.
        var me = Play.StartGameDoorAs(id, u => u.VideoType = 0);
        Play.Do("click " + Main + "Group_Middle/zhengshisai");
        Assert.Contains("用户没有参加视频上传，无法参加正式测评", Screen());
        lock (Play.Server) me.VideoType = 2;
        Play.StartGameDoorAs(id);
        Play.Do("click " + Main + "Group_Middle/zhengshisai");
        Play.WaitFor("dlgduihuanma/bg/ButtonDuiHuan");
        Play.Do("click UICanvas/dlgduihuanma/bg/ButtonDuiHuan");
        // An empty code field only prompts for a code; NOPE is then rejected as invalid and
        // GXP2017A009 accepted.
        Assert.Contains("请输入兑换码", Screen());
        Play.Do("click " + Box + "ButtonSure", "type UICanvas/dlgduihuanma/bg/InputField NOPE", "click UICanvas/dlgduihuanma/bg/ButtonDuiHuan");
        Assert.Contains(Box + "Text: Text \"兑换码无效\"", Play.WaitFor("兑换码无效"));
        Play.Do("click " + Box + "ButtonSure", "type UICanvas/dlgduihuanma/bg/InputField GXP2017A009", "click UICanvas/dlgduihuanma/bg/ButtonDuiHuan");
        // The accepted code changes the main title, gives one chance, shows the wenxue element and
        // sets BuyBook to 1 on the server.
        string screen = Play.WaitFor(Zss + "text_tishi");
        Assert.Contains(Main + "Group_Head/Text_Title: Text \"正式选手\"", screen);
        Assert.Contains(Zss + "text_tishi: Text \"您还没有参加过 正式测评\"", screen);
        Assert.Contains(Zss + "text_jihui: Text \"1\"", screen);
        Assert.Equal(1, me.BuyBook);
        Assert.True(Shown(Zss + "wenxue"));

        long now = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
        try
        {
            // Three windows are tried: upcoming, ended and open; only the open one asks to spend a
            // chance, and each closed one shows its own overlay.
            foreach (var (start, end, state) in new[] { (now + 3600, now + 7200, "jijiangkaishi"), (now - 7200, now - 3600, "jieshuzhuangtai"), (now - 3600, now + 3600, "") })
            {
                Play.Server.SetGameDoorMatchWindow(202, start, end);
                // Leaving and re-entering makes the formal screen read the window just set.
                Play.Do("click " + Zss + "btn_fanhui", "click " + Main + "Group_Middle/zhengshisai");
                Play.WaitFor(Zss + "text_tishi");
                Play.Do("wait 0.5", "click " + Zss + "btn_canjiabisai");
                Assert.Equal(state == "", Screen().Contains("是否要消耗一个测评资格"));
                Assert.Equal(new[] { state == "jijiangkaishi", state == "jieshuzhuangtai" }, new[] { Shown(Zss + "jijiangkaishi"), Shown(Zss + "jieshuzhuangtai") });
            }

            // Back on the main screen the 2 s server-time watcher stops.
            var routes = Play.Routes;
            // The route is wrapped to count calls only after the formal screen has been left, and
            // restored before asserting, so calls counts only requests made during the 6 s on the
            // main screen.
            Route gettime = routes["game.galvimex.example/gettime"];
            int calls = 0;
            // ButtonCancel dismisses the spend prompt left open by the open-window pass.
            Play.Do("click " + Box + "ButtonCancel", "click " + Zss + "btn_fanhui", "wait 0.5");
            routes["game.galvimex.example/gettime"] = (c, f) => { calls++; return gettime(c, f); };
            Play.Do("wait 6");
            routes["game.galvimex.example/gettime"] = gettime;
            Assert.DoesNotContain(Zss, Screen());
            // No call in 6 s means the 2 s poll no longer fires.
            Assert.Equal(0, calls);
        }
        finally { Play.Server.SetGameDoorMatchWindow(202, now - 86400, now + 7 * 86400); }
    }

    [Fact]
    public void FormalPlayCostsATicketAndGradesTheScore()
    {
        string id = Id("zsplay");
        // BuyBook 1 lets the formal screen open without the redeem dialog; with no tickets the
        // first start is refused.
        var me = Play.StartGameDoorAs(id, u => { u.BuyBook = 1; u.Res["ticket_match"] = 0; });
        Play.Do("click " + Main + "Group_Middle/zhengshisai");
        Play.WaitFor(Zss + "text_tishi");
        Play.Do("wait 0.5", "click " + Zss + "btn_canjiabisai", "click " + Box + "ButtonOK");
        Assert.Contains("您的测评资格已不足", Screen());
        // One ticket is written under the lock and the game restarted so it reads it.
        lock (Play.Server) me.Res["ticket_match"] = 1;
        Play.StartGameDoorAs(id);
        Play.Do("click " + Main + "Group_Middle/zhengshisai");
        Play.WaitFor(Zss + "text_tishi");
        // The practice button leaves the formal screen; the formal start after the detour plays the formal game.
        OpenPractice(1, Zss + "btn_canjialianxisai");
        Play.Do("click " + Lxs + "btn_fanhui", "click " + List + "btn_fanhui");
        Assert.DoesNotContain(Zss, Screen());
        Play.Do("click " + Main + "Group_Middle/zhengshisai");
        Play.WaitFor(Zss + "text_tishi");
        Play.Do("wait 0.5", "click " + Zss + "btn_canjiabisai", "click " + Box + "ButtonOK");
        // The formal game's first question is given up to 10 s to appear.
        Play.WaitFor("dlgzsgameanswer/bg/question", 10);
        // Five right answers of 5 points give the 25 asserted below; the ticket is already spent
        // by then.
        for (int i = 0; i < 5; i++) { Play.Do(RightAnswer("dlgzsgameanswer")); Play.Do("wait 2.2"); }
        Assert.Equal(0, me.Res["ticket_match"]);
        // The 300 s wait runs the game to its end, where the tip dialog's button must be on
        // screen.
        Play.Do("wait 300");
        Assert.Contains("UICanvas/dlgtishi/button", Screen());
        // Play.Do must return an empty string for this click.
        Assert.Equal("", Play.Do("click UICanvas/dlgtishi/button"));
        string screen = Screen();
        Assert.Contains("UICanvas/dlgzsreward/icon: Image", screen);
        Assert.Contains("UICanvas/dlgzsreward/chuji: Image", screen);
        Assert.Contains("UICanvas/dlgzsreward/text_fenshu: Text \"25\"", screen);
        Play.Do("click UICanvas/dlgzsreward/btn_return");
        screen = Play.WaitFor("再提高");
        Assert.Contains(Zss + "text_chengji: Text \"25\"", screen);
        // The chuji image goes with 25 points, and the formal screen then asks for 15 more, so the
        // next stage starts at 40.
        Assert.Contains(Zss + "text_tishi: Text \"再提高15分升入中级阶段\"", screen);
        // After leaving, the main screen's ticket counter reads 0.
        Assert.Contains(Main + "text_3: Text \"0\"", Play.Do("click " + Zss + "btn_fanhui", "screen"));
    }
}
