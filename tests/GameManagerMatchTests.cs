/*
 * Tests GameManager's match screens by setting server state first and then logging in through
 * ToMain. Score writes this ISO week's per-match score for an account, GmGuilds and GmGuildScores
 * set up guild standings, and SetGameManagerMatchTime narrows a match's window. Restart backdates
 * the saved vigor timestamp in LocalUserData by three minutes and starts again from the same data
 * path, which logs in automatically. Browse replays a URL the game opened against the server,
 * keeping the original Host. Each test uses its own account names because Play.Server is shared.
 */
using System.Collections.Generic;
using System.Linq;
using System.Globalization;
using System.Text.RegularExpressions;
using StandIn;
using Xunit;

/// <summary>GameManager matches: list, detail, ranks, sign-up, entry, matchmaking and ended-match rewards.</summary>
public class GameManagerMatchTests
{
    /// <summary>
    /// Head URL given to every account that ToMain or Score creates.
    /// </summary>
    const string Head = "http://img.quizgame.example/head/1.jpg";

    /// <summary>Logs an account the server already holds into the main scene.</summary>
    public static string ToMain(string user, int guild = 0)
    {
        // Reuses the account if the server already holds it, for example one created by Score.
        // Otherwise it adds one with password "secret01" and nickname "昵称" + user, which the login
        // steps rely on.
        int id = Play.Server.GameManagerFindAccount(user)?.Id ?? Play.Server.GameManagerAddAccount(user, "secret01", "昵称" + user, Head);
        // Set before Play.Start so the login reply carries the guild. The default 0 leaves the
        // player without a guild, which the enter test relies on.
        Play.Server.GmAccounts[id].GuildId = guild;
        Play.Start("GameManager");
        // Speed is set after Play.Start, as Restart does too.
        UnityEngine.Engine.Speed = 4;   // socket replies take real time
        Play.Do("wait 3", "type LoginWidget.Username " + user, "type LoginWidget.Password secret01", "press LoginWidget.OnLogin");
        // Returns once the header shows this account's id.
        return Play.WaitFor("MelmeLinID: Text \"" + id);
    }

    /// <summary>The phone starts the game again; its vigor was last updated three minutes ago, so no recovery is due meanwhile.</summary>
    static string Restart()
    {
        string file = UnityEngine.Engine.PersistentDataPath + "/LocalUserData";
        var saved = LitJson.JsonMapper.ToObject(System.IO.File.ReadAllText(file));
        // Unix seconds minus 180, stored as a double in the saved JSON.
        saved["LastUpdateVigorTime"] = (double)System.DateTimeOffset.UtcNow.ToUnixTimeSeconds() - 180;
        System.IO.File.WriteAllText(file, saved.ToJson());
        Play.Start("GameManager", dataPath: UnityEngine.Engine.PersistentDataPath);
        UnityEngine.Engine.Speed = 4;
        // No login steps are sent: the saved data logs the player in, and this waits up to 30 for
        // the header.
        return Play.WaitFor("MelmeLinID", 30);
    }

    /// <summary>
    /// Counts literal, non-overlapping occurrences. Regex.Escape keeps texts such as "\\n" literal,
    /// matching how the dump writes line breaks.
    /// </summary>
    static int Count(string screen, string text) { return Regex.Matches(screen, Regex.Escape(text)).Count; }

    [Fact]
    public void TheMatchListShowsTheRunningEndedAndComingCardsAndPages()
    {
        ToMain("mlist01");
        string running = Play.Do("press MainController.onEnterMatchList", "wait 0.5", "screen");
        Assert.Contains("MatchListStateText: Text \"正在进行\"", running);
        // Each of the three running cards shows a countdown ending in the close-time text.
        Assert.Equal(3, Count(running, "后\\n关闭赛场"));
        Assert.Contains("MatchTypeFrame: Image ArenaMatch/Contest_list_bg3", running);

        string ended = Play.Do("press MatchListView.onTouchRightChangeMatchListStateButton", "wait 0.5", "screen");
        Assert.Contains("MatchListStateText: Text \"已结束\"", ended);
        Assert.Equal(4, Count(ended, "MatchStateText: Text \"已结束\""));
        // Pressing right on the ended tab changes nothing, so it is the last tab.
        Assert.Equal(ended, Play.Do("press MatchListView.onTouchRightChangeMatchListStateButton", "wait 0.5", "screen"));

        // Two presses left from the ended tab reach the coming tab, which has no cards.
        string coming = Play.Do("press MatchListView.onTouchLeftChangeMatchListStateButton", "press MatchListView.onTouchLeftChangeMatchListStateButton", "wait 0.5", "screen");
        Assert.Contains("MatchListStateText: Text \"即将开始\"", coming);
        Assert.DoesNotContain("MatchCard(Clone)", coming);

        // Back on the main screen the gear's first tap opens Sound and Exit.
        Play.Do("press MainController.onOutMatchList", "press MainController.ClickSettings");
        // Both become shown after the gear's first tap.
        Assert.True(Play.Shown("MainController/View/Sound") && Play.Shown("MainController/View/Exit"));
    }

    static int Score(int match, string user, int count, int success = 0)
    {
        // Creates the account if it is missing, in the same way as ToMain.
        int id = Play.Server.GameManagerFindAccount(user)?.Id ?? Play.Server.GameManagerAddAccount(user, "secret01", "昵称" + user, Head);
        // The score table for a match is created on first use; later calls overwrite one player's
        // entry.
        if (!Play.Server.GmScores.ContainsKey(match)) Play.Server.GmScores[match] = new Dictionary<int, GmScore>();
        var now = System.DateTime.Now;
        // All-time and week counts are set equal. Week is the ISO year times 100 plus the ISO
        // week, so week 7 of year Y gives Y*100 + 7.
        Play.Server.GmScores[match][id] = new GmScore { Count = count, Success = success, WeekCount = count, WeekSuccess = success, Week = ISOWeek.GetYear(now) * 100 + ISOWeek.GetWeekOfYear(now) };
        return id;
    }

    [Fact]
    public void ARegularMatchDetailShowsTheRewardTableAndTheRankListWithThePlayersRow()
    {
        Score(1001, "mdet01", 30);
        Score(1001, "mdet02", 25);
        // Before noon the window starts at 1000, from noon on at 100, each lasting 30. The detail
        // then shows the not-yet-open, non-interactable button.
        int start = System.DateTime.Now.Hour < 12 ? 1000 : 100;   // today's field is not open now
        Play.Server.SetGameManagerMatchTime(1001, start, start + 30);
        // The try block makes sure the window is restored even if login fails. The restore does
        // not affect this run because the client read the narrow window at start.
        try { ToMain("mdet02"); }
        finally { Play.Server.SetGameManagerMatchTime(1001, 0, 1439); }   // the config was read at the start
        string reward = Play.Do("press MainController.onEnterMatchList", "press MatchCard.onEnterMatchDetailView", "wait 1", "screen");
        Assert.Contains("MatchDetailView/ImageEnterMatch: Image ArenaMatch/BtnMatchBefore", reward);
        Assert.Contains("MatchDetailView/BtnEnterMatch: Button (not interactable)", reward);
        // mdet02's 25 is behind mdet01's 30, hence rank 2.
        Assert.Contains("MatchRankList/TextFront: Text \"您的排名: 2\"", reward);
        Assert.Contains("MatchRankList/TextBack: Text \"您的积分: 25\"", reward);
        Assert.Contains("ListRewardCell(Clone)/RankText: Text \"第2-3名\"", reward);
        Assert.Contains("ListRewardCell(Clone)/OnlineRewardGrid/ListRewardItem(Clone)/OnlineIcon: Image Common/icon_diamond", reward);

        string rank = Play.Do("press MatchRankListWidget.ChangeState", "wait 0.5", "screen");
        Assert.Contains("MatchRankList/TextTitle: Text \"竞赛排行榜\"", rank);
        // [^$]* spans any text without a '$', crossing lines. The regex requires mdet01's row with
        // OtherBg to come before mdet02's row with UserBg.
        Assert.Matches("ListRankCell\\(Clone\\)/UserName: Text \"昵称mdet01\"[^$]*Bg: Image OtherBg[^$]*UserName: Text \"昵称mdet02\"[^$]*Bg: Image UserBg", rank);

        // A closed detail stays closed: back from a sail game is the main screen.
        Play.Do("press MainController.onOutMatchDetail", "press MainController.onOutMatchList", "press MainController.StartSail", "wait 1", "press GameController.Exit");
        // Waiting for the header confirms the return from the sail game reached the main screen.
        Play.WaitFor("MelmeLinID");
        Assert.DoesNotContain("MatchListView/", Play.Do("wait 1", "screen"));
    }

    [Fact]
    public void AGuildMatchDetailListsTheGuildsAndTheOwnGuildsMembers()
    {
        int lead = Play.Server.GameManagerAddAccount("mgld01", "secret01", "昵称mgld01", Head);
        var guild = new GmGuild { Id = 901, Name = "星光学团", Creator = lead };
        // Gives the creator the power value 254, as the reward test does for its creator.
        guild.Powers[lead] = 254;
        Play.Server.GmGuilds[901] = guild;
        Play.Server.GmGuilds[902] = new GmGuild { Id = 902, Name = "月亮学团" };
        // Guild 902 at 40 leads guild 901 at 25, so the player's guild ranks 2.
        Play.Server.GmGuildScores[1002] = new Dictionary<int, int> { [902] = 40, [901] = 25 };
        Score(1002, "mgld01", 25);
        ToMain("mgld01", 901);

        Play.Do("press MainController.onEnterMatchList", "press MatchCard#2.onEnterMatchDetailView");
        Assert.Contains("TextFront: Text \"您的学团排名: 2\"", Play.WaitFor("您的学团排名"));
        string guilds = Play.Do("press MatchRankListWidget.ChangeState", "wait 0.5", "screen");
        Assert.Matches("UserName: Text \"月亮学团\"[^$]*Bg: Image OtherBg[^$]*UserName: Text \"星光学团\"[^$]*Bg: Image UserBg", guilds);

        // Clicking the own guild's row, the second one, opens its member list with the scores
        // Score wrote.
        Play.Do("click MainController/View/MatchDetailView/MatchRankList/RankGrid/ListRankCell(Clone)#2");
        string members = Play.WaitFor("TitleName: Text \"学团成员\"");
        Assert.Contains("UserName: Text \"昵称mgld01\"", members);
        Assert.Contains("Score: Text \"25\"", members);
    }

    [Fact]
    public void TheTournamentTotalRankListsThePlayersAndAChangedTitleShowsThePromotion()
    {
        // A score of 500 gives the bronze title. The first view shows no RankTitle popup.
        Score(1003, "mtour01", 500);
        ToMain("mtour01");
        string detail = Play.Do("press MainController.onEnterMatchList", "press MatchCard#3.onEnterMatchDetailView", "wait 1", "screen");
        Assert.Contains("TextUserRankTitle: Text \"青铜骑士\"", detail);
        string total = Play.Do("press MatchDetailWidget.ShowTournamentTotalRankList", "wait 1", "screen");
        Assert.Contains("TotalRank/RankGrid/ListRankCell(Clone)/UserName: Text \"昵称mtour01\"", total);
        Assert.DoesNotContain("RankTitle/", total);

        // The score is raised while the client runs. Re-entering the detail fetches it again, and
        // the changed title brings up the promotion popup with the silver medal and a confirm
        // button.
        Score(1003, "mtour01", 1500);
        string promoted = Play.Do("press PopupTournamentTotalRank.Close", "press MainController.onOutMatchDetail",
            "press MatchCard#3.onEnterMatchDetailView", "wait 3", "screen");
        Assert.Contains("TextUserRankTitle: Text \"白银骑士\"", promoted);
        Assert.Contains("RankTitle/RankTitleName: Image ArenaMatch/Medal_silver_title_grphs", promoted);
        Assert.Contains("RankTitle/BtnConfirm: Button", promoted);
    }

    /// <summary>What the phone's browser does with the page the game opened.</summary>
    static string Browse(string url)
    {
        var uri = new System.Uri(url);
        // The request goes to the server's BaseUrl with the opened URL's path and query. Setting
        // Host to the URL's host lets the server route it as it would the game's own request.
        var request = new System.Net.Http.HttpRequestMessage(System.Net.Http.HttpMethod.Get, Play.Server.BaseUrl + uri.PathAndQuery);
        request.Headers.Host = uri.Host;
        // Blocks on the response and returns its body text.
        return new System.Net.Http.HttpClient().Send(request).Content.ReadAsStringAsync().Result;
    }

    [Fact]
    public void AMatchThatNeedsEntryOpensItsSignUpPageAndShowsTheEntryOnceMade()
    {
        ToMain("mentry01");
        // The first check fails: the first tap on 报名 asks again, the second opens the page.
        Play.DoWhileFailing("record.quizgame.example/match/check", "press MainController.onEnterAnnouncement", "wait 0.5", "press AnnouncementView.onEnterActivity", "wait 1");
        // While the check fails, the card still shows the not-signed-up state.
        Assert.Contains("MatchCard(Clone)/EntryStateText: Text \"未报名\"", Play.Do("screen"));
        // The screen after the second EnterMatch press holds both the sign-up countdown and the
        // web view.
        string page = Play.Do("press MatchCard.onEnterMatchDetailView", "wait 1", "press MatchDetailWidget.EnterMatch", "wait 1", "press MatchDetailWidget.EnterMatch", "screen");
        Assert.Contains("TextTime: Text \"", page);
        Assert.Contains("后\\n结束报名\"", page);
        Assert.Contains("WebView/Title: Text \"报名比赛\"", page);
        // Fetching the sign-up page on the server answers with the success text naming the match.
        Assert.Equal("报名成功：春季报名赛", Browse(UnityEngine.Engine.OpenedUrls.Last()));
        Assert.Contains("WebView/Title: Text \"赛事规则\"", Play.Do("press MatchDetailWidget.OnShowMatchRule", "screen"));
        // The rule button opens a fixed URL.
        Assert.Equal("http://www.quizgame.example/rule.html", UnityEngine.Engine.OpenedUrls.Last());

        string data = UnityEngine.Engine.PersistentDataPath;
        // Starts again from the same data path; the card now shows signed up, reflecting the entry
        // made through Browse.
        Play.Start("GameManager", dataPath: data);
        Play.WaitFor("MelmeLinID", 30);
        Play.Do("press MainController.onEnterAnnouncement", "wait 0.5", "press AnnouncementView.onEnterActivity", "wait 1");
        Assert.Contains("MatchCard(Clone)/EntryStateText: Text \"已报名\"", Play.WaitFor("已报名"));
    }

    [Fact]
    public void EnteringShowsTheSubjectAndCostAndRefusesTooLittleVigorOrNoGuild()
    {
        ToMain("menter01");
        string popup = Play.Do("press MainController.onEnterMatchList", "press MatchCard.onEnterMatchDetailView", "wait 1",
            "press MatchDetailWidget.EnterMatch", "wait 1", "screen");
        // The subject card shows one of three subjects.
        Assert.Matches("EnterMatch/SubjectCard: Image Subject/Unions_main_button_course_(math|chinese|english)", popup);
        // A match that is not a guild war costs 1 vigor.
        Assert.Contains("EnterMatch/NoGuildWarCostVigorText: Text \"1\"", popup);

        // The second card's match needs a guild. menter01 has guild 0, so a notice appears instead
        // of the enter popup.
        string guild = Play.Do("press PopupEnterMatch.Close", "press MainController.onOutMatchDetail", "press MatchCard#2.onEnterMatchDetailView", "wait 1",
            "press MatchDetailWidget.EnterMatch", "wait 0.5", "screen");
        Assert.Contains("PopupNoticeView/Content: Text \"您还未参加学团，\\n请先加入学团再来战斗！\"", guild);

        // Attribute 7 is the vigor the matchmaking test sees drop to 11. It is zeroed on the
        // server and picked up by the restarted login.
        Play.Server.GameManagerFindAccount("menter01").Attrs[7] = 0;
        Restart();
        string tired = Play.Do("press MainController.onEnterMatchList", "press MatchCard.onEnterMatchDetailView", "wait 1",
            "press MatchDetailWidget.EnterMatch", "wait 1", "press PopupEnterMatch.ConfirmEnterMatch", "wait 0.5", "screen");
        Assert.Contains("PopupNoticeView/Content: Text \"您的体力不够，\\n请购买体力后再来哦~\"", tired);
        // The refusal closes the enter popup and starts no matchmaking.
        Assert.DoesNotContain("EnterMatch/SubjectCard", tired);
        Assert.DoesNotContain("ArenaMatchMatingView", tired);
    }

    [Fact]
    public void MatchmakingFindsAnOpponentSpendsTheVigorCountsDownAndEntersTheRoomOnce()
    {
        ToMain("mmate01");
        // The restart backdates the saved vigor timestamp, so recovery does not change the vigor
        // checked below.
        Restart();
        Play.Do("press MainController.onEnterMatchList", "press MatchCard.onEnterMatchDetailView", "wait 1",
            "press MatchDetailWidget.EnterMatch", "wait 1", "press PopupEnterMatch.ConfirmEnterMatch");
        // The online count is taken right after confirming so it can be compared after the room is
        // entered.
        int user = Play.Server.GameManagerFindAccount("mmate01").Id, online = Play.Server.GameManagerOnlineCountOf(user);
        // The countdown reaching Number_2 means an opponent was found and both names are shown.
        string found = Play.WaitFor("ArenaMatchMatingView/CountDown: Image ArenaMatch/Number_2");
        Assert.Matches("ArenaMatchMatingView/OpponentName: Text \"[^\"]+\"", found);
        Assert.Contains("ArenaMatchMatingView/PlayerName: Text \"昵称mmate01\"", found);
        // Once the match cost is taken, the server's attribute 7 reads 11.
        Assert.Equal(11, Play.Server.GameManagerFindAccount("mmate01").Attrs[7]);

        Play.Do("wait 4");
        Assert.Equal("GameScene", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
        // The unchanged online count is how this test checks that the room was entered only once.
        Assert.Equal(online, Play.Server.GameManagerOnlineCountOf(user));
    }

    [Fact]
    public void EndedMatchRewardsAreClaimedOnceWhenTheMainSceneOpens()
    {
        // Two players in ended match 1000, with mrew02 second on 40.
        Score(1000, "mrew01", 90);
        int id = Score(1000, "mrew02", 40);
        Play.Server.GmGuilds[903] = new GmGuild { Id = 903, Name = "奖励学团", Creator = id };
        Play.Server.GmGuilds[903].Powers[id] = 254;
        // mrew02 creates guild 903, which alone scores 40 in match 1006, so this player is owed
        // rewards from both matches.
        Play.Server.GmGuildScores[1006] = new Dictionary<int, int> { [903] = 40 };
        ToMain("mrew02", 903);
        string notice = Play.WaitFor("有新的赛事结束");
        Assert.Contains("PopupNoticeView/Content: Text \"有新的赛事结束，Biubiu已经帮您领取好奖励啦，", notice);
        // The notice appears on the main screen without the match detail being opened.
        Assert.DoesNotContain("MatchDetailView", notice);
        Assert.Contains("View/Gold: Text \"3000\"", Play.WaitFor("Gold: Text \"3000\""));
        Assert.Contains("View/Diamond: Text \"120\"", Play.WaitFor("Diamond: Text \"120\""));
        // The awards for this player are item 102 then item 101. Drawn records both matches in the
        // order 1000, 1006.
        Assert.Equal(new[] { 102, 101 }, Play.Server.GmAwards.Where(a => a.Pid == id).Select(a => a.ItemId));
        Assert.Equal(new[] { 1000, 1006 }, Play.Server.GmAccounts[id].Drawn);

        Restart();
        // After a restart no notice appears and exactly two awards remain, so claims are not
        // repeated.
        Assert.DoesNotContain("有新的赛事结束", Play.Do("wait 3", "screen"));
        Assert.Equal(2, Play.Server.GmAwards.Count(a => a.Pid == id));
    }
}
