using System;
using System.IO;
using System.Linq;
using StandIn;
using UnityEngine;
using Xunit;
using static GameManagerLoginTests;

/// <summary>GameManager: mail, vigor, guilds.</summary>
public class GameManagerGuildTests
{
    /// <summary>
    /// Dump path of the first guild card in the index grid; a "#n" suffix selects later cards and
    /// rows.
    /// </summary>
    const string Grid = "MainController/View/Guild/Index/Grid/GuildInfoPrefab(Clone)";
    const string Members = "MainController/View/Guild/Member/Grid/GuildMemberPrefab(Clone)";

    /// <summary>
    /// Each call returns a fresh directory under the system temp path, so phone-side files from one
    /// test never reach another.
    /// </summary>
    static string NewDir() { return Path.Combine(Path.GetTempPath(), "selnoLio-tests", Guid.NewGuid().ToString("N")); }

    static GmAccount Account(string name) { return Play.Server.GameManagerFindAccount(name); }

    /// <summary>A new player creates a guild for 30 diamonds; the screen then shows its member view.</summary>
    static string Leader(string name, string guild, string dir = null)
    {
        NewPlayer(name, dir);
        Play.Do("press MainController.OpenGuild", "wait 2", "press MainController.ShowBeforeCreateGuild", "press MainController.ShowCreateGuild",
            "wait 1", "type PopupCreateGuild.Name " + guild, "type PopupCreateGuild.Announcement 欢迎加入", "press PopupCreateGuild.CreateGuild");
        // The new player's 50 diamonds drop to 20 once the 30-diamond creation has gone through.
        Until("View/Diamond: Text \"20\"");
        // The guild is opened again so the screen shows the member view of the new guild.
        Play.Do("press MainController.BackToMain", "press MainController.OpenGuild");
        return Until("Guild/Member/Name");
    }

    /// <summary>A new player finds the guild by its name and joins it.</summary>
    static void Joins(string name, string guild)
    {
        NewPlayer(name);
        Play.Do("press MainController.OpenGuild");
        Until("Guild/Index/SearchField");
        Play.Do("type GuildInfoWidget.SearchField " + guild, "press MainController.SearchGuild");
        Until("的搜索结果");
        Play.Do("click " + Grid + "/BtnEnterGuild", "press MainController.EnterGuild");
        // Joining is only done once the server has given the account a guild id.
        Stored(() => Account(name).GuildId != 0);
    }

    /// <summary>The player has spent vigor: the server holds less and the phone saved when the countdown began, seconds ago.</summary>
    static void Spent(string name, string dir, int vigor, int secondsAgo)
    {
        // Attrs index 7 holds vigor on the server.
        Account(name).Attrs[7] = vigor;
        string file = Path.Combine(dir, "LocalUserData");
        long now = DateTimeOffset.UtcNow.ToUnixTimeSeconds() - secondsAgo;
        // The saved countdown start is moved back by secondsAgo seconds. The file must already
        // exist in dir, so a NewPlayer with the same directory has to come first. The pattern also
        // accepts exponent forms.
        File.WriteAllText(file, System.Text.RegularExpressions.Regex.Replace(File.ReadAllText(file), "\"LastUpdateVigorTime\":[0-9.E+]+", "\"LastUpdateVigorTime\":" + now + ".0"));
    }

    /// <summary>
    /// A path that cannot be found counts as not shown rather than throwing.
    /// </summary>
    static bool Shown(string path) { return Engine.Lookup(path)?.activeInHierarchy == true; }

    [Fact]
    public void AGivenVigorMailIsListedAndClaimingItAddsVigorAndEmptiesTheMail()
    {
        string a = Unique(), b = Unique(), dir = NewDir();
        Leader(a, "M" + a.Substring(1, 6), dir);
        Joins(b, "M" + a.Substring(1, 6));
        // Still logged in as b, the member gives the leader a vigor mail.
        Play.Do("press MainController.DonateVigor " + Account(a).Id, "wait 1");
        // Lowering a's vigor to 10 and restarting on a's directory lets the leader claim the mail.
        Spent(a, dir, 10, 0);
        Play.Start("GameManager", dataPath: dir);
        Until(Header);
        string screen = Play.Do("press MainController.onShowMailView", "wait 0.5", "screen");
        Assert.Contains("MailText: Text \"" + Account(b).Nickname + " 赠予您一点体力\"", screen);
        Play.Do("press MailItem.onGetVigor");
        Assert.Contains("VigorText: Text \"11\"", Until("VigorText: Text \"11\""));
        Assert.True(Shown("MainController/View/MailView/EmptyMail"));
        // The claim raises vigor to 11, counts one claim and removes the mail from the server.
        Assert.Equal((11, 1, 0), (Account(a).Attrs[7], Account(a).VigorClaims, Account(a).Mails.Count));
    }

    [Fact]
    public void ClaimingAtFullVigorOrPastTheDailyLimitIsRefused()
    {
        string a = Unique(), dir = NewDir();
        NewPlayer(a, dir);
        // A hand-made mail of type 2 with a random id, added straight to the account without any
        // UI.
        var mail = new GmMail { Id = 900000 + new System.Random().Next(99999), Type = 2, Time = 1, Text = "@小绿,1" };
        Account(a).Mails.Add(mail);
        Play.Start("GameManager", dataPath: dir);
        Until(Header);
        Play.Do("press MainController.onShowMailView", "press MailItem.onGetVigor");
        // The new player's vigor is full, so the claim is refused.
        Assert.Contains("PopupNoticeView/Content: Text \"体力值已满\"", Play.Do("screen"));
        Spent(a, dir, 10, 0);
        Account(a).Mails.Add(mail);
        // A daily limit of 0 makes the next claim hit the limit; the finally block puts back 10
        // for the other tests.
        Play.Server.GameManagerMaxVigorClaimsPerDay = 0;
        try
        {
            Play.Start("GameManager", dataPath: dir);
            Until(Header);
            Play.Do("press MainController.onShowMailView", "press MailItem.onGetVigor");
            Assert.Contains("PopupNoticeView/Content: Text \"今日领取体力已达上限\"", Until("今日领取体力已达上限"));
            Assert.Equal(10, Account(a).Attrs[7]);
        }
        finally { Play.Server.GameManagerMaxVigorClaimsPerDay = 10; }
    }

    [Fact]
    public void VigorCountsDownTheRestOfThePeriodAddsAPointAndCatchesUpInTheForeground()
    {
        string a = Unique(), dir = NewDir();
        NewPlayer(a, dir);
        // The countdown began 100 seconds ago. The timer shows 04 : 20 (360 - 100 = 260 seconds)
        // or 04 : 19 if a second has passed.
        Spent(a, dir, 10, 100);
        Play.Start("GameManager", dataPath: dir);
        Assert.Matches("TimeText: Text \"04 : (19|20)\"", Until("TimeText"));
        // After pause and resume, the timer catches up and stays within 04 : 15 to 04 : 20.
        Assert.Matches("TimeText: Text \"04 : (1[5-9]|20)\"", Play.Do("pause", "resume", "wait 1", "screen"));
        // With 358 seconds gone, two seconds remain, and the point is then added, taking vigor to
        // 11 on screen and on the server.
        Spent(a, dir, 10, 358);
        Play.Start("GameManager", dataPath: dir);
        Engine.Speed = 1;
        Assert.Matches("TimeText: Text \"00 : 0[12]\"", Until("TimeText"));
        Assert.Contains("VigorText: Text \"11\"", Until("VigorText: Text \"11\""));
        Assert.Equal(11, Account(a).Attrs[7]);
    }

    [Fact]
    public void BuyingAVigorPointCostsFiveDiamondsAndIsRefusedWithoutThem()
    {
        string a = Unique(), dir = NewDir();
        NewPlayer(a, dir);
        Spent(a, dir, 10, 0);
        // Seven diamonds buy one point at five, leaving 2, which is not enough for a second
        // purchase.
        Account(a).Diamond = 7;
        Play.Start("GameManager", dataPath: dir);
        Until(Header);
        Play.Do("press MainController.PurchaseVigor", "press MainController.ConfirmPurchaseVigor");
        string screen = Until("View/Diamond: Text \"2\"");
        Assert.Contains("VigorText: Text \"11\"", screen);
        Assert.Equal((11, 2L), (Account(a).Attrs[7], Account(a).Diamond));
        Play.Do("press MainController.PurchaseVigor");
        Assert.Contains("PopupLackOfDiamond/Content: Text \"您的宝石不足5个，无法购买体力\"", Play.Do("screen"));
    }

    /// <summary>Puts an account into a guild with a power, as the server stores it.</summary>
    static int Member(int guild, string nick, int power)
    {
        // Powers seen here are 254 for the leader, 190 for a member shown with the manager frame,
        // and 1 for a plain member.
        int id = Play.Server.GameManagerAddAccount(Unique(), "pass123", nick, "http://img.quizgame.example/head/4.jpg");
        Play.Server.GmAccounts[id].GuildId = guild;
        Play.Server.GmGuilds[guild].Powers[id] = power;
        return id;
    }

    [Fact]
    public void CreatingAGuildTakesThirtyDiamondsAndShowsItWithItsLeader()
    {
        string a = Unique(), g = "C" + a.Substring(1, 6);
        string screen = Leader(a, g);
        Assert.Contains("Guild/Member/Name: Text \"" + g + "\"", Until("\u0000", 1000), StringComparison.Ordinal);   // as the socket sends it, no terminator kept
        Assert.Contains(Members + "/Frame: Image FrameCEO", screen);
        var guild = Play.Server.GmGuilds[Account(a).GuildId];
        // The leader holds power 254 and keeps 50 - 30 = 20 diamonds.
        Assert.Equal((g, "欢迎加入", 254, 20L), (guild.Name, guild.Desc, guild.Powers[Account(a).Id], Account(a).Diamond));
    }

    [Fact]
    public void CreationNeedsThirtyDiamondsOrTheCodeAndAValidNameAndAnnouncement()
    {
        string a = Unique(), g = "K" + a.Substring(1, 6);
        int id = Play.Server.GameManagerAddAccount(a, "pass123", "小紫", "http://img.quizgame.example/head/5.jpg");
        Play.Server.GmAccounts[id].Diamond = 10;
        Play.Start("GameManager");
        // This player is made directly on the server, so the test logs in by hand.
        Play.Do("wait 3", "type LoginWidget.Username " + a, "type LoginWidget.Password pass123", "press LoginWidget.OnLogin");
        Until(Header);
        Play.Do("press MainController.OpenGuild", "wait 2", "press MainController.ShowBeforeCreateGuild");
        // With 10 of the 30 diamonds needed, creation offers only the code route.
        Assert.Contains("PopupLackOfDiamond/Content: Text \"您的宝石不足30无法创建学团！\"", Play.Do("screen"));
        Play.Do("press MainController.ShowGuildCode", "type PopupGuildCode.Code abcd", "press PopupGuildCode.CheckCode");
        Assert.Contains("PopupGuildCode/Info: Text \"创建码错误\"", Play.Do("screen"));
        // The accepted code opens the create popup. The name "a-b" is refused by its hyphen, as
        // the placeholder text says.
        Play.Do("type PopupGuildCode.Code DMXT", "press PopupGuildCode.CheckCode", "type PopupCreateGuild.Name a-b",
            "type PopupCreateGuild.Announcement 公告", "press PopupCreateGuild.CreateGuild");
        Assert.Contains("Name/Placeholder: Text \"名字中只能包含中文，英文，数字\"", Play.Do("screen"));
        // An empty announcement creates nothing, so the guild id stays 0.
        Play.Do("type PopupCreateGuild.Name " + g, "type PopupCreateGuild.Announcement ", "press PopupCreateGuild.CreateGuild", "wait 1");
        Assert.Equal(0, Account(a).GuildId);
        Play.Do("type PopupCreateGuild.Announcement 公告", "press PopupCreateGuild.CreateGuild");
        Stored(() => Account(a).GuildId != 0);
        // Creating through the code leaves the 10 diamonds untouched.
        Assert.Equal((g, 10L), (Play.Server.GmGuilds[Account(a).GuildId].Name, Account(a).Diamond));
    }

    [Fact]
    public void TheIndexRecommendsSearchesAndOpensAGuildWithItsMembersLeaderFirst()
    {
        string g = "S" + Unique().Substring(1, 6);
        Leader(Unique(), g);
        int gid = Play.Server.GmGuilds.Values.First(x => x.Name == g).Id;
        Member(gid, "成员甲", 1);
        Member(gid, "副团长乙", 190);
        NewPlayer(Unique());
        Play.Do("press MainController.OpenGuild");
        Assert.Contains(Grid + "/Name: Text", Until(Grid));
        Play.Do("type GuildInfoWidget.SearchField " + g, "press MainController.SearchGuild");
        string screen = Until("的搜索结果");
        // The search title shortens the name to its first five characters plus "...": a
        // seven-character "Sabcdef" shows as "Sabcd...".
        Assert.Contains("Guild/Index/Title: Text \"显示\"" + g.Substring(0, 5) + "...\"的搜索结果\"", screen);
        // The count is 3/50: the leader plus the two members written straight to the server.
        Assert.Contains(Grid + "/CurWithMax: Text \"3/50\"", screen);
        Play.Do("click " + Grid);
        screen = Until("Guild/Member/Name");
        string[] rows = screen.Split('\n').Where(l => l.StartsWith(Members + "/Name") || l.StartsWith(Members + "/Frame")).ToArray();
        // The first line, the leader's name, is skipped because its nickname is not fixed here.
        // The rest show the leader's frame, the 190-power deputy with the manager frame, then the
        // 1-power member, whose row has no frame line.
        Assert.Equal(new[] { "Frame: Image FrameCEO", "Name: Text \"副团长乙\"", "Frame: Image FrameManager", "Name: Text \"成员甲\"" },
            rows.Skip(1).Select(l => l.Substring(Members.Length + 1)).ToArray());

        // The leader of another guild finds it from its own: that guild shows no edit or leave button.
        Assert.Contains("Guild/Member/BtnEditGuild: Button", Leader(Unique(), "T" + g.Substring(1)));
        Play.Do("press MainController.SMemberToSGuild", "type GuildInfoWidget.SearchField " + g, "press MainController.SearchGuild");
        Until("的搜索结果");
        Play.Do("click " + Grid);
        screen = Until("Guild/Member/Name: Text \"" + g);
        Assert.Contains("Guild/Member/Name: Text \"" + g, screen);
        Assert.DoesNotContain("Guild/Member/BtnEditGuild", screen);
        Assert.DoesNotContain("Guild/Member/BtnLeaveGuild", screen);
    }

    static GmGuild Guild(string name) { return Play.Server.GmGuilds.Values.First(x => x.Name == name); }

    /// <summary>
    /// Each check waits through a 25-unit Until on text not expected on screen. After 300 tries it
    /// gives up silently, so the assertion that follows decides the result.
    /// </summary>
    static void Stored(Func<bool> stored) { for (int i = 0; i < 300 && !stored(); i++) Until("\u0000", 25); }

    [Fact]
    public void AMemberJoinsAndLeavesThenTheLeaderDismissesTheGuild()
    {
        string a = Unique(), b = Unique(), g = "J" + a.Substring(1, 6), dir = NewDir();
        Leader(a, g, dir);
        int gid = Guild(g).Id;
        Joins(b, g);
        Assert.Equal(gid, Account(b).GuildId);
        Play.Do("press MainController.BackToMain", "press MainController.OpenGuild");
        Until("Guild/Member/BtnLeaveGuild");
        Play.Do("press MainController.LeaveGuild", "press MainController.ConfirmLeaveGuild");
        // b's leave is done only once the server has cleared b's guild id.
        Stored(() => Account(b).GuildId == 0);
        Until("View/PopupConfirmLeaveGuild");   // the phone has taken the leave
        Until(Grid);
        Play.Do("click " + Grid);
        Until("Guild/Member/Name");
        // Back from the opened guild returns to the index grid.
        Assert.Contains(Grid, Play.Do("click MainController/View/Guild/BtnBack", "screen"));
        Assert.False(Guild(g).Powers.ContainsKey(Account(b).Id));
        // Restarting on the leader's directory brings the game back as a, the leader, to dismiss
        // the guild.
        Play.Start("GameManager", dataPath: dir);
        Until(Header);
        Play.Do("press MainController.OpenGuild");
        Until(Members);
        Play.Do("press MainController.EditGuild", "press MainController.DismissGuild", "press MainController.ConfirmDismissGuild");
        // Dismissal removes the guild from the server and clears the leader's guild id.
        Stored(() => !Play.Server.GmGuilds.ContainsKey(gid));
        Assert.Equal(0, Account(a).GuildId);
        // Without a guild the guild button opens the index again, not the dismissed guild.
        Until("\u0000", 500);
        Play.Do("press MainController.BackToMain", "press MainController.OpenGuild");
        string screen = Until("Guild/Index/BtnCreateGuild");
        Assert.Contains("Guild/Index/BtnCreateGuild: Button", screen);
        Assert.DoesNotContain("Guild/Member/", screen);
    }

    [Fact]
    public void TheLeaderEditsTheAnnouncementTheIconAndTheNameForTwentyDiamonds()
    {
        string a = Unique(), g = "E" + a.Substring(1, 6), g2 = "F" + a.Substring(1, 6);
        Leader(a, g);
        Play.Do("press MainController.EditGuild", "press PopupEditGuild.EditIcon", "wait 0.5", "press PopupGuildIcon.ConfirmGuildIcon");   // no icon tapped: nothing is sent
        Play.Do("press PopupEditGuild.EnableEditAnnouncement", "press PopupEditGuild.EditAnnouncement");
        // Sending the unchanged announcement is refused with placeholder text.
        Assert.Contains("Annoucement/Placeholder: Text \"不能修改为相同的公告\"", Play.Do("screen"));
        Play.Do("type PopupEditGuild.Annoucement 新公告", "press PopupEditGuild.EditAnnouncement");
        Assert.Contains("Guild/Member/Desc: Text \"新公告", Until("Guild/Member/Desc: Text \"新公告"));
        // The icon confirmed with nothing chosen left the head at 1.
        Assert.Equal(1, Guild(g).Head);
        Play.Do("press PopupEditGuild.EditIcon", "wait 0.5", "click MainController/View/PopupGuildIcon/Btns2", "press PopupGuildIcon.ConfirmGuildIcon");
        Stored(() => Guild(g).Head == 3);
        Until("\u0000", 500);
        // The third icon button sets head 3, and the 20 diamonds are unchanged, so the icon costs
        // nothing.
        Assert.Equal((3, 20L), (Guild(g).Head, Account(a).Diamond));
        Assert.Contains("Guild/Member/Icon: Image GuildIcon/3", Play.Do("screen"));
        Play.Do("press PopupEditGuild.EditName", "press PopupBeforeEditGuildName.ChangeName", "type PopupEditGuild.Name " + g2, "press PopupEditGuild.ChangeName");
        // Renaming costs the remaining 20 diamonds, taking them to 0, and keeps the announcement.
        string screen = Until("View/Diamond: Text \"0\"");
        Assert.Contains("Guild/Member/Name: Text \"" + g2, screen);
        Assert.Equal((g2, "新公告", 0L), (Guild(g2).Name, Guild(g2).Desc, Account(a).Diamond));
    }

    [Fact]
    public void TheLeaderPromotesDemotesGivesVigorOnceKicksAndHandsOverTheLead()
    {
        string a = Unique(), b = Unique(), g = "O" + a.Substring(1, 6), dir = NewDir();
        Leader(a, g, dir);
        GmGuild guild = Guild(g);
        int c = Member(guild.Id, "成员丙", 1);
        Joins(b, g);
        int ia = Account(a).Id, ib = Account(b).Id;
        // The restart brings back a, the leader, with the member b already in the guild.
        Play.Start("GameManager", dataPath: dir);
        Until(Header);
        Play.Do("press MainController.OpenGuild");
        Until(Members);
        Play.Do("press MainController.Promotion " + ib);
        Assert.Contains(Members + "/Frame: Image FrameManager", Until("FrameManager"));
        Play.Do("press MainController.Demotion " + ib);
        // Demotion puts b back to power 1 on the server.
        Stored(() => guild.Powers[ib] == 1);
        // b's row offers give-vigor; tapping it sends b the mail.
        var names = Until("\u0000", 500).Split('\n').Where(l => l.StartsWith(Members + "/Name")).ToList();
        // The "#n" suffix is 1-based, so the index of b's last name line gets 1 added. An empty
        // reply means the click found its target.
        Assert.Equal("", Play.Do("click " + Members + "#" + (names.FindLastIndex(l => l.EndsWith("\"" + Account(b).Nickname + "\"")) + 1) + "/Vigor"));
        Stored(() => Account(b).Mails.Count == 1);
        Play.Do("press MainController.DonateVigor " + ib, "press MainController.KickMember " + c);
        Stored(() => !guild.Powers.ContainsKey(c));
        // The second gift in the same session adds no mail: b still has exactly one.
        Assert.Single(Account(b).Mails);
        Play.Do("press MainController.ReplaceAsLeader " + ib);
        Stored(() => guild.Powers[ib] == 254);
        // Handing over the lead gives b 254 and leaves a at 190, and the kicked member c has no
        // guild.
        Assert.Equal((254, 190, 0), (guild.Powers[ib], guild.Powers[ia], Play.Server.GmAccounts[c].GuildId));
    }
}
