using System;
using System.IO;
using System.Linq;
using System.Text.Json.Nodes;
using System.Threading;
using StandIn;
using UnityEngine;
using Xunit;
using static Play;

/// <summary>GameDoor: lottery, prize bag, purchases, video upload, resume.</summary>
public class GameDoorShopTests
{
    /// <summary>
    /// Path prefixes of the message box, main screen, wheel, prize bag and address dialogs used to
    /// build screen-line assertions.
    /// </summary>
    const string Box = "UICanvas/dlgMsgBox/bg/";
    const string Main = "UICanvas/dlguimain/bg2/";
    const string Wheel = "UICanvas/dlgchoujiang/bg/";
    const string Bag = "UICanvas/dlgjiangpingbao/frame/";
    const string Addr = "UICanvas/dlgyoujixinxi/";


    /// <summary>Draws always the same number, so the weighted wheel lands where the test says.</summary>
    class FixedRandom : System.Random { public int Value; public override int Next(int maxValue) { return Value; } }

    [Fact]
    public void LotteryStopsOnTheDrawnSlotAndAppliesItsPrize()
    {
        var me = Play.StartGameDoorAs(Id("draw"), u => { u.Res["ticket_prize"] = 3; u.Res["money"] = 10; u.BuyBook = 1; });
        var random = new FixedRandom { Value = 59 };   // weights 20+15+12+12 before slot 5: 50 coins
        // The server draws from this instance until finally puts a new Random in its place.
        Play.Server.GameDoorRandom = random;
        try
        {
            Play.Do("click " + Main + "Group_Right/huodongchoujiang");
            string screen = Play.WaitFor(Wheel + "btn_chouyici/Text");
            // The wheel shows 3 draws left, slot 14 labelled 1 and a coin image on slot 5.
            Assert.Contains(Wheel + "btn_chouyici/Text: Text \"马上抽奖(剩余3)\"", screen);
            Assert.Contains(Wheel + "items/item14/Button/Text: Text \"1\"", screen);
            Assert.Contains(Wheel + "items/item5/img: Image props/coin", screen);
            Play.Do("click " + Wheel + "btn_chouyici");
            Play.WaitFor("UICanvas/dlgtishi/button");
            Assert.True(Shown(Wheel + "items/item5/item"));
            // Only the drawn slot's highlight is shown: exactly one of the 14.
            Assert.Equal(1, Enumerable.Range(1, 14).Count(i => Shown(Wheel + "items/item" + i + "/item")));
            Assert.Contains("UICanvas/dlgtishi/prop: Image props/coin", Screen());
            Play.Do("click UICanvas/dlgtishi/button");
            screen = Play.WaitFor("剩余2");
            // The 10 starting coins plus the 50-coin prize give 60, and one ticket has been spent.
            Assert.Contains(Wheel + "text_1: Text \"60\"", screen);
            Assert.Equal((60, 2), (me.Res["money"], me.Res["ticket_prize"]));

            random.Value = 67;   // slot 6: a 测评资格, counted on the wheel and the main screen
            Play.Do("click " + Wheel + "btn_chouyici");
            Play.WaitFor("UICanvas/dlgtishi/button");
            Play.Do("click UICanvas/dlgtishi/button");
            screen = Play.WaitFor("剩余1");
            // The new chance is counted on both the wheel and the main screen, each reading 2.
            Assert.Contains(Wheel + "text_3: Text \"2\"", screen);
            Assert.Contains(Main + "text_3: Text \"2\"", screen);

            random.Value = 112;   // slot 13: the e-book, an object prize for the prize bag
            Play.Do("click " + Wheel + "btn_chouyici");
            Play.WaitFor("UICanvas/dlgtishi/button");
            Assert.True(Shown(Wheel + "items/item13/item"));
            Play.Do("click UICanvas/dlgtishi/button");
            Assert.Contains("剩余0", Play.WaitFor("剩余0"));
            // The object prize lands in the server bag as its only entry, carrying this name.
            Assert.Equal("《论语》绘本电子版", (string)me.Bag.Single().Info["name"]);
            Play.Do("click " + Wheel + "btn_chouyici");
            // With no tickets left, drawing shows the message box instead of spinning.
            Assert.Contains(Box + "Text: Text \"抽奖券不足，完成练习赛奖励可获得抽奖券\"", Play.WaitFor("抽奖券不足"));
            // The main screen shows the coins the prize added once the wheel is closed.
            Assert.Contains(Main + "text_1: Text \"60\"", Play.Do("click " + Box + "ButtonSure", "click " + Wheel + "btn_fanhui", "screen"));
        }
        finally { Play.Server.GameDoorRandom = new System.Random(); }
    }

    [Fact]
    public void PrizeBagListsItemsOpensLinkClaimsAndTakesAnAddressOnce()
    {
        // Prize details come from the server's data file, so each bag entry carries the same info
        // a drawn prize would.
        JsonArray stuff = JsonNode.Parse(File.ReadAllText(Path.Combine(Play.Server.DataDir, "gamedoor-prizes.json")))["stuff"].AsArray();
        var me = Play.StartGameDoorAs(Id("bag"), u =>
        {
            // Item 3 goes in first, then item 1, so Bag[0] is item 3 (StuffId 9003) and Bag[1]
            // item 1 (StuffId 9001); each Info is a deep copy, an object of its own rather than a
            // node of the loaded array.
            foreach (int itemId in new[] { 3, 1 })
                u.Bag.Add(new GameDoorStuff { StuffId = 9000 + itemId, Code = "C" + itemId, Info = stuff.First(s => (int)s["item_id"] == itemId).DeepClone().AsObject() });
        });
        Play.Do("click " + Main + "btn_jiangpinbao");
        string screen = Play.WaitFor(Bag + "right/name");
        string rows = Bag + "item1/Scroll View/Viewport/Content/";
        // Rows appear as jiangpinitemcopy clones, never as the item1 template itself; the right
        // panel starts on the e-book.
        Assert.Contains(rows + "jiangpinitemcopy1: Button", screen);
        Assert.DoesNotContain(rows + "item1", screen);
        Assert.Contains(Bag + "right/name: Text \"《论语》绘本电子版\"", screen);
        Play.Do("click " + Bag + "right/btn_getReward");
        // The e-book's claim dialog shows its instructions; its Button opens the award link and
        // closes the dialog.
        Assert.Contains("UICanvas/dlglingqujiangpin/showbg/Scroll View/Viewport/Content: Text \"点击领取按钮打开领取页面\\n凭兑换码领取\\n\"", Screen());
        Play.Do("click UICanvas/dlglingqujiangpin/showbg/Button");
        Assert.Equal(new[] { "http://www.galvimex.example/award/lunyu" }, Engine.OpenedUrls);
        Assert.DoesNotContain("dlglingqujiangpin", Screen());

        // Choosing the second row and claiming opens the address form for the notebook.
        Play.Do("click " + rows + "jiangpinitemcopy1", "click " + Bag + "right/btn_getReward");
        Assert.Contains(Bag + "right/desc: Text \"印有《千字文》的精装笔记本\"", Play.WaitFor(Addr + "inputbg/btn_confirm"));
        // Only the name is typed, so confirming reports the empty fields.
        Play.Do("type " + Addr + "inputbg/nameInput 李四", "click " + Addr + "inputbg/btn_confirm");
        Assert.Contains("收件人、电话、收件地址不能为空", Screen());
        Play.Do("click " + Box + "ButtonSure", "type " + Addr + "inputbg/phoneNumberInput 13900000000",
            "type " + Addr + "inputbg/addressInput 上海市1号", "click " + Addr + "inputbg/btn_confirm");
        // After a full address the form gives way to a read-only summary, and the server keeps the
        // address on Bag[1].
        string shown = Addr + "showbg/Scroll View/Viewport/Content: Text \"收件人：李四\\n\\n联系电话：13900000000\\n\\n收件地址：上海市1号\\n\\n领取说明：\\n";
        Assert.Contains(shown, Play.WaitFor("收件人：李四"));
        Assert.DoesNotContain(Addr + "inputbg", Screen());
        Assert.Equal("上海市1号", me.Bag[1].Address.Address);
        // Claiming again shows the saved summary without the form, so the address is asked for
        // only once.
        Play.Do("click " + Addr + "btn_close", "click " + Bag + "right/btn_getReward");
        Assert.Contains(shown, Play.WaitFor("收件人：李四"));
        Assert.DoesNotContain(Addr + "inputbg", Screen());
    }

    /// <summary>
    /// Each row gives the kind, the dlgjiesuo panel that kind uses, its price, a text the panel
    /// must show and the success text.
    /// </summary>
    [Theory]
    [InlineData("hp", "bg2", "6元", "今天还能再买 3 次", "体力购买成功")]
    [InlineData("ticket_match", "bg3", "10元", "您还可以购买 5 次", "正式测评资格购买成功")]
    [InlineData("unlock", "bg", "6元", "dlgjiesuo/bg/close", "测评解锁成功")]
    public void PurchasesGoThroughWechatPayAndGrantOnlyWhenPaid(string kind, string panel, string price, string shown, string done)
    {
        var me = Play.StartGameDoorAs(Id("pay"), u => u.BuyBook = 1);
        // Formal tickets are bought from the formal screen and unlocks from the match list; hp is
        // bought from the main screen.
        if (kind == "ticket_match") { Play.Do("click " + Main + "Group_Middle/zhengshisai"); Play.WaitFor("dlgzhengshisai/bg/text_tishi"); }
        if (kind == "unlock") { Play.Do("click " + Main + "Group_Middle/lianxisai"); Play.WaitFor("dlgsaishilibiao/btn_fanhui"); }
        string open = kind == "hp" ? Main + "btn_2" : kind == "ticket_match" ? "UICanvas/dlgzhengshisai/bg/btn_canjiajihui" : "UICanvas/dlgsaishilibiao/item3/jiesuo";
        Play.Do("click " + open);
        string screen = Play.WaitFor("dlgjiesuo/" + panel + "/sure");
        Assert.Contains("UICanvas/dlgjiesuo/" + panel + "/money_text: Text \"" + price + "\"", screen);
        Assert.Contains(shown, screen);
        // Confirming the panel and then the channel calls payWechat on the phone side and closes
        // both dialogs.
        Play.Do("click UICanvas/dlgjiesuo/" + panel + "/sure", "click UICanvas/dlggoumaiqudao/bg/sure", "wait 1");
        Assert.Contains("payWechat(", string.Join(" ", AndroidJavaObject.Calls));
        Assert.DoesNotContain("dlgjiesuo", Screen());
        Assert.DoesNotContain("dlggoumaiqudao", Screen());
        // Counts the unlocked match ids the server returns for this account.
        int Unlocked() => JsonNode.Parse(Play.Post("game.galvimex.example/match/buy", "uid", me.Id.ToString()))["saleids"].AsArray().Count;
        // Without a paid answer nothing is granted: hp stays 5, tickets 1 and unlocks 2.
        Assert.Equal((5, 1, 2), (me.Res["hp"], me.Res["ticket_match"], Unlocked()));

        // The test's own paid answer: the order is paid before the game hears from the phone.
        string last = Play.Server.LastGameDoorOrderId;
        Play.Do("click " + open, "wait 0.5", "click UICanvas/dlgjiesuo/" + panel + "/sure", "click UICanvas/dlggoumaiqudao/bg/sure");
        // Waits up to 5 s for the new order, then marks it paid on the server before the phone's
        // answer 0 is set.
        Assert.True(SpinWait.SpinUntil(() => Play.Server.LastGameDoorOrderId != last, 5000));
        Play.Server.PayOrder(Play.Server.LastGameDoorOrderId);
        AndroidJavaObject.PayAnswer = "0";
        screen = Play.WaitFor("支付成功");
        Assert.Contains("UICanvas/dlgzhifujieguo/bg/TitleText: Text \"支付成功\"", screen);
        Assert.Contains("UICanvas/dlgzhifujieguo/bg/Text: Text \"" + done + "\"", screen);
        // Only the bought kind rises: hp 5 to 10, tickets 1 to 2, or unlocks 2 to 3.
        Assert.Equal((kind == "hp" ? 10 : 5, kind == "ticket_match" ? 2 : 1, kind == "unlock" ? 3 : 2), (me.Res["hp"], me.Res["ticket_match"], Unlocked()));
        if (kind == "hp") Assert.Contains(Main + "text_2: Text \"10\"", screen);
        if (kind == "unlock") Assert.DoesNotContain("dlgsaishilibiao/item3/jiesuo", screen);
        Play.Do("click UICanvas/dlgzhifujieguo/bg/backButton");
        Assert.DoesNotContain("dlgzhifujieguo", Screen());
    }

    [Theory]
    [InlineData("hp", "购买体力次数已经用完")]
    [InlineData("ticket_match", "购买正式测评资格次数已经用完")]
    public void PurchasesStopWhenNoneAreLeftToday(string kind, string message)
    {
        // Three hp buys today and five formal tickets bought put both purchases at their limit.
        Play.StartGameDoorAs(Id("none"), u => { u.BuyBook = 1; u.HpBuyDay = DateTime.Now.Date; u.HpBoughtToday = 3; u.ZigeBought = 5; });
        if (kind == "hp") Play.Do("click " + Main + "btn_2", "click UICanvas/dlgjiesuo/bg2/sure");
        else
        {
            Play.Do("click " + Main + "Group_Middle/zhengshisai");
            Play.WaitFor("dlgzhengshisai/bg/text_tishi");
            Play.Do("click UICanvas/dlgzhengshisai/bg/btn_canjiajihui");
            Play.WaitFor("dlgjiesuo/bg3/sure");
            Play.Do("click UICanvas/dlgjiesuo/bg3/sure");
        }
        // The limit message shows and no payment channel dialog opens.
        Assert.Contains(Box + "Text: Text \"" + message + "\"", Screen());
        Assert.DoesNotContain("dlggoumaiqudao", Screen());
    }

    [Fact]
    public void VideoUploadStopsTheMusicUntilThePhoneIsDone()
    {
        string id = Id("film");
        Play.StartGameDoorAs(id);
        Assert.True(SoundManager.Instance.IsBGSoundPlay());
        // The upload button calls startShortFilm with the account id and pw, and the background
        // music stops.
        Play.Do("click " + Main + "Group_Middle/shangchuancaiyi", "wait 1");
        Assert.Contains("startShortFilm(" + id + ",pw)", AndroidJavaObject.Calls);
        Assert.False(SoundManager.Instance.IsBGSoundPlay());
        // Waiting FilmSeconds lets the phone side finish, after which the music must be playing
        // again.
        Play.Do("wait " + AndroidJavaObject.FilmSeconds);
        Assert.True(SoundManager.Instance.IsBGSoundPlay());
    }

    [Fact]
    public void ResumeRefreshesTheCountersFromTheServer()
    {
        var me = Play.StartGameDoorAs(Id("resume"), u => u.BuyBook = 1);
        // Server values change while the game is running; pause then resume must fetch them again.
        lock (Play.Server) { me.Res["money"] = 321; me.Res["hp"] = 9; me.Res["ticket_match"] = 4; }
        Play.Do("pause", "resume");
        // WaitFor returns once the coin counter shows 321, and the hp and ticket counters must
        // match the server too.
        string screen = Play.WaitFor(Main + "text_1: Text \"321\"");
        Assert.Contains(Main + "text_1: Text \"321\"", screen);
        Assert.Contains(Main + "text_2: Text \"9\"", screen);
        Assert.Contains(Main + "text_3: Text \"4\"", screen);
    }
}
