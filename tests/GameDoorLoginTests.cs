/*
 * Drives the GameDoor scene through Play: each test starts the scene, waits for a screen dump,
 * sends click, type and toggle commands, and asserts on dumped lines of the form "path: Component
 * value" and on the user records Play.Server holds. Accounts are named through Id with a prefix
 * per test. Tests that change a Play.Server setting (GameDoorVersion, GameDoorWeixin,
 * GameDoorZhengshiceping) set it back to null in a finally block, so the tests after them run with
 * the default.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;
using static Play;

/// <summary>GameDoor: start, version check, every way to log in, main screen.</summary>
public class GameDoorLoginTests
{
    /// <summary>
    /// Path prefixes of the dialogs; a control's path is the prefix plus its child name, as it
    /// appears in the screen dump.
    /// </summary>
    const string Box = "UICanvas/dlgMsgBox/bg/";
    const string Second = "UICanvas/dlgloginsecond/bg/";
    const string Reg = "UICanvas/dlgregister/bg/";
    const string Third = "UICanvas/dlgloginthird/bg/";
    /// <summary>
    /// bg2 is the main-screen layout these tests expect by default; the last test checks the bg
    /// layout, which appears when GameDoorZhengshiceping is 0.
    /// </summary>
    const string Main = "UICanvas/dlguimain/bg2/";


    /// <summary>
    /// Picks the message box's own Text line, so a message that appears elsewhere on the screen
    /// can't satisfy an assertion; gives "" when no box is shown.
    /// </summary>
    static string BoxText(string screen)
    {
        return screen.Split('\n').FirstOrDefault(l => l.StartsWith(Box + "Text:")) ?? "";
    }

    [Fact]
    public void NetworkBoxOkReloadsTheFirstScene()
    {
        // With no server the network warning shows. Pressing OK must load a fresh scene, so the
        // new UICanvas object differs from the old one, and the warning comes back because the
        // server is still absent.
        Play.Start("GameDoor", withServer: false);
        Play.WaitFor("网络状态不佳");
        GameObject canvas = Engine.Lookup("UICanvas");
        Play.Do("click " + Box + "ButtonSure", "wait 1");
        Assert.NotSame(canvas, Engine.Lookup("UICanvas"));
        Assert.Contains("网络状态不佳", Play.WaitFor("网络状态不佳"));
    }

    [Fact]
    public void NewerServerVersionForcesTheUpdate()
    {
        // A server version above the client's forces the update box, which has an Update button
        // but no OK button.
        Play.Server.GameDoorVersion = "1.0.28";
        try
        {
            Play.Start("GameDoor");
            string screen = Play.WaitFor("发现新版本");
            Assert.Contains(Box + "ButtonUpdate: Button", screen);
            Assert.DoesNotContain(Box + "ButtonSure", screen);
            Play.Do("click " + Box + "ButtonHelp", "click " + Box + "ButtonUpdate");
            // The URLs are recorded in click order, help first and then the download.
            Assert.Equal(new[] { "http://www.galvimex.example/help.html", "http://www.galvimex.example/download/torrario.apk" }, Engine.OpenedUrls);
            Assert.True(Engine.QuitRequested);
        }
        finally { Play.Server.GameDoorVersion = null; }
    }

    [Fact]
    public void AccountLoginChecksItsFieldsAndOpensTheMainScreen()
    {
        string id = Id("acc");
        // The main screen shows money in text_1, hp in text_2 and ticket_match in text_3. BuyBook
        // is 1 because a player who has not bought it sees 0 tickets (see the main-screen test).
        Play.GameDoorAccount(id, u => { u.Res["money"] = 77; u.Res["hp"] = 4; u.BuyBook = 1; u.Res["ticket_match"] = 2; });
        Play.Start("GameDoor");
        Play.WaitFor("ButtonMainLogin");
        // The empty name is reported before the password; each box is dismissed with OK before the
        // next try.
        Play.Do("click UICanvas/dlgloginfirst/bg/ButtonMainLogin", "click " + Second + "Button_Login");
        Assert.Contains("用户名不能为空", BoxText(Screen()));
        Play.Do("click " + Box + "ButtonSure", "type " + Second + "UIGroup_Input/InputField_Name " + id, "click " + Second + "Button_Login");
        Assert.Contains("密码不能为空", BoxText(Screen()));
        Play.Do("click " + Box + "ButtonSure", "type " + Second + "UIGroup_Input/InputField_Pwd bad", "click " + Second + "Button_Login");
        Assert.Contains("登录失败密码错误", BoxText(Play.WaitFor("登录失败")));
        // The account made by GameDoorAccount accepts the password "pw"; "bad" was refused above.
        Play.Do("click " + Box + "ButtonSure", "type " + Second + "UIGroup_Input/InputField_Pwd pw", "click " + Second + "Button_Login");
        string screen = Play.WaitFor("Icon: Image default.png");
        Assert.Contains(Main + "Group_Head/Text_Name: Text \"选手" + id + "\"", screen);
        Assert.Contains(Main + "Group_Head/Icon: Image default.png", screen);
        Assert.Contains(Main + "text_1: Text \"77\"", screen);
        Assert.Contains(Main + "text_2: Text \"4\"", screen);
        Assert.Contains(Main + "text_3: Text \"2\"", screen);
        Assert.DoesNotContain("dlgloginsecond", screen);
    }

    [Fact]
    public void RegisterChecksItsFieldsLogsInAndRefusesATakenName()
    {
        string id = Id("reg");
        Play.Start("GameDoor");
        Play.WaitFor("ButtonMainLogin");
        Play.Do("click UICanvas/dlgloginfirst/bg/ButtonMainLogin", "click " + Second + "Button_Register", "click " + Reg + "Button_Register");
        Assert.Contains("用户名不能为空", BoxText(Screen()));
        Play.Do("click " + Box + "ButtonSure", "type " + Reg + "UIGroup_Input/InputField_Name " + id, "click " + Reg + "Button_Register");
        Assert.Contains("密码不能为空", BoxText(Screen()));
        Play.Do("click " + Box + "ButtonSure", "type " + Reg + "UIGroup_Input/InputField_Pwd pw", "click " + Reg + "Button_Register");
        // A new registration logs in and lands on the sign-up prompt. Cancelling it and
        // registering the same name again must then fail as a taken name.
        string screen = Play.WaitFor("请报名");
        Assert.Contains(Box + "ButtonOK: Button", screen);
        Assert.Equal("pw", Play.Server.FindGameDoorUser(id).Password);
        Play.Do("click " + Box + "ButtonCancel", "click " + Reg + "Button_Register");
        Assert.Contains("注册失败：用户名已存在", BoxText(Play.WaitFor("注册失败")));
    }

    [Fact]
    public void SignUpChecksSixFieldsInOrderThenLogsIn()
    {
        string id = Id("sign");
        // The account is created by posting straight to the sign-up endpoint, so it has no real
        // name, and logging in shows the sign-up prompt.
        Play.Post("naccount.galvimex.example/signup", "guid", id, "password", "pw");
        Play.Start("GameDoor");
        Play.WaitFor("ButtonMainLogin");
        Play.Do("click UICanvas/dlgloginfirst/bg/ButtonMainLogin", "type " + Second + "UIGroup_Input/InputField_Name " + id,
            "type " + Second + "UIGroup_Input/InputField_Pwd pw", "click " + Second + "Button_Login");
        Play.WaitFor("请报名");
        Play.Do("click " + Box + "ButtonOK");
        string input = "type " + Third + "UIGroup_Input/";
        // Each pair is the command run before pressing Sign Up and the message expected. Each step
        // fixes the previous error, so the message names the next check in order: "1380000" has
        // seven digits and fails the eleven-digit check, and age 17 falls outside 6 to 16.
        var steps = new[]
        {
            ("", "真实姓名不能为空"), (input + "InputField_RealName 王五", "电话号码不能为空"),
            (input + "InputField_PhoneNumber 1380000", "电话号码应当为十一位"), (input + "InputField_PhoneNumber 13800000002", "年龄不能为空"),
            (input + "InputField_Age 17", "年龄应当为6到16"), (input + "InputField_Age 9", "请选择性别"),
        };
        foreach (var (typed, message) in steps)
        {
            Play.Do(typed, "click " + Third + "Button_SignUp");
            Assert.Contains(message, BoxText(Screen()));
            Play.Do("click " + Box + "ButtonSure");
        }
        // Choosing Girl is stored as Sex 2 on the server record.
        Play.Do("toggle " + Third + "UIGroup_Input/Sex/Girl on", "click " + Third + "Button_SignUp");
        string screen = Play.WaitFor(Main + "Group_Head/Text_Name");
        Assert.Contains(Main + "Group_Head/Text_Name: Text \"王五\"", screen);
        Assert.DoesNotContain("dlgloginthird", screen);
        Assert.Equal(2, Play.Server.FindGameDoorUser(id).Sex);
    }

    [Theory]
    [InlineData("ButtonMainLogin")]
    [InlineData("ButtonQQLogin")]
    [InlineData("ButtonWechat")]
    public void TheNextStartLogsInTheSavedWay(string button)
    {
        // Each case gets its own data directory, so whatever the first start saves is read back by
        // the second start in the same directory. SignInId sets the id that the QQ and WeChat
        // sign-in yields.
        string id = Id("auto"), dir = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "selnoLio-tests", id);
        Engine.SignInId = id;
        if (button == "ButtonMainLogin") Play.GameDoorAccount(id);
        Play.Start("GameDoor", dataPath: dir);
        Play.WaitFor("ButtonMainLogin");
        Play.Do("click UICanvas/dlgloginfirst/bg/" + button);
        if (button == "ButtonMainLogin")
            Play.Do("type " + Second + "UIGroup_Input/InputField_Name " + id, "type " + Second + "UIGroup_Input/InputField_Pwd pw", "click " + Second + "Button_Login");
        else
        {
            Play.WaitFor("请报名");
            // Giving the server-side record a real name lets the next QQ or WeChat login skip the
            // sign-up prompt, so after Cancel a second click reaches the main screen.
            lock (Play.Server) Play.Server.FindGameDoorUserByUnionId((button == "ButtonWechat" ? "wxunion-" : "qqunion-") + id).RealName = "自动" + id;
            Play.Do("click " + Box + "ButtonCancel", "click UICanvas/dlgloginfirst/bg/" + button);
        }
        Play.WaitFor(Main + "Group_Head/Text_Name");
        // The second start is expected to reach the main screen with no clicks. The name shows
        // which account it used, and no ButtonMainLogin may be shown.
        Play.Start("GameDoor", dataPath: dir);
        string screen = Play.WaitFor(Main + "Group_Head/Text_Name");
        Assert.Contains(Main + "Group_Head/Text_Name: Text \"" + (button == "ButtonMainLogin" ? "选手" : "自动") + id + "\"", screen);
        Assert.Empty(Engine.AllObjects().Where(g => g.name == "ButtonMainLogin" && Player.Commands.Shown(g)));
    }

    [Theory]
    [InlineData("ButtonQQLogin", 0)]
    [InlineData("ButtonWechat", 1)]
    public void QQAndWechatLoginAskNewPlayersToSignUp(string button, int weixin)
    {
        string id = Id("sns");
        Engine.SignInId = id;
        // Weixin 1 makes the WeChat button visible, and 0 hides it, so case 0 logs in through QQ.
        Play.Server.GameDoorWeixin = weixin;
        try
        {
            Play.Start("GameDoor");
            string first = Play.WaitFor("ButtonMainLogin");
            Assert.Equal(weixin == 1, first.Contains("ButtonWechat"));
            Play.Do("click UICanvas/dlgloginfirst/bg/" + button);
            Assert.Contains("您还没有报名,请报名", BoxText(Play.WaitFor("请报名")));
            // The first QQ or WeChat login creates a server record keyed by the union id, with the
            // SignInId as its nickname.
            var user = Play.Server.FindGameDoorUserByUnionId((weixin == 1 ? "wxunion-" : "qqunion-") + id);
            Assert.Equal(id, user.Nickname);
            Play.Do("click " + Box + "ButtonOK");
            Assert.Contains("UICanvas/dlgloginthird/bg/Button_SignUp", Screen());
        }
        finally { Play.Server.GameDoorWeixin = null; Engine.SignInId = "tester"; }
    }

    [Theory]
    [InlineData(1, 0)]
    [InlineData(2, 1)]
    public void MainScreenShowsIntroMessageRoleButtonsAndTitle(int role, int buyBook)
    {
        string id = Id("main");
        // IsShow 1 with a Message opens the dlgshow dialog carrying that text. Only role 1 gets
        // btn_2. BuyBook decides the title, and whether text_3 shows the 3 tickets or 0.
        Play.GameDoorAccount(id, u => { u.Role = role; u.BuyBook = buyBook; u.IsShow = 1; u.Message = "欢迎" + id; u.Res["ticket_match"] = 3; });
        Play.Start("GameDoor");
        Play.WaitFor("ButtonMainLogin");
        Play.Do("click UICanvas/dlgloginfirst/bg/ButtonMainLogin", "type " + Second + "UIGroup_Input/InputField_Name " + id,
            "type " + Second + "UIGroup_Input/InputField_Pwd pw", "click " + Second + "Button_Login");
        string screen = Play.WaitFor("欢迎" + id);
        Assert.Contains("UICanvas/dlgshow/Button: Button", screen);
        Assert.Contains(Main + "Group_Head/Text_Title: Text \"" + (buyBook == 1 ? "正式选手" : "非正式选手") + "\"", screen);
        Assert.Contains(Main + "text_3: Text \"" + (buyBook == 1 ? "3" : "0") + "\"", screen);
        Assert.Equal(role == 1, screen.Contains(Main + "btn_2: Button"));
        // Closing dlgshow raises a message box, and both must be dismissed before dlgshow is gone.
        Play.Do("click UICanvas/dlgshow/Button", "click " + Box + "ButtonSure");
        Assert.DoesNotContain("dlgshow", Screen());
    }

    [Fact]
    public void MainScreenJoinsTheQQGroupOpensLinksAndShowsAnnouncements()
    {
        Play.StartGameDoorAs(Id("link"));
        Play.Do("click " + Main + "Group_Bottom/ButtonQQGroup", "click " + Main + "Group_Bottom/Rule",
            "click " + Main + "Group_Bottom/Website", "click " + Main + "Group_Bottom/guoxuedalibao");
        // The QQ group button calls into Android with the group key and opens no URL, so the other
        // three buttons account for the three URLs; the third is the gift page, carrying the user
        // id.
        Assert.Contains("joinQGroup(standin-qqgroup-key)", AndroidJavaObject.Calls);
        Assert.Equal(3, Engine.OpenedUrls.Count);
        Assert.StartsWith("http://www.galvimex.example/dalibao?uid=", Engine.OpenedUrls[2]);
        // Picking tab 3 shows only item3's text. No fourth tab exists.
        Play.Do("click " + Main + "Group_Right/huodonggonggao", "click UICanvas/dlggonggao/leftBtn3");
        string screen = Screen();
        Assert.Contains("UICanvas/dlggonggao/leftBtn3/Text: Text \"幸运抽奖\"", screen);
        Assert.Contains("UICanvas/dlggonggao/item3/info: Text \"抽奖券可在练习赛奖励中获得，每次抽奖消耗一张抽奖券。\"", screen);
        Assert.DoesNotContain("item1/info", screen);
        Assert.DoesNotContain("leftBtn4", screen);
        Play.Do("click UICanvas/dlggonggao/close");
        Assert.DoesNotContain("dlggonggao", Screen());
    }

    [Fact]
    public void WithoutFormalMatchesTheMainScreenUsesTheFirstLayout()
    {
        Play.Server.GameDoorZhengshiceping = 0;
        try
        {
            string id = Id("classic");
            Play.StartGameDoorAs(id, u => u.Res["hp"] = 3);
            string screen = Play.WaitFor("dlguimain/bg/Group_Head/Text_Name");
            Assert.Contains("UICanvas/dlguimain/bg/Group_Head/Text_Name: Text \"选手" + id + "\"", screen);
            Assert.Contains("UICanvas/dlguimain/bg/text_2: Text \"3\"", screen);
            Assert.DoesNotContain("dlguimain/bg2", screen);
            // In the first layout the practice-match list shows the same hp count, 3, as the main
            // screen.
            Play.Do("click UICanvas/dlguimain/bg/Group_Middle/lianxisai");
            Assert.Contains("UICanvas/dlgsaishilibiao/text_2: Text \"3\"", Play.WaitFor("dlgsaishilibiao/text_2"));
        }
        finally { Play.Server.GameDoorZhengshiceping = null; }
    }
}
