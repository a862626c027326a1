// Part of the stand-in server: the GameManager program's accounts, guilds, scores and data files.
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Json.Nodes;

namespace StandIn
{
    /// <summary>One player: account-server fields plus what the game socket keeps.</summary>
    public class GmAccount
    {
        public int Id;
        public string Guid, Password, OrgId = "2";
        public bool ViaSocket;                  // created by a socket login (QQ path), not by /signup
        public string Nickname = "", Head = "", RealName = "";
        public int ProvinceId, CityId, DistrictId, Grade, Location;
        public string ProvinceName = "", CityName = "", DistrictName = "", SchoolId = "", SchoolName = "";
        public int[] Attrs = new int[23];       // indices as DBdef.PLAYER_ATTR: 0 level, 3 exp, 7 vigor, 8 honor, 10 gold, 11-15 items, 22 guild
        public long Diamond;
        public long LastLogin, LastLogout;
        public List<GmMail> Mails = new List<GmMail>();
        public DateTime Day;                    // day the counters below belong to
        public int VigorClaims;
        public List<int> GivenTo = new List<int>();
        public List<int> AskedTo = new List<int>();
        public List<int> Drawn = new List<int>();          // match ids whose rewards were drawn
        public List<int> Entered = new List<int>();        // matches entered through the entry page
        public bool EnteredByCode;
        public Dictionary<string, JsonNode> Records = new Dictionary<string, JsonNode>();   // mission/activeday/activeweek content
        public Dictionary<string, string> RecordPeriod = new Dictionary<string, string>();
        public string OpponentName, OpponentHead;
        public int GuildId { get { return Attrs[22]; } set { Attrs[22] = value; } }
    }

    public class GmMail { public int Id; public byte Type; public ulong Time; public string Text; }

    public class GmGuild
    {
        public int Id, Head, Pos, Exp, Gold, Diamond, Creator, MaxMembers = 50;
        public string Name, Desc = "";
        public Dictionary<int, int> Powers = new Dictionary<int, int>();   // member id -> 254 / 190 / 1
        public Dictionary<int, int> Contribution = new Dictionary<int, int>();
        public Dictionary<int, long> Joined = new Dictionary<int, long>();     // member id -> unix join time
    }

    public class GmScore { public int Count, Success, WeekCount, WeekSuccess, Week; }

    public class GmAward { public string Code; public int Pid, ItemId, MatchId; public string MatchName; public bool Used; public long Expire; }

    public partial class StandInServer
    {
        public const string GmStaticHost = "www.quizgame.example";
        public const string GmAccountHost = "account.quizgame.example";
        public const string GmGameHost = "game.quizgame.example";
        public const string GmDefaultGameHost = "203.0.113.10";        // HttpClient's default game server
        public const string GmRecordHost = "record.quizgame.example";
        public const string GmImageHost = "img.quizgame.example";

        /// <summary>A test's override of the version the static version file announces (Data/gamemanager-version.json holds it); newer than 1.0.6 makes the client ask for an update.</summary>
        public string GameManagerVersion { get; set; }
        /// <summary>False: the server config names no shop (no shopIconUrl / shopJumpUrl).</summary>
        public bool GameManagerShop { get; set; } = true;
        /// <summary>Chance the battle robot answers a question right.</summary>
        public double GameManagerRobotAccuracy { get; set; } = 0.5;
        public int GameManagerMaxVigorClaimsPerDay { get; set; } = 10;   // Def.MAX_GET_VIGOR_COUNT
        public int GameManagerMaxVigorGiftsPerDay { get; set; } = 5;     // Def.MAX_SEND_VIGOR_COUNT
        public int GameManagerStartVigor { get; set; } = 12;
        public int GameManagerStartGold { get; set; } = 1000;
        public int GameManagerStartDiamond { get; set; } = 50;

        public readonly Dictionary<int, GmAccount> GmAccounts = new Dictionary<int, GmAccount>();
        public readonly Dictionary<int, GmGuild> GmGuilds = new Dictionary<int, GmGuild>();
        /// <summary>match id -> user id -> score.</summary>
        public readonly Dictionary<int, Dictionary<int, GmScore>> GmScores = new Dictionary<int, Dictionary<int, GmScore>>();
        /// <summary>match id -> guild id -> score (guild matches).</summary>
        public readonly Dictionary<int, Dictionary<int, int>> GmGuildScores = new Dictionary<int, Dictionary<int, int>>();
        public readonly List<GmAward> GmAwards = new List<GmAward>();
        public readonly Dictionary<string, string> GmUsedCodes = new Dictionary<string, string>();   // code -> guid

        int gmNextAccount = 10001, gmNextGuild = 1, gmNextMail = 1;
        readonly Random gmRandom = new Random();
        JsonNode gmVersion, gmActivity, gmMatch, gmSail, gmMission, gmQuestions, gmDistricts, gmSchools, gmItems, gmCodes;

        static readonly JsonSerializerOptions GmJsonOpts = new JsonSerializerOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };

        void GmLoadData()
        {
            gmVersion = GmRead("version");
            gmActivity = GmRead("activity");
            gmMatch = GmRead("match");
            gmSail = GmRead("sail");
            gmMission = GmRead("mission");
            gmQuestions = GmRead("questions");
            gmDistricts = GmRead("districts");
            gmSchools = GmRead("schools");
            gmItems = GmRead("items");
            gmCodes = GmRead("entrycodes");
        }

        JsonNode GmRead(string name)
        {
            return JsonNode.Parse(File.ReadAllText(Path.Combine(DataDir, "gamemanager-" + name + ".json")));
        }

        /// <summary>Registers an account directly (tests); returns its id.</summary>
        public int GameManagerAddAccount(string guid, string password, string nickname = "", string head = "")
        {
            lock (this) return GmNewAccount(guid, password, nickname, head, false).Id;
        }

        public GmAccount GameManagerFindAccount(string guid)
        {
            lock (this) return GmByGuid(guid);
        }

        GmAccount GmNewAccount(string guid, string password, string nickname, string head, bool viaSocket)
        {
            var a = new GmAccount { Id = gmNextAccount++, Guid = guid, Password = password, Nickname = nickname ?? "", Head = head ?? "", ViaSocket = viaSocket };
            a.Attrs[0] = 1;
            a.Attrs[7] = GameManagerStartVigor;
            a.Attrs[10] = GameManagerStartGold;
            a.Attrs[11] = a.Attrs[12] = a.Attrs[13] = 3;
            a.Diamond = GameManagerStartDiamond;
            GmAccounts[a.Id] = a;
            return a;
        }

        GmAccount GmByGuid(string guid)
        {
            foreach (var a in GmAccounts.Values) if (a.Guid == guid) return a;
            return null;
        }

        GmAccount GmById(int id) { GmAccount a; return GmAccounts.TryGetValue(id, out a) ? a : null; }

        /// <summary>Daily counters (vigor claims, gifts, asks) start over each day.</summary>
        void GmRollDay(GmAccount a)
        {
            if (a.Day == DateTime.Today) return;
            a.Day = DateTime.Today;
            a.VigorClaims = 0;
            a.GivenTo.Clear();
            a.AskedTo.Clear();
        }

        static int GmWeek(DateTime d) { return System.Globalization.ISOWeek.GetYear(d) * 100 + System.Globalization.ISOWeek.GetWeekOfYear(d); }

        static long GmNow() { return DateTimeOffset.UtcNow.ToUnixTimeSeconds(); }

        static string GmOut(JsonNode n) { return n.ToJsonString(GmJsonOpts); }

        static JsonObject GmStatus(int status, string message = null)
        {
            var o = new JsonObject { ["status"] = status };
            if (message != null) o["message"] = message;
            return o;
        }

        /// <summary>Match config as served: day offsets in the data file become this year's day-of-year numbers.</summary>
        JsonNode GmMatchConfig()
        {
            var cfg = gmMatch.DeepClone();
            int today = DateTime.Now.DayOfYear, last = DateTime.IsLeapYear(DateTime.Now.Year) ? 366 : 365;
            foreach (var m in cfg["matches"].AsArray())
            {
                var o = m.AsObject();
                foreach (var key in new[] { "start_day", "end_day", "entry_end_day" })
                {
                    if (o[key + "_offset"] == null) continue;
                    int day = today + o[key + "_offset"].GetValue<int>();
                    o[key] = Math.Max(1, Math.Min(last, day));
                    o.Remove(key + "_offset");
                }
            }
            return cfg;
        }

        /// <summary>Moves a match's daily window (minutes of the day), e.g. to close a running match's field for now.</summary>
        public void SetGameManagerMatchTime(int matchId, int startTime, int endTime)
        {
            lock (this)
            {
                var m = GmFindMatch(matchId) ?? throw new ArgumentException("no GameManager match " + matchId);
                m["start_time"] = startTime;
                m["end_time"] = endTime;
            }
        }

        JsonObject GmFindMatch(int id)
        {
            foreach (var m in gmMatch["matches"].AsArray())
                if (m["id"].GetValue<int>() == id) return m.AsObject();
            return null;
        }

        JsonObject GmFindItem(int id)
        {
            foreach (var i in gmItems["items"].AsArray())
                if (i["id"].GetValue<int>() == id) return i.AsObject();
            return null;
        }

        JsonObject GmServerConfig()
        {
            return gmVersion["config"]["2"].AsObject();
        }

        /// <summary>The robot opponents: names and heads from the server config.</summary>
        void GmRobot(out string name, out string head)
        {
            var cfg = GmServerConfig();
            var names = cfg["username"].AsArray();
            name = names[gmRandom.Next(names.Count)].GetValue<string>();
            int lo = cfg["userheadarr"][0].GetValue<int>(), hi = cfg["userheadarr"][1].GetValue<int>();
            head = cfg["userheadurl"].GetValue<string>() + "/" + gmRandom.Next(lo, hi) + ".jpg";
        }

        GmScore GmScoreOf(int matchId, int userId, bool create)
        {
            Dictionary<int, GmScore> m;
            if (!GmScores.TryGetValue(matchId, out m)) { if (!create) return null; GmScores[matchId] = m = new Dictionary<int, GmScore>(); }
            GmScore s;
            if (!m.TryGetValue(userId, out s)) { if (!create) return null; m[userId] = s = new GmScore(); }
            int week = GmWeek(DateTime.Now);
            if (s.Week != week) { s.Week = week; s.WeekCount = 0; s.WeekSuccess = 0; }
            return s;
        }

        /// <summary>Players of a match ordered best first. bySuccess sorts on wins; week uses this week's figures.</summary>
        List<KeyValuePair<int, GmScore>> GmRanking(int matchId, bool bySuccess, bool week)
        {
            var list = new List<KeyValuePair<int, GmScore>>();
            Dictionary<int, GmScore> m;
            if (!GmScores.TryGetValue(matchId, out m)) return list;
            int thisWeek = GmWeek(DateTime.Now);
            foreach (var kv in m)
                if (!week || kv.Value.Week == thisWeek) list.Add(kv);
            Func<GmScore, int> count = s => week ? s.WeekCount : s.Count;
            Func<GmScore, int> success = s => week ? s.WeekSuccess : s.Success;
            list.Sort((x, y) =>
            {
                int c = bySuccess ? success(y.Value).CompareTo(success(x.Value)) : count(y.Value).CompareTo(count(x.Value));
                if (c == 0) c = bySuccess ? count(y.Value).CompareTo(count(x.Value)) : success(y.Value).CompareTo(success(x.Value));
                return c != 0 ? c : x.Key.CompareTo(y.Key);
            });
            return list;
        }

        /// <summary>A tiny one-colour PNG, its colour taken from the path, for the image URLs the data names.</summary>
        static byte[] GmPng(string seed)
        {
            uint h = 2166136261;
            foreach (char c in seed) h = (h ^ c) * 16777619;
            const int size = 32;
            var raw = new byte[size * (1 + size * 3)];
            for (int y = 0, p = 0; y < size; y++)
            {
                raw[p++] = 0;
                for (int x = 0; x < size; x++) { raw[p++] = (byte)(h >> 16); raw[p++] = (byte)(h >> 8); raw[p++] = (byte)h; }
            }
            var z = new MemoryStream();
            using (var zs = new System.IO.Compression.ZLibStream(z, System.IO.Compression.CompressionLevel.Optimal, true)) zs.Write(raw, 0, raw.Length);
            var png = new MemoryStream();
            png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 });
            var ihdr = new byte[13];
            ihdr[3] = size; ihdr[7] = size; ihdr[8] = 8; ihdr[9] = 2;
            GmChunk(png, "IHDR", ihdr);
            GmChunk(png, "IDAT", z.ToArray());
            GmChunk(png, "IEND", new byte[0]);
            return png.ToArray();
        }

        static void GmChunk(Stream s, string type, byte[] data)
        {
            var t = System.Text.Encoding.ASCII.GetBytes(type);
            var len = BitConverter.GetBytes(data.Length); Array.Reverse(len);
            s.Write(len);
            s.Write(t);
            s.Write(data);
            uint crc = 0xFFFFFFFF;
            foreach (var part in new[] { t, data })
                foreach (byte b in part)
                {
                    crc ^= b;
                    for (int k = 0; k < 8; k++) crc = (crc & 1) != 0 ? (crc >> 1) ^ 0xEDB88320 : crc >> 1;
                }
            var c = BitConverter.GetBytes(~crc); Array.Reverse(c);
            s.Write(c);
        }
    }
}
