/*
 * Drives the GameManager game end to end with Play commands against the shared Play.Server. It
 * covers preloading, account and QQ login, registration, the avatar step, auto-login from saved
 * data, the main header, nickname changes, and education and area settings. NewPlayer registers a
 * fresh account from a Unique name, then calls Until, which runs engine frames in real time until
 * the main header appears. HandingSocket rewrites the socket address in the login reply for the
 * duration of some steps, so the client connects either to a listener that never answers or to
 * Relay, which forwards each server send split into pieces. Tests that pass one temp data path to
 * two Play.Start calls check that the second start reads what the first one saved.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;
using StandIn;
using UnityEngine;
using Xunit;

/// <summary>GameManager: preloading, login, register, avatar, QQ, auto-login, main header, user info, education.</summary>
public class GameManagerLoginTests
{
    /// <summary>
    /// Path of the main scene's ID text. Its appearance marks that the main scene is up, and its
    /// dump line "Header: Text \"id\"" is where the player's id is parsed from.
    /// </summary>
    internal const string Header = "MainController/View/MelmeLinID";

    /// <summary>
    /// "u" plus the first 9 hex digits of a new GUID gives 10 letters and digits. That satisfies
    /// the account-name character check the login tests exercise and in practice keeps names
    /// distinct on the shared server.
    /// </summary>
    internal static string Unique() { return "u" + Guid.NewGuid().ToString("N").Substring(0, 9); }

    /// <summary>Registers a new account through the login scene and takes the random name and head: the main scene.</summary>
    internal static string NewPlayer(string name, string dataPath = null)
    {
        // The password has six characters; the register test shows that five ("12345") are
        // refused. The last press accepts the nickname and head the avatar step proposed.
        Play.Start("GameManager", dataPath: dataPath);
        Play.Do("wait 3", "press LoginWidget.OnShowRegister", "type RegisterWidget.Username " + name,
            "type RegisterWidget.Password pass123", "press RegisterWidget.OnRegister", "wait 5", "press AvatarWidget.OnSetNickNameAndAvatar");
        // Returns the screen dump from Until. If the header never appears within 8 s, this is just
        // the last screen, not a failure.
        return Until(Header);
    }

    /// <summary>Runs frames until the screen shows the text, in real time (socket replies take it), for at most ms.</summary>
    internal static string Until(string text, int ms = 8000)
    {
        // Wall-clock time rather than engine time bounds the wait, because the replies come from
        // real sockets and HTTP.
        var clock = System.Diagnostics.Stopwatch.StartNew();
        string screen = Player.Commands.Screen();
        // The screen is checked before any frame, so text that is already shown returns at once. A
        // timeout is not an error: the caller's assertion sees the last screen.
        while (!screen.Contains(text) && clock.ElapsedMilliseconds < ms)
        {
            // Each turn advances the engine by 0.02 s and sleeps 5 ms of real time so replies
            // handled off the main thread can arrive. With ms = 8000 that gives at most about 1600
            // turns, and fewer when frames take longer.
            Engine.Run(0.02f);
            System.Threading.Thread.Sleep(5);
            screen = Player.Commands.Screen();
        }
        return screen;
    }

    /// <summary>
    /// Name of the active Unity scene, used to check where a flow ended.
    /// </summary>
    static string Scene() { return UnityEngine.SceneManagement.SceneManager.GetActiveScene().name; }

    [Fact]
    public void ANewerServerVersionShowsTheUpdatePanelWhoseButtonOpensTheUrl()
    {
        // Set before Play.Start so the preload's version check sees the newer version. The finally
        // block resets it to null so later tests get the default again.
        Play.Server.GameManagerVersion = "1.0.7";
        try
        {
            Play.Start("GameManager");
            // The screen is captured before the update button is pressed, so the assertion on the
            // panel text describes the panel as it first appeared.
            string screen = Until("发现新版本");
            Play.Do("press PreLoadingController.gotoUpdate", "wait 2");
            Assert.Contains("View/UpdatePanel/UpdateTipText: Text \"发现新版本", screen);
            Assert.Contains("http://www.quizgame.example/download/quizgame.apk", Engine.OpenedUrls);
            Assert.Equal("PreLoadingScene", Scene());
        }
        finally { Play.Server.GameManagerVersion = null; }
    }

    [Fact]
    public void AFailedSailConfigShowsTheNetworkStatusAndIsFetchedAgain()
    {
        // The flag serves two roles. The route handler answers 503 with an empty body while it is
        // false. The loop below sets it once NetworkStatus is active, after which the next fetch
        // receives the real config.
        bool seen = false;
        // Read up front so the handler can return the genuine sail config once the failure has
        // been seen.
        string sail = File.ReadAllText(Path.Combine(Play.Server.DataDir, "gamemanager-sail.json"));
        Play.Server.Map(StandInServer.GmStaticHost, "/ChuHangMatch.json", (c, f) =>
        {
            if (!seen) c.Response.StatusCode = 503;
            return Task.FromResult(seen ? sail : "");
        });
        Play.Start("GameManager");
        Play.Do("wait 0.05");
        // The short wait before the lookup lets the preload view exist; the object is then polled
        // through activeSelf.
        GameObject status = Engine.Lookup("PreLoadingController/View/NetworkStatus");
        // At most 400 frames of 0.05 s, which is 20 s of engine time, stopping as soon as the
        // status shows.
        for (int i = 0; i < 400 && !seen; i++) { Engine.Run(0.05f); seen = status.activeSelf; }
        Assert.True(seen);
        // The retried fetch succeeds, and the preload carries on to the login form.
        Assert.Contains("LoginController/View/Login/BtnLogin", Until("BtnLogin"));
    }

    [Fact]
    public void AccountLoginRefusesOtherCharactersAndAWrongPasswordThenEntersTheMainScene()
    {
        string name = Unique();
        // The account is added directly on the server with a nickname and head, so the header
        // later shows that nickname.
        Play.Server.GameManagerAddAccount(name, "pass123", "小红", "http://img.quizgame.example/head/2.jpg");
        Play.Start("GameManager");
        // The trailing "$" fails the client's character check before any request is made, so the
        // tip is read immediately without Until.
        Play.Do("wait 3", "type LoginWidget.Username " + name + "$", "type LoginWidget.Password pass123", "press LoginWidget.OnLogin");
        Assert.Contains("Tip/TipText: Text \"账号必须为数字和字母哦", Play.Do("screen"));
        // After 3 s the tip has gone and the login button is back.
        Assert.Contains("Login/BtnLogin", Play.Do("wait 3", "screen"));
        // The wrong password is refused by the server, so its message needs Until rather than an
        // immediate screen read.
        Play.Do("type LoginWidget.Username " + name, "type LoginWidget.Password pass124", "press LoginWidget.OnLogin");
        Assert.Contains("用户名或密码错误呢", Until("用户名或密码错误呢"));
        // Only the password is retyped; the username field still holds the name from the previous
        // attempt.
        Play.Do("wait 2", "type LoginWidget.Password pass123", "press LoginWidget.OnLogin");
        Assert.Contains("MainController/View/NickName: Text \"小红\"", Until(Header));

        // The socket server the login names does not answer: the connect times out and says so.
        string[] login = { "wait 3", "type LoginWidget.Username " + name, "type LoginWidget.Password pass123", "press LoginWidget.OnLogin" };
        // Port 0 takes any free loopback port. The listener never accepts, and with the backlog of
        // 0 passed to Start the one client below is enough to leave the game's connect hanging.
        var full = new TcpListener(IPAddress.Loopback, 0);
        full.Start(0);
        // The using keeps the queued client connected for the whole of the steps. It is disposed
        // before the listener stops.
        using (var waiting = new TcpClient())
        {
            waiting.Connect((IPEndPoint)full.LocalEndpoint);   // the backlog is full: the next connect is not answered
            HandingSocket("127.0.0.1", ((IPEndPoint)full.LocalEndpoint).Port, () =>
            {
                Play.Start("GameManager");
                Play.Do(login);
                // 15 s instead of Until's default 8 s leaves room for the client's connect timeout
                // to elapse and its popup to show.
                Assert.Contains("PopupNetworkError/Content: Text \"连接超时\"", Until("连接超时", 15000));
            });
        }
        full.Stop();
        // An IPv6 address, and frames that arrive in pieces.
        HandingSocket("::1", Relay(IPAddress.IPv6Loopback), () =>
        {
            // The relay port was bound before the steps ran. The game must reassemble frames that
            // arrive as one byte and then, 50 ms later, the rest, and still reach the main scene.
            Play.Start("GameManager");
            Play.Do(login);
            Assert.Contains("MainController/View/NickName: Text \"小红\"", Until(Header, 15000));
        });
    }

    /// <summary>Runs the steps while the account login hands the socket's address as ip and port.</summary>
    static void HandingSocket(string ip, int port, Action steps)
    {
        // Each /login reply from the wrapped route is awaited, then two literal substrings are
        // replaced. These are the loopback ip, and the port including its trailing comma, for
        // example "\"port\":9000," becoming "\"port\":51234,". The match depends on that exact
        // JSON spacing. The rewrite applies only while steps run.
        Play.WhileRoute(StandInServer.GmAccountHost + "/login", route => async (c, f) => (await route(c, f))
            .Replace("\"ip\":\"127.0.0.1\"", "\"ip\":\"" + ip + "\"").Replace("\"port\":" + Play.Server.TcpPort + ",", "\"port\":" + port + ","), steps);
    }

    /// <summary>A relay at the address to the server's socket that hands on each of the server's sends as its first byte, a pause, then the rest.</summary>
    static int Relay(IPAddress at)
    {
        // Port 0 on the given address. Start binds it immediately, so the returned port is valid
        // before the game connects.
        var listener = new TcpListener(at, 0);
        listener.Start();
        new Thread(() =>
        {
            // The background thread blocks in AcceptSocket until the game connects. It serves that
            // single connection and stops the listener, so later connections are refused.
            Socket client = listener.AcceptSocket(), server = new Socket(SocketType.Stream, ProtocolType.Tcp);
            listener.Stop();
            // NoDelay makes the lone first byte go out at once rather than being held by Nagle's
            // algorithm and merged with the rest, which is what makes the split visible to the
            // client.
            client.NoDelay = true;
            server.Connect(IPAddress.Loopback, Play.Server.TcpPort);
            // Client-to-server traffic passes whole on a second thread, and server-to-client
            // traffic is split on this one. Both threads are background threads so they do not
            // keep the process alive.
            new Thread(() => Pipe(client, server, false)) { IsBackground = true }.Start();
            Pipe(server, client, true);
        }) { IsBackground = true }.Start();
        return ((IPEndPoint)listener.LocalEndpoint).Port;
    }

    static void Pipe(Socket from, Socket to, bool inPieces)
    {
        // Each Receive of up to 64 KiB is forwarded as one unit, split or not.
        var buffer = new byte[65536];
        int got;
        try
        {
            // Receive returns 0 when the peer closes, which ends the loop. Socket errors end it
            // quietly through the empty catch.
            while ((got = from.Receive(buffer)) > 0)
            {
                // Example: got = 10 with inPieces sends 1 byte, sleeps 50 ms, then sends 9.
                // Without inPieces, first equals got, so the second Send has length 0 and there is
                // no pause.
                int first = inPieces ? 1 : got;
                to.Send(buffer, 0, first, SocketFlags.None);
                Thread.Sleep(inPieces ? 50 : 0);
                to.Send(buffer, first, got - first, SocketFlags.None);
            }
        }
        catch (Exception) { }
    }

    [Fact]
    public void RegisterShowsTheServersRefusalThenANewAccountGoesOnToTheAvatarStep()
    {
        string taken = Unique();
        // The taken account is created on the server so the later register attempt collides with
        // it.
        Play.Server.GameManagerAddAccount(taken, "pass123");
        Play.Start("GameManager");
        // The trailing "_" and the 5-digit password below are both refused by the client, so their
        // tips are read at once.
        Play.Do("wait 3", "press LoginWidget.OnShowRegister", "type RegisterWidget.Username " + taken + "_",
            "type RegisterWidget.Password 123456", "press RegisterWidget.OnRegister");
        Assert.Contains("账号必须为数字和字母哦", Play.Do("screen"));
        Assert.Contains("LoginController/View/Register/Username", Play.Do("wait 2", "screen"));   // back on the register form
        Play.Do("type RegisterWidget.Username " + taken, "type RegisterWidget.Password 12345", "press RegisterWidget.OnRegister");
        Assert.Contains("密码长度不能小于六位", Play.Do("screen"));
        // Reopens the form. Username still holds the taken name, and the 6-digit password passes
        // the local checks, so the refusal now comes from the server and needs Until.
        Play.Do("wait 2", "press LoginWidget.OnShowRegister", "type RegisterWidget.Password 123456", "press RegisterWidget.OnRegister");
        Assert.Contains("Tip/TipText: Text \"该账号已被注册\"", Until("该账号已被注册"));
        Assert.Contains("LoginController/View/Register/Username", Play.Do("wait 2", "screen"));   // back on the register form
        string name = Unique();
        // Only the username is retyped. The password field keeps "123456", which the server check
        // at the end confirms was stored.
        Play.Do("wait 2", "press LoginWidget.OnShowRegister", "type RegisterWidget.Username " + name, "press RegisterWidget.OnRegister");
        // Reaching the avatar step's nickname field is what shows that registration succeeded.
        Assert.Contains("LoginController/View/Avatar/Nickname", Until("Avatar/Nickname"));
        Assert.Equal("123456", Play.Server.GameManagerFindAccount(name).Password);
    }

    [Fact]
    public void TheAvatarStepRefusesAnEmptyOrInvalidNicknameThenSavesTheNameAndHead()
    {
        string name = Unique();
        Play.Start("GameManager");
        Play.Do("wait 3", "press LoginWidget.OnShowRegister", "type RegisterWidget.Username " + name,
            "type RegisterWidget.Password pass123", "press RegisterWidget.OnRegister");
        string screen = Until("Avatar/Nickname");
        // The proposed nickname must be one of eight fixed names.
        Assert.Matches("Avatar/Nickname: InputField \"(聪明的小熊|答题小能手|快乐的企鹅|勇敢的骑士|智慧猫头鹰|奔跑的小鹿|学霸小兔|机灵的松鼠)\"", screen);
        // Both an empty nickname and "a b" with a space are refused. After 2 s the field still
        // holds "a b", so the main scene was not entered.
        Play.Do("type AvatarWidget.Nickname ", "press AvatarWidget.OnSetNickNameAndAvatar", "type AvatarWidget.Nickname a b",
            "press AvatarWidget.OnSetNickNameAndAvatar", "wait 2");
        Assert.Contains("Avatar/Nickname: InputField \"a b\"", Play.Do("screen"));
        Play.Do("type AvatarWidget.Nickname 小明_1", "press AvatarWidget.OnSetNickNameAndAvatar");
        Assert.Contains("MainController/View/NickName: Text \"小明_1\"", Until(Header));
        var account = Play.Server.GameManagerFindAccount(name);
        Assert.Equal("小明_1", account.Nickname);
        // The saved head is one of head/1.jpg to head/8.jpg on the image host.
        Assert.Matches("^http://img.quizgame.example/head/[1-8].jpg$", account.Head);
    }

    [Fact]
    public void QQLoginGoesThroughThePhoneAndTheSocketToTheMainScene()
    {
        Play.Start("GameManager");
        // QQ sign-in goes through the engine's phone sign-in. The header then shows
        // Engine.SignInId as the nickname.
        Play.Do("wait 3", "press LoginQQ.StartLogin");
        string screen = Until(Header);
        Assert.Contains("MainController/View/NickName: Text \"" + Engine.SignInId + "\"", screen);
        Assert.Equal("MainScene", Scene());
    }

    [Fact]
    public void TheNextStartLogsInFromTheSavedUserData()
    {
        // A new temp directory means no LocalUserData exists yet. The second Play.Start below
        // reads only what NewPlayer's run saved there.
        string dir = Path.Combine(Path.GetTempPath(), "selnoLio-tests", Guid.NewGuid().ToString("N"));
        // Cuts out the text after "MelmeLinID: Text \"" up to the next quote, so "...MelmeLinID:
        // Text \"1042\"" yields "1042".
        string id = NewPlayer(Unique(), dir).Split(Header + ": Text \"")[1].Split('"')[0];
        Play.Start("GameManager", dataPath: dir);
        // No login steps are sent, so reaching the header with the same id is the proof of
        // auto-login.
        Assert.Contains(Header + ": Text \"" + id + "\"", Until(Header));
    }

    [Fact]
    public void TheHeaderShowsTheSyncedAttributesAndItsSettingsSwapTheSoundIconAndQuit()
    {
        string name = Unique();
        int id = Play.Server.GameManagerAddAccount(name, "pass123", "小蓝", "http://img.quizgame.example/head/3.jpg");
        // The header is expected to show 777 as Gold, so attribute index 10 is what the Gold text
        // displays.
        Play.Server.GmAccounts[id].Attrs[10] = 777;
        Play.Server.GmAccounts[id].Diamond = 33;
        Play.Start("GameManager");
        Play.Do("wait 3", "type LoginWidget.Username " + name, "type LoginWidget.Password pass123", "press LoginWidget.OnLogin");
        string screen = Until(Header);
        foreach (string shown in new[] { "Gold: Text \"777\"", "Diamond: Text \"33\"", "NickName: Text \"小蓝\"", "MelmeLinID: Text \"" + id + "\"" })
            Assert.Contains("MainController/View/" + shown, screen);
        // The Sound button stays hidden until the settings gear is pressed.
        Assert.DoesNotContain("View/Sound", screen);
        Assert.Contains("View/Sound: Image SoundOff", Play.Do("press MainController.ClickSettings", "press MainController.ClickSound", "screen"));
        // The mute choice is persisted as JSON in LocalUserData under the persistent data path.
        Assert.Contains("\"Mute\":true", File.ReadAllText(Path.Combine(Engine.PersistentDataPath, "LocalUserData")));
        Play.Do("press MainController.QuitGame", "wait 1");
        // QuitGame only opens the exit popup; QuitRequested is set only after ConfirmQuitGame.
        Assert.True(Engine.Lookup("MainController/View/PopupExit").activeInHierarchy);
        Play.Do("press MainController.ConfirmQuitGame");
        Assert.True(Engine.QuitRequested);
    }

    [Fact]
    public void TheNicknameChangeRefusesAnEmptyNameThenRefreshesTheHeaderAndTheUserInfo()
    {
        string name = Unique();
        NewPlayer(name);
        // The 0.5 s wait lets the nickname panel open. The empty name is refused locally, so the
        // tip is read without waiting.
        Play.Do("press MainController.ShowUserInfoView", "press MainController.ShowNickName", "wait 0.5",
            "type NickNameSetting.NickNameInput ", "press NickNameSetting.ConfirmSetNickName");
        Assert.Contains("NickNameSetting/TipText: Text \"昵称不能为空\"", Play.Do("screen"));
        Play.Do("type NickNameSetting.NickNameInput 新名字", "press NickNameSetting.ConfirmSetNickName");
        // The wait targets the user info view's refreshed nickname. The same screen must also show
        // the header updated.
        string screen = Until("UserInfoView/NickName: Text \"新名字\"");
        Assert.Contains("MainController/View/NickName: Text \"新名字\"", screen);
        Assert.Equal("新名字", Play.Server.GameManagerFindAccount(name).Nickname);
    }

    [Fact]
    public void TheEducationWizardTakesTheRealNameASchoolPickedByAreaAndTheGrade()
    {
        string name = Unique();
        NewPlayer(name);
        // Submitting an empty real name shows a tip locally.
        Play.Do("press MainController.ShowEducation", "press EducationSetting.SetRealName");
        Assert.Contains("RealNameTipText: Text \"姓名不能为空\"", Play.Do("screen"));
        // Searching for a school name the server does not know returns a not-found message, which
        // is awaited with Until.
        Play.Do("type EducationSetting.RealNameInput 张三", "press EducationSetting.SetRealName",
            "type EducationSetting.SchoolInput 没有这所", "press EducationSetting.SearchSchoolByName");
        Assert.Contains("没有您要找的学校哦~", Until("没有您要找的学校哦~"));
        // Each press of SelectCityAndGradeButton chooses one level: province, city, district,
        // school, then grade. The Until calls wait where the next list comes from the server.
        Play.Do("press EducationSetting.StartManualSettingSchool", "press CityAndGradeButton.SelectCityAndGradeButton",
            "press CityAndGradeButton.SelectCityAndGradeButton");
        Until("东城区");
        Play.Do("press CityAndGradeButton.SelectCityAndGradeButton");
        Until("东城区第一小学");
        Play.Do("press CityAndGradeButton.SelectCityAndGradeButton", "wait 1", "press CityAndGradeButton.SelectCityAndGradeButton", "wait 2",
            "press MainController.ShowUserInfoView");
        string screen = Until("UserInfoView/City: Text \"北京市北京市东城区\"");
        Assert.Contains("UserInfoView/School: Text \"东城区第一小学\"", screen);
        Assert.Contains("UserInfoView/Grade: Text \"一年级上\"", screen);
        var account = Play.Server.GameManagerFindAccount(name);
        // The server fields are compared as one tuple so a mismatch shows all three values
        // together.
        Assert.Equal(("张三", "11010101", 11), (account.RealName, account.SchoolId, account.Grade));
    }

    [Fact]
    public void TheAreaPickerGoesFromTheProvincesToTheirCities()
    {
        // A dedicated data directory so the restart below reads the city this run saves.
        string dir = Path.Combine(Path.GetTempPath(), "selnoLio-tests", Guid.NewGuid().ToString("N"));
        NewPlayer(Unique(), dir);
        Play.Do("press MainController.ShowUserInfoView", "press MainController.ShowArea", "wait 0.5");
        // Opening the area picker first asks for a province.
        Assert.Contains("AreaSetting/TipText: Text \"请先选择省份\"", Play.Do("screen"));
        // After one press the tip names the province, the city list holds 北京市, and the user info
        // city text already reads 北京北京市.
        string screen = Play.Do("press CityAndGradeButton.SelectCityAndGradeButton", "wait 0.5", "screen");
        Assert.Contains("AreaSetting/TipText: Text \"已选择：北京/请选择城市\"", screen);
        Assert.Contains("AreaSetting/ButtonList/CityAndGradeButton(Clone)/ButtonText: Text \"北京市\"", screen);
        Assert.Contains("UserInfoView/City: Text \"北京北京市\"", screen);
        // The chosen city is kept: the next start shows it.
        Play.Do("press CityAndGradeButton.SelectCityAndGradeButton", "wait 1");
        // The restart uses the same data directory and sends no login steps, so the city shown
        // after auto-login comes from saved state.
        Play.Start("GameManager", dataPath: dir);
        Until(Header);
        Assert.Contains("UserInfoView/City: Text \"北京北京市\"", Play.Do("press MainController.ShowUserInfoView", "wait 0.5", "screen"));
    }
}
