/*
 * Tests that drive the GameManager main-scene screens the way a player would. Each test creates an
 * account with NewPlayerOnMain and seeds state through GameManager.Instance or Play.Server. It
 * then sends press, type and wait commands through Play and checks the printed screen text,
 * Engine.OpenedUrls and the server's account records. Rows lists the mission descriptions in the
 * order the screen prints them. Play.Server and Engine.OpenedUrls are shared by every test, so a
 * test that changes server configuration restores it in a finally block.
 */
using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Player;
using UnityEngine;
using Xunit;

/// <summary>GameManager: missions, announcements, warehouse, entry code, special and shop buttons.</summary>
public class GameManagerMissionTests
{
    /// <summary>A new account on the main scene; returns its name.</summary>
    static string NewPlayerOnMain(string dataPath = null)
    {
        // The name is returned so the caller can look the account up on the server later, as
        // several tests do by name.
        string name = GameManagerLoginTests.Unique();
        // NewPlayer returns the screen text, and the "MelmeLinID" label only appears once login
        // has reached the main scene, so this assert fails early if the account never got there.
        Assert.Contains("MelmeLinID", GameManagerLoginTests.NewPlayer(name, dataPath));
        return name;
    }

    /// <summary>
    /// The regex captures the quoted text on each DailyMissionItem(Clone)/DescText line; since .
    /// does not match a newline, the greedy (.*) stops at the last quote on that line, so a line
    /// ending in Text "登录游戏" yields 登录游戏.
    /// </summary>
    static string[] Rows(string screen)
    {
        return Regex.Matches(screen, "DailyMissionItem\\(Clone\\)/DescText: Text \"(.*)\"").Select(m => m.Groups[1].Value).ToArray();
    }

    [Fact]
    public void MissionsShowProgressFromMatchesAndClaimRewardsAndTheDailyChest()
    {
        string name = NewPlayerOnMain();
        // Daily activity is seeded at 15, so claiming the login mission later shows 20; that puts
        // the login reward at 5 activity, and it reaches the 20 chest.
        GameManager.Instance.Http.SaveDailyActivity("{\"TodayActivity\":15,\"HasGetReward\":{}}");   // earlier today
        GameManager.Instance.MissionManager.JoinUsualMatch();      // what a finished regular match calls
        Play.Do("wait 1");                                         // (each call saves all missions)
        // Three correct answers account for the 3/30 progress checked below; the earlier
        // JoinUsualMatch accounts for 1/6.
        GameManager.Instance.MissionManager.CorrectQuestion(3);
        string s = Play.Do("wait 1", "press MainController.onEnterMission", "wait 2", "screen");
        string[] rows = Rows(s);
        Assert.Equal(new[] { "登录游戏", "参加一次常规赛比赛", "参加一次排位赛比赛" }, rows.Take(3));
        Assert.Contains("连续答对6道题", rows);                      // a challenge mission, still to do
        Assert.Contains("ProgressText: Text \"进度 3/30\"", s);
        Assert.Contains("ProgressText: Text \"进度 1/6\"", s);

        // The first row is the login mission, and its reward is only paid after the confirm press
        // in the reward panel.
        Play.Do("press DailyMissionItem.onTouchGetRewardButton", "press GetRewardInMission.onTouchGetRewardButtonInGetRewardPanel");
        s = Play.WaitFor("Gold: Text \"1100\"", 60);
        Assert.Contains("UserActivityText: Text \"20\"", s);
        // A claimed mission moves to the end of the list.
        Assert.Equal("登录游戏", Rows(s).Last());
        // The trailing newline means the button line carries no "(not interactable)" suffix, so
        // the 20-activity chest can be claimed now.
        Assert.Contains("DA20/GetRewardButton: Button\n", s);
        Play.Do("press DailyActivityRewardItem.onTouchGetRewardButton", "press GetRewardInMission.onTouchGetRewardButtonInGetRewardPanel");
        // Claiming the chest raises gold from 1100 to 1300, and its button is then disabled.
        Assert.Contains("DA20/GetRewardButton: Button (not interactable)", Play.WaitFor("Gold: Text \"1300\"", 60));
        var records = Play.Server.GameManagerFindAccount(name).Records;
        // The claims are saved on the server under the mission's and the daily chest's index "0".
        Assert.True(records["mission"]["0"]["HasGetReward"].GetValue<bool>());
        Assert.True(records["activeday"]["HasGetReward"]["0"].GetValue<bool>());
    }

    [Fact]
    public void TheWeeklyChestPaysDiamondsAndItsItemIsRecordedAsWeekly()
    {
        string name = NewPlayerOnMain();
        // Weekly activity of 300 reaches the WA300 chest straight away.
        GameManager.Instance.Http.SaveWeekActivity("{\"TswkActivity\":300,\"HasGetReward\":{}}");   // earlier this week
        Play.Do("wait 2", "press MainController.onEnterMission", "wait 2", "press MissionView.ChangeToWeekActivity",
            "press WeekActivityRewardItem.onTouchGetRewardButton", "press GetRewardInMission.onTouchGetRewardButtonInGetRewardPanel");
        Assert.Contains("WA300/GetRewardButton: Button (not interactable)", Play.WaitFor("Diamond: Text \"70\"", 60));
        var account = Play.Server.GameManagerFindAccount(name);
        var award = Play.Server.GmAwards.Single(w => w.Pid == account.Id);
        // The award's MatchId carries the chest threshold 300, and the item is recorded under the
        // weekly-activity name.
        Assert.Equal((201, 300, "每周活跃度"), (award.ItemId, award.MatchId, award.MatchName));
        Assert.True(account.Records["activeweek"]["HasGetReward"]["0"].GetValue<bool>());
    }

    [Fact]
    public void AnnouncementsRotateAndTheirButtonOpensTheMatchesOrTheBrowser()
    {
        NewPlayerOnMain();
        string s = Play.Do("press MainController.onEnterAnnouncement", "wait 1", "screen");
        Assert.Contains("AnnounceItem(Clone)/ItemTitle: Text \"春季报名赛\"", s);
        Assert.Contains("AnnounceItem(Clone)/ItemTitle: Text \"答题周报\"", s);
        Assert.Contains("EnterButtonText: Text \"去报名\"", s);
        s = Play.Do("press AnnouncementView.onEnterActivity", "wait 1", "screen");
        // Entering from the first announcement shows exactly one match card and closes the
        // announcement view.
        Assert.Single(Regex.Matches(s, "MatchCard\\(Clone\\)/EntryStateText"));   // the activity's one match
        Assert.DoesNotContain("AnnouncementView", s);

        // After four seconds the rotation has moved on to the second announcement, whose button
        // opens the browser instead.
        Assert.Contains("EnterButtonText: Text \"去看看\"", Play.Do("press MainController.onEnterAnnouncement", "wait 4", "screen"));
        s = Play.Do("press AnnouncementView.onEnterActivity", "wait 1", "screen");
        Assert.Contains("WebView/Title: Text \"活动详情\"", s);
        Assert.Contains("http://events.quizgame.example/weekly", Engine.OpenedUrls);
    }

    [Fact]
    public void AnotherServersAnnouncementLeavesItsTabEmptyAndTheImageComesBack()
    {
        NewPlayerOnMain();
        // The game-announcement tab comes from another server, so after the switch it shows no
        // title and no image.
        string s = Play.Do("press MainController.onEnterAnnouncement", "wait 1", "press AnnouncementView.ChangeToGameAnnounce", "wait 3", "screen");
        Assert.DoesNotContain("游戏公告", s);
        Assert.DoesNotContain("AnnounceImage", s);
        s = Play.Do("press AnnouncementView.ChangeToRecentActivity", "wait 1", "screen");
        Assert.Contains("AnnouncementView/AnnounceImage: Image", s);
        // The rotation goes on after the empty tab: the second announcement comes up.
        Assert.Contains(Enumerable.Range(0, 5).Select(i => Play.Do("wait 1", "screen")), x => x.Contains("EnterButtonText: Text \"去看看\""));
    }

    [Fact]
    public void TheWarehouseListsItemsAndADetailOpensItsClaimPage()
    {
        string name = NewPlayerOnMain();
        int id = Play.Server.GameManagerFindAccount(name).Id;
        // The award is placed directly in the server's list with code "W"+id and an expiry one day
        // (86400 s) ahead, so the warehouse shows exactly one item.
        Play.Server.GmAwards.Add(new StandIn.GmAward { Code = "W" + id, Pid = id, ItemId = 101, MatchId = 1000, MatchName = "常规赛",
            Expire = DateTimeOffset.UtcNow.ToUnixTimeSeconds() + 86400 });
        string s = Play.Do("press MainController.onEnterWareHouse", "wait 2", "screen");
        Assert.Contains("WareHouseView/CurPageText: Text \"1/1\"", s);
        Assert.Single(Regex.Matches(s, "AwardItem\\(Clone\\)/AwardIcon"));
        s = Play.Do("press AwardItem.SelectItem", "wait 1", "screen");
        Assert.Contains("PopupItemDetailView/ItemTitleText: Text \"定制书包\"", s);
        Assert.Contains("PopupItemDetailView/ButtonText: Text \"领取\"", s);
        s = Play.Do("press OfflineItemDetailView.onGetAwardInWebViewer", "screen");
        Assert.Contains("WebView/Title: Text \"领取奖励\"", s);
        // The claim page URL carries the account id as bid and the award's code.
        Assert.Contains(Engine.OpenedUrls, u => u.Contains("/item/check?bid=" + id + "&code=W" + id));
    }

    [Fact]
    public void AnEntryCodeQualifiesAndTheQualificationIsRemembered()
    {
        // A data path of its own keeps the saved login, so the second start below reuses it.
        string data = Path.Combine(Path.GetTempPath(), "selnoLio-tests", Guid.NewGuid().ToString("N"));
        string name = NewPlayerOnMain(data);
        Play.Do("press MainController.OnEntryMatchByCode", "type EntryCodeView.CodeInputer qz03", "press EntryCodeView.OnSubmit");
        Assert.Contains("PopupNoticeView/Title: Text \"验证成功\"", Play.WaitFor("验证成功"));
        // The code is typed in lower case but stored as "QZ03", so it is upper-cased before it
        // reaches the server.
        Assert.Equal(name, Play.Server.GmUsedCodes["QZ03"]);

        Play.Start("GameManager", dataPath: data);      // the next start logs in by itself
        Play.WaitFor("MelmeLinID", 300);
        string s = Play.Do("press MainController.OnEntryMatchByCode", "wait 1", "screen");
        // Once qualified, the entry button shows the congratulations notice instead of opening the
        // code view.
        Assert.Contains("PopupNoticeView/Content: Text \"恭喜！\\n您已经获得了参赛资格\"", s);
        Assert.DoesNotContain("EntryCodeView", s);
    }

    [Fact]
    public void AnEntryCodeOfAnotherLengthOrUnknownShowsItsTipForThreeSeconds()
    {
        NewPlayerOnMain();
        // Three characters fail the four-character length check before any server call.
        string s = Play.Do("press MainController.OnEntryMatchByCode", "type EntryCodeView.CodeInputer AB1", "press EntryCodeView.OnSubmit", "wait 2", "screen");
        Assert.Contains("EntryCodeView/ErrorTip: Text \"请注意验证码是4位哦~\"", s);
        Play.Do("wait 1.5", "type EntryCodeView.CodeInputer ZZZZ", "press EntryCodeView.OnSubmit");
        Assert.Contains("EntryCodeView/ErrorTip: Text \"验证码错误，请重新输入\"", Play.WaitFor("验证码错误"));
        // After 1.5 + 3.5 simulated seconds the tip from the second submit has gone, which fits a
        // three-second lifetime.
        Assert.DoesNotContain("ErrorTip", Play.Do("wait 3.5", "screen"));
        // A failed code leaves the qualification flag unset.
        Assert.False(GameManager.Instance.Data.UserData.HasEntriedByCode);
    }

    [Fact]
    public void TheShopButtonOpensTheShopAndTheSpecialButtonItsMatches()
    {
        NewPlayerOnMain();
        // The first SpecialActivityButton is the shop, and "#2" selects the second instance, which
        // opens its matches.
        string s = Play.Do("press SpecialActivityButton.onEnterSpecialActivity", "wait 1", "screen");
        Assert.Contains("WebView/Title: Text \"商店\"", s);
        Assert.Contains("http://shop.quizgame.example/", Engine.OpenedUrls);
        s = Play.Do("press SpecialActivityButton#2.onEnterSpecialActivity", "wait 1", "screen");
        Assert.Single(Regex.Matches(s, "MatchCard\\(Clone\\)/EntryStateText"));
    }

    [Fact]
    public void AConfigWithoutAShopShowsOnlyTheSpecialButton()
    {
        // GameManagerShop is a setting on the shared server, so the finally block restores it for
        // the tests that follow.
        Play.Server.GameManagerShop = false;
        try
        {
            NewPlayerOnMain();
            string s = Play.Do("press SpecialActivityButton.onEnterSpecialActivity", "wait 1", "screen");
            // Without a shop, only one special button is built, and pressing it lists the matches.
            Assert.Single(Regex.Matches(s, "SpecialActivityButton\\(Clone\\)/Icon"));
            Assert.Single(Regex.Matches(s, "MatchCard\\(Clone\\)/EntryStateText"));
        }
        finally { Play.Server.GameManagerShop = true; }
    }
}
