// Part of the stand-in server: the GameDoor program's state (users, scores, orders, prize bags), its data files and helpers.
using System.Buffers.Binary;
using System.IO.Compression;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Json.Nodes;
using Microsoft.AspNetCore.Http;

namespace StandIn
{
    /// <summary>One GameDoor player. Tests may read or change the fields while holding lock(server).</summary>
    public class GameDoorUser
    {
        public int Id;
        public string Guid = "", Password = "", UnionKey = "";
        public string Nickname = "", Head = "", RealName = "", Phone = "", BirthYear = "", Orgname = "", Message = "";
        public int Sex, Role, BuyBook, IsShow, VideoType;
        public string Created = "", Updated = "";
        /// <summary>money, hp, ticket_match, binggun, tanghulu, ticket_prize.</summary>
        public Dictionary<string, int> Res = new Dictionary<string, int>();
        public HashSet<int> BoughtSaleids = new HashSet<int>();
        public DateTime HpBuyDay;
        public int HpBoughtToday, ZigeBought;
        /// <summary>Bumped when a play starts (hp or ticket_match spent), so the next score save opens a new run.</summary>
        public int RunEpoch;
        public List<int> PendingDraws = new List<int>();
        public List<GameDoorStuff> Bag = new List<GameDoorStuff>();
        public GameDoorAddress LastAddress;
        public HashSet<string> ClaimedMissions = new HashSet<string>();
    }

    public class GameDoorStuff
    {
        public int StuffId;
        public JsonObject Info;
        public string Code = "", MatchName = "";
        public long Updated, Expire;
        public GameDoorAddress Address;
    }

    public class GameDoorAddress { public string Name = "", Phone = "", Address = ""; }

    class GameDoorScore
    {
        public int Id, Uid, MatchId, Total, Best, Current, Count, Epoch = -1;
        public long BestSeq, TotalSeq;
        public string Name = "", Head = "";
    }

    class GameDoorOrder
    {
        public string Id;
        public int Uid, Type, Price, SaleId;
        public bool Paid, Granted;
    }

    public partial class StandInServer
    {
        /// <summary>A test's override of the "version" the version JSON announces (Data/gamedoor-config.json holds it); newer than 1.0.27 makes GameDoor demand an update.</summary>
        public string GameDoorVersion { get; set; }
        /// <summary>A test's overrides of the version JSON's switches.</summary>
        public int? GameDoorWeixin { get; set; }
        public int? GameDoorZhengshiceping { get; set; }
        public int? GameDoorShipinopen { get; set; }
        /// <summary>Drives the lottery; a test may set a seeded one.</summary>
        public Random GameDoorRandom { get; set; } = new Random();
        /// <summary>The order made last by POST pay.galvimex.example/wx/pay (also sent as data.prepayid).</summary>
        public string LastGameDoorOrderId { get; private set; }

        const string GdGameHost = "game.galvimex.example";
        const string GdStaticHost = "static.galvimex.example";
        const string GdImgHost = "img.galvimex.example";
        const string GdMatchPath = "/torrario_matches.json";
        const string GdPrizePath = "/torrario_prizes.json";

        static readonly JsonSerializerOptions GdJsonOpts = new JsonSerializerOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };
        static readonly string[] GdResNames = { "money", "hp", "ticket_match", "binggun", "tanghulu", "ticket_prize" };
        static readonly Dictionary<string, string> GdResTitles = new Dictionary<string, string> {
            ["money"] = "金币", ["hp"] = "体力", ["ticket_match"] = "测评资格", ["binggun"] = "冰棍", ["tanghulu"] = "糖葫芦", ["ticket_prize"] = "抽奖券" };

        JsonObject gdConfig, gdPrizes;
        JsonArray gdPractice, gdFormal;
        List<int> gdFreeSaleids = new List<int>();
        Dictionary<string, JsonArray> gdBanks = new Dictionary<string, JsonArray>();
        Dictionary<string, int> gdCodes = new Dictionary<string, int>();           // code → uid that used it, 0 = unused
        readonly List<GameDoorUser> gdUsers = new List<GameDoorUser>();
        readonly Dictionary<int, GameDoorScore> gdScoreById = new Dictionary<int, GameDoorScore>();
        readonly Dictionary<string, GameDoorScore> gdScores = new Dictionary<string, GameDoorScore>(); // "match:uid"
        readonly Dictionary<string, GameDoorOrder> gdOrders = new Dictionary<string, GameDoorOrder>();
        int gdNextUserId = 100001, gdNextScoreId = 1, gdNextStuffId = 1, gdNextOrder = 1;
        long gdSeq;
        byte[] gdPng;

        void LoadGameDoorData()
        {
            gdConfig = GdRead("gamedoor-config.json").AsObject();
            gdPrizes = GdRead("gamedoor-prizes.json").AsObject();
            var practice = GdRead("gamedoor-practice.json");
            gdPractice = GdMatches(practice["matches"].AsArray());
            foreach (var s in practice["free_saleids"].AsArray()) gdFreeSaleids.Add((int)s);
            gdFormal = GdMatches(GdRead("gamedoor-formal.json")["matches"].AsArray());
            foreach (var kv in GdRead("gamedoor-questions.json")["banks"].AsObject()) gdBanks[kv.Key] = kv.Value.AsArray();
            foreach (var c in GdRead("gamedoor-codes.json")["codes"].AsArray()) gdCodes[(string)c] = 0;
            gdPng = GdBlankPng(64, 64);
        }

        JsonNode GdRead(string name) { return JsonNode.Parse(File.ReadAllText(Path.Combine(DataDir, name))); }

        /// <summary>Turns the day offsets of the data file into unix start/end times around now.</summary>
        static JsonArray GdMatches(JsonArray src)
        {
            long now = GdNow();
            var list = new JsonArray();
            foreach (var m in src)
            {
                var o = m.DeepClone().AsObject();
                o["start_time"] = (int)(now + 86400L * (int)o["start_in_days"]);
                o["end_time"] = (int)(now + 86400L * (int)o["end_in_days"]);
                o.Remove("start_in_days");
                o.Remove("end_in_days");
                list.Add(o);
            }
            return list;
        }

        /// <summary>Moves a match's window (unix seconds), e.g. to test "not started" or "ended".</summary>
        public void SetGameDoorMatchWindow(int matchId, long startTime, long endTime)
        {
            lock (this)
            {
                var m = GdMatch(matchId) ?? throw new ArgumentException("no GameDoor match " + matchId);
                m["start_time"] = (int)startTime;
                m["end_time"] = (int)endTime;
            }
        }

        /// <summary>Points a match's flag picture at another address, e.g. one that serves no picture.</summary>
        public void SetGameDoorMatchIcon(int matchId, string url)
        {
            lock (this)
                (GdMatch(matchId) ?? throw new ArgumentException("no GameDoor match " + matchId))["flagIconUrl"] = url;
        }

        /// <summary>Marks a WeChat Pay order (orderid = prepayid) as paid; the next order check grants it.</summary>
        public void PayOrder(string orderId)
        {
            lock (this)
            {
                if (!gdOrders.TryGetValue(orderId, out var o)) throw new ArgumentException("no order " + orderId);
                o.Paid = true;
            }
        }

        /// <summary>The GameDoor user with this account name (QQ/WeChat users have generated ones), or null.</summary>
        public GameDoorUser FindGameDoorUser(string guid)
        {
            lock (this) return gdUsers.FirstOrDefault(u => u.Guid == guid);
        }

        public GameDoorUser FindGameDoorUserByUnionId(string unionId)
        {
            lock (this) return gdUsers.FirstOrDefault(u => u.UnionKey.EndsWith(":" + unionId));
        }

        GameDoorUser GdNewUser(string guid, string password)
        {
            var d = gdConfig["new_user"];
            var u = new GameDoorUser
            {
                Id = gdNextUserId++, Guid = guid, Password = password, Nickname = guid,
                Head = (string)d["head"], Role = (int)d["role"], VideoType = (int)d["videoType"],
                BuyBook = (int)d["buy_book"], IsShow = (int)d["is_show"], Message = (string)d["message"],
                Created = GdStamp(), Updated = GdStamp(),
            };
            foreach (var r in GdResNames) u.Res[r] = (int)d[r];
            gdUsers.Add(u);
            return u;
        }

        GameDoorUser GdByGuid(string guid) { return guid == "" ? null : gdUsers.FirstOrDefault(u => u.Guid == guid); }

        GameDoorUser GdById(string id)
        {
            return int.TryParse(id, out int n) ? gdUsers.FirstOrDefault(u => u.Id == n) : null;
        }

        int GdHpLeft(GameDoorUser u)
        {
            if (u.HpBuyDay != DateTime.Now.Date) { u.HpBuyDay = DateTime.Now.Date; u.HpBoughtToday = 0; }
            return Math.Max(0, (int)gdConfig["hp_buy"]["daily_limit"] - u.HpBoughtToday);
        }

        int GdZigeLeft(GameDoorUser u) { return Math.Max(0, (int)gdConfig["zige_buy"]["limit"] - u.ZigeBought); }

        List<int> GdSaleids(GameDoorUser u) { return gdFreeSaleids.Union(u.BoughtSaleids).OrderBy(x => x).ToList(); }

        JsonObject GdUserJson(GameDoorUser u)
        {
            var o = new JsonObject
            {
                ["id"] = u.Id, ["guid"] = u.Guid, ["password"] = u.Password, ["nickname"] = u.Nickname, ["head"] = u.Head,
                ["sex"] = u.Sex, ["role"] = u.Role, ["realName"] = u.RealName, ["phone"] = u.Phone, ["birth_year"] = u.BirthYear,
                ["orgname"] = u.Orgname, ["created"] = u.Created, ["updated"] = u.Updated,
                ["hpMoney"] = (int)gdConfig["hp_buy"]["price"], ["hpCount"] = GdHpLeft(u),
                ["buy_book"] = u.BuyBook, ["is_show"] = u.IsShow, ["message"] = u.Message, ["videoType"] = u.VideoType,
                ["http"] = "http://" + GdGameHost, ["matchurl"] = "http://" + GdStaticHost + GdMatchPath,
                ["prizeurl"] = "http://" + GdStaticHost + GdPrizePath,
            };
            foreach (var r in GdResNames) o[r] = u.Res[r];
            return o;
        }

        JsonObject GdMatch(int id)
        {
            return gdPractice.Concat(gdFormal).Select(m => m.AsObject()).FirstOrDefault(m => (int)m["id"] == id);
        }

        bool GdIsFormal(int id) { return gdFormal.Any(m => (int)m["id"] == id); }

        GameDoorScore GdScore(int matchId, int uid)
        {
            gdScores.TryGetValue(matchId + ":" + uid, out var s);
            return s;
        }

        /// <summary>Practice matches rank the points summed over all plays; formal ones the best single play.</summary>
        int GdRankScore(GameDoorScore s) { return s == null ? 0 : GdIsFormal(s.MatchId) ? s.Best : s.Total; }

        List<GameDoorScore> GdRanking(int matchId)
        {
            bool formal = GdIsFormal(matchId);
            return gdScores.Values.Where(s => s.MatchId == matchId)
                .OrderByDescending(GdRankScore).ThenBy(s => formal ? s.BestSeq : s.TotalSeq).ToList();
        }

        JsonObject GdPrizeConfig()
        {
            var items = new JsonArray();
            foreach (var it in gdPrizes["item"].AsArray())
            {
                var o = it.DeepClone().AsObject();
                o.Remove("weight");
                items.Add(o);
            }
            return new JsonObject { ["version"] = (int)gdPrizes["version"], ["item"] = items };
        }

        /// <summary>Draws one slot index (0-based) by the weights of the prize file.</summary>
        int GdDrawSlot()
        {
            var items = gdPrizes["item"].AsArray();
            int total = items.Sum(i => (int)i["weight"]);
            int r = GameDoorRandom.Next(total);
            for (int k = 0; k < items.Count; k++)
            {
                r -= (int)items[k]["weight"];
                if (r < 0) return k;
            }
            return items.Count - 1;
        }

        static string GdResName(int itemType)
        {
            switch (itemType)
            {
                case 1: return "money";
                case 2: return "hp";
                case 3: return "ticket_match";
                case 4: return "binggun";
                case 5: return "tanghulu";
                case 10: return "ticket_prize";
                default: return null;
            }
        }

        static long GdNow() { return DateTimeOffset.UtcNow.ToUnixTimeSeconds(); }
        static string GdStamp() { return DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"); }
        static string GdF(IFormCollection f, string k) { return f[k].ToString(); }
        static string GdQ(HttpContext c, string k) { return c.Request.Query[k].ToString(); }
        static string GdJson(JsonNode n) { return n.ToJsonString(GdJsonOpts); }
        static string GdFail(string message, int status = 1) { return GdJson(new JsonObject { ["status"] = status, ["message"] = message }); }

        string GdHex(int bytes)
        {
            var b = new byte[bytes];
            GameDoorRandom.NextBytes(b);
            return Convert.ToHexString(b).ToLowerInvariant();
        }

        /// <summary>A white RGB PNG of the given size.</summary>
        static byte[] GdBlankPng(int w, int h)
        {
            var raw = new byte[(w * 3 + 1) * h];
            for (int y = 0; y < h; y++)
                for (int x = 1; x <= w * 3; x++) raw[y * (w * 3 + 1) + x] = 0xFF;   // filter byte 0, then pixels
            var z = new MemoryStream();
            using (var zs = new ZLibStream(z, CompressionLevel.Optimal, true)) zs.Write(raw);
            var ihdr = new byte[13];
            BinaryPrimitives.WriteInt32BigEndian(ihdr, w);
            BinaryPrimitives.WriteInt32BigEndian(ihdr.AsSpan(4), h);
            ihdr[8] = 8; ihdr[9] = 2;                                               // 8 bits, RGB
            var png = new MemoryStream();
            png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 });
            GdChunk(png, "IHDR", ihdr);
            GdChunk(png, "IDAT", z.ToArray());
            GdChunk(png, "IEND", new byte[0]);
            return png.ToArray();
        }

        static void GdChunk(Stream s, string type, byte[] data)
        {
            var head = new byte[8];
            BinaryPrimitives.WriteInt32BigEndian(head, data.Length);
            for (int i = 0; i < 4; i++) head[4 + i] = (byte)type[i];
            s.Write(head);
            s.Write(data);
            uint crc = 0xFFFFFFFF;
            foreach (var b in head.Skip(4).Concat(data))
            {
                crc ^= b;
                for (int k = 0; k < 8; k++) crc = (crc & 1) != 0 ? (crc >> 1) ^ 0xEDB88320 : crc >> 1;
            }
            var tail = new byte[4];
            BinaryPrimitives.WriteUInt32BigEndian(tail, ~crc);
            s.Write(tail);
        }
    }
}
