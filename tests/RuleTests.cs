/*
 * Checks three rules through the project's own types: a player-attribute packet survives Serialize
 * and Deserialize and lands in UserData, rank titles are chosen by score bands, and QuestionData
 * splits its text and image parts and answers.
 */
using LitJson;
using Xunit;

/// <summary>Rules the jobs rest on, through the project's own code.</summary>
public class RuleTests
{
    [Fact]
    public void AttributeSyncRoundTripsAsTheSocketSendsIt()
    {
        var sent = new Packet.PacketSyncPlayer();
        sent.SetAttr((int)Packet.PacketSyncPlayer.Attrs.ATTR_GOLD, 500);
        sent.SetAttr((int)Packet.PacketSyncPlayer.Attrs.ATTR_VIGOR, 7);
        sent.SetAttr((int)Packet.PacketSyncPlayer.Attrs.ATTR_HPJAR, 2);
        // The same bytes are read back from offset 0, just as a received socket body would be.
        byte[] body = sent.Serialize();

        var received = new Packet.PacketSyncPlayer();
        received.Deserialize(ref body, 0);
        var user = new UserData();
        // Level is set before the sync and checked after it, showing that attributes not in the
        // packet are left as they were.
        user.Level = 4;
        user.SyncAttr(ref received);

        Assert.Equal(500, user.Gold);
        Assert.Equal(7, user.Vigor);
        // The HPJAR attribute is stored as the count in Items[2].
        Assert.Equal(2, user.Items[2]);
        Assert.Equal(4, user.Level);
    }

    /// <summary>
    /// Each pair sits on a band edge: 1000 is still Bronze and 1001 is Silver, and 5000 is Platinum
    /// and 5001 is Diamond.
    /// </summary>
    [Theory]
    [InlineData(0, RankTitle.None)]
    [InlineData(1000, RankTitle.Bronze)]
    [InlineData(1001, RankTitle.Silver)]
    [InlineData(3500, RankTitle.Gold)]
    [InlineData(5000, RankTitle.Platinum)]
    [InlineData(5001, RankTitle.Diamond)]
    public void RankTitleBandsIncludeTheirUpperBound(int score, RankTitle title)
    {
        Assert.Equal(title, Helper.GetRankTitle(score));
    }

    [Fact]
    public void QuestionPartsAndAnswersAreParsed()
    {
        // The content's "||" separates a "T:" text part from an "IMG:" part. A correct value of 2
        // is read as index 1, and an image-only answer has empty text.
        var q = new QuestionData(JsonMapper.ToObject(
            "{\"id\":3,\"content\":\"T:1+1=?||IMG:a.png\",\"tips\":\"t\",\"author\":\"x\",\"discipline_id\":2," +
            "\"correct\":2,\"answers\":[\"T:1\",\"2\",\"IMG:b.png\"]}"));
        Assert.Equal("1+1=?", q.Question);
        Assert.Equal("a.png", q.ImgFileName);
        Assert.Equal(1, q.Correct);
        Assert.Equal(new[] { "1", "2", "" }, q.Answers.ConvertAll(a => a.Answer).ToArray());
        Assert.Equal("b.png", q.Answers[2].ImgFileName);
    }
}
