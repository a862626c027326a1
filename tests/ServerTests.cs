using selnoLio;
using Xunit;

/// <summary>The stand-in server's own rules, through the programs' calls.</summary>
public class ServerTests
{
    const string SignUp = "您还没有报名,请报名";

    static string Register(string name, string password)
    {
        Play.WaitFor("dlgloginfirst/bg/ButtonMainLogin");
        return Play.Do("click UICanvas/dlgloginfirst/bg/ButtonMainLogin", "wait 0.5",
            "click UICanvas/dlgloginsecond/bg/Button_Register", "wait 0.5",
            "type UICanvas/dlgregister/bg/UIGroup_Input/InputField_Name " + name,
            "type UICanvas/dlgregister/bg/UIGroup_Input/InputField_Pwd " + password,
            "click UICanvas/dlgregister/bg/Button_Register");
    }

    [Fact]
    public void AnAccountRegistersThenLogsInAndATakenNameIsRefused()
    {
        Play.Start("GameDoor");
        Register("srv_alice", "pw1234");
        string scr = Play.WaitFor(SignUp);
        System.IO.File.WriteAllText("/tmp/scr.txt", scr + "\n----\n" + string.Join("\n", Play.Server.GmAccounts.Keys) );
        Assert.Contains(SignUp, scr);
        Assert.Equal("srv_alice", Play.Server.FindGameDoorUser("srv_alice").Guid);

        Play.Start("GameDoor");
        Register("srv_alice", "other");
        Assert.Contains("注册失败：", Play.WaitFor("注册失败："));
    }

    [Fact]
    public void ASpendBeyondWhatIsHeldIsRefusedAndNothingChanges()
    {
        Play.Start("GameDoor");
        Register("srv_bob", "pw1234");
        Play.WaitFor(SignUp);
        int money = Play.Server.FindGameDoorUser("srv_bob").Res["money"];

        GameMain.GetHttpClient().QueryChangeRes(selnoLio.HttpClient.RES_TYPE.MONEY, money + 1, false, false, selnoLio.HttpClient.REASON.RES_USE_PROP1);
        Assert.Contains("不足", Play.WaitFor("不足"));

        Assert.Equal(money, Play.Server.FindGameDoorUser("srv_bob").Res["money"]);
        Assert.Equal(money, GameDataPool.s_ud.Money);
    }
}
