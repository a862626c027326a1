using System;
using System.IO;
using System.Threading.Tasks;
using StandIn;
using UnityEngine;
using Xunit;

/// <summary>GameManager: preloading, login, register, avatar, QQ, auto-login, main header, user info, education.</summary>
public class GameManagerLoginTests
{
    internal const string Header = "MainController/View/MelmeLinID";

    internal static string Unique() { return "u" + Guid.NewGuid().ToString("N").Substring(0, 9); }

    /// <summary>Registers a new account through the login scene and takes the random name and head: the main scene.</summary>
    internal static string NewPlayer(string name, string dataPath = null)
    {
        Play.Start("GameManager", dataPath: dataPath);
        Play.Do("wait 3", "press LoginWidget.OnShowRegister", "type RegisterWidget.Username " + name,
            "type RegisterWidget.Password pass123", "press RegisterWidget.OnRegister", "wait 5", "press AvatarWidget.OnSetNickNameAndAvatar");
        return Play.WaitFor(Header);
    }

    static string Scene() { return UnityEngine.SceneManagement.SceneManager.GetActiveScene().name; }

    [Fact]
    public void ANewerServerVersionShowsTheUpdatePanelWhoseButtonOpensTheUrl()
    {
        Play.Server.GameManagerVersion = "1.0.7";
        try
        {
            Play.Start("GameManager");
            string screen = Play.WaitFor("发现新版本");
            Play.Do("press PreLoadingController.gotoUpdate", "wait 2");
            Assert.Contains("View/UpdateTipText: Text \"发现新版本", screen);
            Assert.Contains("http://www.quizgame.example/download/quizgame.apk", Engine.OpenedUrls);
            Assert.Equal("PreLoadingScene", Scene());
        }
        finally { Play.Server.GameManagerVersion = "1.0.6"; }
    }

    [Fact]
    public void AFailedSailConfigShowsTheNetworkStatusAndIsFetchedAgain()
    {
        bool seen = false;
        string sail = File.ReadAllText(Path.Combine(Play.Server.DataDir, "gamemanager-sail.json"));
        Play.Server.Map(StandInServer.GmStaticHost, "/ChuHangMatch.json", (c, f) =>
        {
            if (!seen) c.Response.StatusCode = 503;
            return Task.FromResult(seen ? sail : "");
        });
        Play.Start("GameManager");
        Play.Do("wait 0.05");
        GameObject status = Engine.Lookup("PreLoadingController/View/NetworkStatus");
        for (int i = 0; i < 400 && !seen; i++) { Engine.Run(0.05f); seen = status.activeSelf; }
        Assert.True(seen);
        Assert.Contains("LoginController/View/Login/BtnLogin", Play.WaitFor("BtnLogin"));
    }

    [Fact]
    public void AccountLoginRefusesOtherCharactersAndAWrongPasswordThenEntersTheMainScene()
    {
        string name = Unique();
        Play.Server.GameManagerAddAccount(name, "pass123", "小红", "http://img.quizgame.example/head/2.jpg");
        Play.Start("GameManager");
        Play.Do("wait 3", "type LoginWidget.Username " + name + "$", "type LoginWidget.Password pass123", "press LoginWidget.OnLogin");
        Assert.Contains("Tip/TipText: Text \"账号必须为数字和字母哦", Play.Do("screen"));
        Assert.Contains("Login/BtnLogin", Play.Do("wait 3", "screen"));
        Play.Do("type LoginWidget.Username " + name, "type LoginWidget.Password pass124", "press LoginWidget.OnLogin");
        Assert.Contains("用户名或密码错误呢", Play.WaitFor("用户名或密码错误呢"));
        Play.Do("wait 2", "type LoginWidget.Password pass123", "press LoginWidget.OnLogin");
        Assert.Contains("MainController/View/NickName: Text \"小红\"", Play.WaitFor(Header));
    }
}
