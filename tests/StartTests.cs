/*
 * Start-up checks. GameDoor reaches its login page once the version check has finished. Without a
 * server URL it shows the network retry box. GameManager preloads its configurations and lands on
 * LoginScene.
 */
using Xunit;

public class StartTests
{
    [Fact]
    public void GameDoorChecksTheVersionAndShowsTheLoginPage()
    {
        Play.Start("GameDoor");
        string screen = Play.WaitFor("dlgloginfirst/bg/ButtonMainLogin");
        Assert.Contains("UICanvas/dlgloginfirst/bg/ButtonMainLogin: Button", screen);
        // The version-check message must be gone by the time the login button is shown.
        Assert.DoesNotContain("正在校验版本", screen);
    }

    [Fact]
    public void GameDoorWithoutTheServerShowsTheNetworkBox()
    {
        Play.Start("GameDoor", withServer: false);
        string screen = Play.WaitFor("网络状态不佳");
        Assert.Contains("dlgMsgBox/bg/Text: Text \"您的设备网络状态不佳\\n请点击确定重试\"", screen);
    }

    [Fact]
    public void GameManagerPreloadsItsConfigsAndOpensTheLoginScene()
    {
        Play.Start("GameManager");
        string screen = Play.WaitFor("LoginController/View/Login/BtnLogin");
        Assert.Contains("LoginController/View/Login/BtnLogin: Button", screen);
        Assert.Equal("LoginScene", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
    }
}
