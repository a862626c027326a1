/*
 * Checks that the server refuses a money spend of one more than the account holds, and that
 * neither the server's balance nor the client's GameDataPool.s_ud changes.
 */
using selnoLio;
using Xunit;

/// <summary>The stand-in server's own rules, through the programs' calls.</summary>
public class ServerTests
{
    [Fact]
    public void ASpendBeyondWhatIsHeldIsRefusedAndNothingChanges()
    {
        string guid = Play.Id("srv");
        int money = Play.StartGameDoorAs(guid).Res["money"];

        GameMain.GetHttpClient().QueryChangeRes(selnoLio.HttpClient.RES_TYPE.MONEY, money + 1, false, false, selnoLio.HttpClient.REASON.RES_USE_PROP1);
        Assert.Contains("不足", Play.WaitFor("不足"));

        Assert.Equal(money, Play.Server.FindGameDoorUser(guid).Res["money"]);
        Assert.Equal(money, GameDataPool.s_ud.Money);
    }
}
