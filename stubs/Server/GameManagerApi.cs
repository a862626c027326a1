// Part of the stand-in server: the HTTP side of the GameManager program (static configs, account, game and record servers).
using System.Text.Json.Nodes;
using System.Text.RegularExpressions;
using Microsoft.AspNetCore.Http;

namespace StandIn
{
    public partial class StandInServer
    {
        partial void MapGameManager()
        {
            GmLoadData();

            // Static configs the preloading fetches, in its order.
            GmMap(GmStaticHost, "/nupdateVersionForAD.json", (c, f) =>
            {
                var v = gmVersion.DeepClone();
                v["update"]["melmelin"]["version"] = GameManagerVersion ?? (string)v["update"]["melmelin"]["version"];
                if (!GameManagerShop) { v["config"]["2"].AsObject().Remove("shopIconUrl"); v["config"]["2"].AsObject().Remove("shopJumpUrl"); }
                return GmOut(v);
            });
            GmMap(GmStaticHost, "/nactivityForAD.json", (c, f) => GmOut(gmActivity));
            GmMap(GmStaticHost, "/nmatch_dataConfigForAD.json", (c, f) => GmOut(GmMatchConfig()));
            GmMap(GmStaticHost, "/ChuHangMatch.json", (c, f) => GmOut(gmSail));
            GmMap(GmStaticHost, "/missionForAD.json", (c, f) => GmOut(gmMission));

            GmMap(GmAccountHost, "/signup", GmSignup);
            GmMap(GmAccountHost, "/login", GmLogin);
            GmMap(GmAccountHost, "/modify", GmModify);
            GmMap(GmAccountHost, "/districts", GmDistrictList);
            GmMap(GmAccountHost, "/schools", GmSchoolList);
            GmMap(GmAccountHost, "/search/schools", GmSearchSchools);
            GmMap(GmAccountHost, "/school/district", GmSchoolDistrict);

            // The game server answers under the host the login names and under HttpClient's default.
            foreach (var host in new[] { GmGameHost, GmDefaultGameHost })
            {
                GmMap(host, "/gettime", (c, f) => GmOut(new JsonObject { ["status"] = 0, ["unix_time"] = (int)GmNow() }));
                GmMap(host, "/guild/recommend", GmGuildRecommend);
                GmMap(host, "/guild/search", GmGuildSearch);
                GmMap(host, "/random/user", GmRandomUser);
                GmMap(host, "/item/all", GmItemAll);
                GmMap(host, "/item/check", GmItemCheck);
                GmMap(host, "/save/match/award", GmSaveAward);
                GmMap(host, "/askvigor", GmAskVigorList);
                GmMap(host, "/askvigor/modify", (c, f) => GmOut(GmStatus(0)));
                GmMap(host, "/getquestions", GmGetQuestions);
                GmMap(host, "/match/newrank", GmNewRank);
                GmMap(host, "/match/onerank", GmOneRank);
                GmMap(host, "/match/myself", GmMyRank);
                GmMap(host, "/match/onerank/myself", GmOneRankMyself);
                GmMap(host, "/match/week/score", GmWeekScore);
            }

            foreach (var kind in new[] { "mission", "activeday", "activeweek" })
            {
                GmMap(GmRecordHost, "/" + kind + "/save", (c, f) => GmRecordSave(kind, f));
                GmMap(GmRecordHost, "/" + kind + "/get", (c, f) => GmRecordGet(kind, f));
            }
            GmMap(GmRecordHost, "/match/save", GmEntryCode);
            GmMap(GmRecordHost, "/match/check", GmMatchCheck);
            foreach (var m in gmMatch["matches"].AsArray())
            {
                int mid = m["id"].GetValue<int>();
                GmMap(GmRecordHost, "/match/entry/" + mid, (c, f) => GmEntryPage(c, mid));
            }

            GmMapImages();
        }

        void GmMap(string host, string path, Func<HttpContext, IFormCollection, string> f)
        {
            Map(host, path, (c, form) => Task.FromResult(f(c, form)));
        }

        static string GmF(IFormCollection f, string k) { return f[k].ToString(); }
        static string GmQ(HttpContext c, string k) { return c.Request.Query[k].ToString(); }
        static int GmInt(string s, int def = 0) { int v; return int.TryParse(s, out v) ? v : def; }

        // ---- account server ----

        static readonly Regex GmNameRule = new Regex("^[A-Za-z0-9]{6,16}$");

        string GmSignup(HttpContext c, IFormCollection f)
        {
            string guid = GmF(f, "guid"), password = GmF(f, "password");
            if (!GmNameRule.IsMatch(guid)) return GmOut(GmStatus(1, "账号须为6-16位字母或数字"));
            if (!GmNameRule.IsMatch(password)) return GmOut(GmStatus(2, "密码须为6-16位字母或数字"));
            if (GmByGuid(guid) != null) return GmOut(GmStatus(3, "该账号已被注册"));
            var a = GmNewAccount(guid, password, "", "", false);
            if (GmF(f, "orgid") != "") a.OrgId = GmF(f, "orgid");
            return GmOut(GmStatus(0, "注册成功"));
        }

        string GmLogin(HttpContext c, IFormCollection f)
        {
            var a = GmByGuid(GmF(f, "guid"));
            if (a == null || a.Password != GmF(f, "password"))
                return GmOut(new JsonObject { ["ret"] = 0, ["message"] = "用户名或密码错误" });
            return GmOut(new JsonObject
            {
                ["ret"] = 1,
                ["statistics"] = "http://stat.quizgame.example",
                ["type"] = a.OrgId,
                ["http"] = "http://" + GmGameHost,
                ["ip"] = "127.0.0.1",
                ["port"] = TcpPort,
                ["role"] = 0,
                ["nickname"] = a.Nickname,
                ["head"] = a.Head,
                ["prize"] = "http://" + GmRecordHost,
                ["provinceId"] = a.ProvinceId,
                ["provinceName"] = a.ProvinceName,
                ["cityId"] = a.CityId,
                ["cityName"] = a.CityName,
                ["districtId"] = a.DistrictId,
                ["districtName"] = a.DistrictName,
                ["schoolId"] = a.SchoolId,
                ["schoolName"] = a.SchoolName,
                ["grade"] = a.Grade,
            });
        }

        string GmModify(HttpContext c, IFormCollection f)
        {
            var a = GmByGuid(GmF(f, "guid"));
            if (a == null || a.Password != GmF(f, "password")) return GmOut(GmStatus(1, "用户名或密码错误"));
            if (GmF(f, "nickname") != "") a.Nickname = GmF(f, "nickname");
            if (f.ContainsKey("head")) a.Head = GmF(f, "head");
            if (f.ContainsKey("realName")) a.RealName = GmF(f, "realName");
            if (f.ContainsKey("provinceId")) a.ProvinceId = GmInt(GmF(f, "provinceId"));
            if (f.ContainsKey("provinceName")) a.ProvinceName = GmF(f, "provinceName");
            if (f.ContainsKey("cityId")) a.CityId = GmInt(GmF(f, "cityId"));
            if (f.ContainsKey("cityName")) a.CityName = GmF(f, "cityName");
            if (f.ContainsKey("districtId")) a.DistrictId = GmInt(GmF(f, "districtId"));
            if (f.ContainsKey("districtName")) a.DistrictName = GmF(f, "districtName");
            if (f.ContainsKey("schoolId")) a.SchoolId = GmF(f, "schoolId");
            if (f.ContainsKey("schoolName")) a.SchoolName = GmF(f, "schoolName");
            if (f.ContainsKey("grade")) a.Grade = GmInt(GmF(f, "grade"));
            return GmOut(GmStatus(0));
        }

        JsonObject GmFindCity(int provinceId, int cityId, out JsonObject province)
        {
            province = null;
            foreach (var p in gmDistricts["provinces"].AsArray())
            {
                if (p["provinceId"].GetValue<int>() != provinceId) continue;
                province = p.AsObject();
                foreach (var city in p["cities"].AsArray())
                    if (city["cityId"].GetValue<int>() == cityId) return city.AsObject();
            }
            return null;
        }

        string GmDistrictList(HttpContext c, IFormCollection f)
        {
            JsonObject province;
            var city = GmFindCity(GmInt(GmF(f, "provinceId")), GmInt(GmF(f, "cityId")), out province);
            var o = GmStatus(0);
            o["districts"] = city == null ? new JsonArray() : city["districts"].DeepClone();
            return GmOut(o);
        }

        string GmSchoolsWhere(Func<JsonNode, bool> pick)
        {
            var list = new JsonArray();
            foreach (var s in gmSchools["schools"].AsArray())
                if (pick(s) && list.Count < 50) list.Add(s.DeepClone());
            var o = GmStatus(0);
            o["schools"] = list;
            return GmOut(o);
        }

        string GmSchoolList(HttpContext c, IFormCollection f)
        {
            int p = GmInt(GmF(f, "provinceId")), ci = GmInt(GmF(f, "cityId")), d = GmInt(GmF(f, "districtId"));
            return GmSchoolsWhere(s => s["provinceId"].GetValue<int>() == p && s["cityId"].GetValue<int>() == ci && s["districtId"].GetValue<int>() == d);
        }

        string GmSearchSchools(HttpContext c, IFormCollection f)
        {
            string name = GmF(f, "name").Trim();
            return GmSchoolsWhere(s => name != "" && s["school_name"].GetValue<string>().Contains(name));
        }

        string GmSchoolDistrict(HttpContext c, IFormCollection f)
        {
            JsonObject province;
            int d = GmInt(GmF(f, "districtId"));
            var city = GmFindCity(GmInt(GmF(f, "provinceId")), GmInt(GmF(f, "cityId")), out province);
            if (city != null)
                foreach (var dist in city["districts"].AsArray())
                    if (dist["districtId"].GetValue<int>() == d)
                    {
                        var o = GmStatus(0);
                        o["data"] = new JsonObject
                        {
                            ["provinceId"] = province["provinceId"].GetValue<int>(),
                            ["provinceName"] = province["provinceName"].GetValue<string>(),
                            ["cityId"] = city["cityId"].GetValue<int>(),
                            ["cityName"] = city["cityName"].GetValue<string>(),
                            ["districtId"] = d,
                            ["districtName"] = dist["name"].GetValue<string>(),
                        };
                        return GmOut(o);
                    }
            return GmOut(GmStatus(1, "没有找到该地区"));
        }

        // ---- game server ----

        JsonObject GmGuildRow(GmGuild g)
        {
            int sum = 0;
            foreach (var v in g.Contribution.Values) sum += v;
            return new JsonObject
            {
                ["id"] = g.Id, ["name"] = g.Name, ["exp"] = g.Exp, ["head"] = g.Head, ["gold"] = g.Gold,
                ["diamond"] = g.Diamond, ["number"] = g.Powers.Count, ["maxMember"] = g.MaxMembers, ["sum"] = sum,
            };
        }

        string GmGuildList(IEnumerable<GmGuild> guilds, int max)
        {
            var list = guilds.OrderByDescending(g => g.Powers.Count).ThenByDescending(g => g.Exp).ThenBy(g => g.Id).Take(max);
            var rank = new JsonArray();
            foreach (var g in list) rank.Add(GmGuildRow(g));
            var o = GmStatus(0);
            o["rank"] = rank;
            return GmOut(o);
        }

        string GmGuildRecommend(HttpContext c, IFormCollection f)
        {
            return GmGuildList(GmGuilds.Values.Where(g => g.Powers.Count < g.MaxMembers), GmInt(GmQ(c, "number"), 10));
        }

        string GmGuildSearch(HttpContext c, IFormCollection f)
        {
            string s = GmF(f, "search").Trim();
            return GmGuildList(GmGuilds.Values.Where(g => s != "" && (g.Name.Contains(s) || g.Id.ToString() == s)), 50);
        }

        string GmRandomUser(HttpContext c, IFormCollection f)
        {
            int uid = GmInt(GmQ(c, "uid"));
            var others = GmAccounts.Values.Where(a => a.Id != uid && a.Nickname != "" && a.Head != "").ToList();
            string name, head;
            if (others.Count > 0)
            {
                var o = others[gmRandom.Next(others.Count)];
                name = o.Nickname; head = o.Head;
            }
            else GmRobot(out name, out head);
            var me = GmById(uid);
            if (me != null) { me.OpponentName = name; me.OpponentHead = head; }
            var r = GmStatus(0);
            r["user"] = new JsonObject { ["name"] = name, ["headurl"] = head };
            return GmOut(r);
        }

        string GmItemAll(HttpContext c, IFormCollection f)
        {
            int pid = GmInt(GmQ(c, "pid")), page = Math.Max(0, GmInt(GmQ(c, "page")));
            var mine = GmAwards.Where(w => w.Pid == pid).Reverse().ToList();
            var items = new JsonArray();
            foreach (var w in mine.Skip(page * 10).Take(10))
            {
                var item = GmFindItem(w.ItemId);
                items.Add(new JsonObject
                {
                    ["code"] = w.Code, ["used"] = w.Used ? 1 : 0, ["match_name"] = w.MatchName,
                    ["name"] = item["name"].GetValue<string>(), ["type"] = item["type"].GetValue<int>(),
                    ["info"] = item["info"].DeepClone(), ["img"] = item["img"].GetValue<string>(),
                    ["expire"] = (int)w.Expire, ["lineNum"] = item["lineNum"].GetValue<int>(),
                });
            }
            var o = GmStatus(0);
            o["total"] = mine.Count;
            o["checkHttp"] = "http://" + GmGameHost + "/item/check";
            o["items"] = items;
            return GmOut(o);
        }

        /// <summary>The claim page a warehouse item opens (bid, code): marks the award used.</summary>
        string GmItemCheck(HttpContext c, IFormCollection f)
        {
            int bid = GmInt(GmQ(c, "bid"));
            var w = GmAwards.FirstOrDefault(x => x.Pid == bid && x.Code == GmQ(c, "code"));
            if (w == null) return "没有找到该奖品";
            if (w.Used) return "该奖品已经领取过了";
            w.Used = true;
            return "领取成功：" + GmFindItem(w.ItemId)["name"].GetValue<string>();
        }

        string GmSaveAward(HttpContext c, IFormCollection f)
        {
            int pid = GmInt(GmF(f, "pid"));
            if (GmById(pid) == null) return GmOut(GmStatus(1, "用户不存在"));
            var ids = new List<int>();
            foreach (var s in GmF(f, "item_id").Split(',', StringSplitOptions.RemoveEmptyEntries))
            {
                int id = GmInt(s, -1);
                if (GmFindItem(id) == null) return GmOut(GmStatus(2, "没有该奖品: " + s));
                ids.Add(id);
            }
            if (ids.Count == 0) return GmOut(GmStatus(2, "没有奖品"));
            foreach (int id in ids)
            {
                var item = GmFindItem(id);
                GmAwards.Add(new GmAward
                {
                    Code = "A" + (GmAwards.Count + 1).ToString("D6") + gmRandom.Next(100, 1000),
                    Pid = pid, ItemId = id, MatchId = GmInt(GmF(f, "match_id")), MatchName = GmF(f, "match_name"),
                    Expire = GmNow() + 86400L * item["expire_days"].GetValue<int>(),
                });
            }
            return GmOut(GmStatus(0));
        }

        /// <summary>Who asked this player for vigor today (asks arrive over the socket).</summary>
        string GmAskVigorList(HttpContext c, IFormCollection f)
        {
            int pid = GmInt(GmQ(c, "pid"));
            var asks = new JsonArray();
            foreach (var a in GmAccounts.Values)
                if (a.Day == DateTime.Today && a.AskedTo.Contains(pid))
                    asks.Add(new JsonObject { ["id"] = a.Id, ["name"] = a.Nickname });
            var o = GmStatus(0);
            o["asks"] = asks;
            return GmOut(o);
        }

        string GmGetQuestions(HttpContext c, IFormCollection f)
        {
            var bank = gmQuestions["banks"][GmQ(c, "guanqia")];
            if (bank == null)
            {
                var none = GmStatus(1, "没有该题库");
                none["questions"] = new JsonArray();
                return GmOut(none);
            }
            var list = bank.AsArray().Select(q => q.DeepClone()).OrderBy(q => gmRandom.Next()).ToList();
            var o = GmStatus(0);
            o["questions"] = new JsonArray(list.ToArray());
            return GmOut(o);
        }

        JsonObject GmRankRow(int matchId, int rank, int userId, int count, int success, int viewer)
        {
            var a = GmById(userId);
            return new JsonObject
            {
                ["index"] = matchId, ["ranking"] = rank, ["count"] = count, ["success"] = success,
                ["name"] = a != null ? a.Nickname : "", ["id"] = userId, ["headurl"] = a != null ? a.Head : "",
                ["isplayer"] = userId == viewer ? 1 : 0,
            };
        }

        string GmRankList(int matchId, int uid, bool bySuccess, bool week, int max)
        {
            var list = GmRanking(matchId, bySuccess, week);
            var o = GmStatus(0);
            o["index"] = matchId;
            o["ranklist"] = "";
            var range = new JsonArray();
            for (int i = 0; i < list.Count; i++)
            {
                var s = list[i].Value;
                int count = week ? s.WeekCount : s.Count, success = week ? s.WeekSuccess : s.Success;
                if (i < max) range.Add(GmRankRow(matchId, i + 1, list[i].Key, count, success, uid));
                if (list[i].Key == uid) o["ranklist"] = GmRankRow(matchId, i + 1, uid, count, success, uid);
            }
            o["search_range"] = range;
            return GmOut(o);
        }

        string GmNewRank(HttpContext c, IFormCollection f)
        {
            int id = GmInt(GmQ(c, "id"));
            var match = GmFindMatch(id);
            bool tournament = match != null && match["type"].GetValue<int>() == 3;
            return GmRankList(id, GmInt(GmQ(c, "uid")), GmQ(c, "type") == "1", tournament, GmInt(GmQ(c, "range_max"), 50));
        }

        string GmOneRank(HttpContext c, IFormCollection f)
        {
            return GmRankList(GmInt(GmQ(c, "id")), GmInt(GmQ(c, "uid")), false, false, GmInt(GmQ(c, "range_max"), 50));
        }

        /// <summary>type 1 = by score, 2 = by wins (the client sends its sort type + 1).</summary>
        string GmMyRank(HttpContext c, IFormCollection f)
        {
            int id = GmInt(GmQ(c, "id")), uid = GmInt(GmQ(c, "uid"));
            var list = GmRanking(id, GmQ(c, "type") == "2", false);
            int i = list.FindIndex(kv => kv.Key == uid);
            if (i < 0) return GmOut(GmStatus(1, "没有参加该比赛"));
            var o = GmStatus(0);
            o["rank"] = i + 1;
            return GmOut(o);
        }

        string GmOneRankMyself(HttpContext c, IFormCollection f)
        {
            int id = GmInt(GmQ(c, "id")), uid = GmInt(GmQ(c, "uid"));
            var s = GmScoreOf(id, uid, false);
            if (s == null) return GmOut(GmStatus(1, "没有参加该比赛"));
            var o = GmStatus(0);
            o["match"] = new JsonObject { ["playerID"] = uid, ["index"] = id, ["count"] = s.Count, ["success"] = s.Success };
            return GmOut(o);
        }

        string GmWeekScore(HttpContext c, IFormCollection f)
        {
            var s = GmScoreOf(GmInt(GmQ(c, "id")), GmInt(GmQ(c, "uid")), false);
            var o = GmStatus(0);
            o["count"] = s != null ? s.WeekCount : 0;
            o["success"] = s != null ? s.WeekSuccess : 0;
            return GmOut(o);
        }

        // ---- record server ----

        static string GmPeriod(string kind)
        {
            return kind == "activeweek" ? "w" + GmWeek(DateTime.Now) : DateTime.Today.ToString("yyyy-MM-dd");
        }

        string GmRecordSave(string kind, IFormCollection f)
        {
            var a = GmById(GmInt(GmF(f, "uid")));
            if (a == null) return GmOut(GmStatus(1, "用户不存在"));
            JsonNode content;
            try { content = JsonNode.Parse(GmF(f, "content")); } catch (Exception) { content = null; }
            if (!(content is JsonObject)) return GmOut(GmStatus(2, "数据格式错误"));
            a.Records[kind] = content;
            a.RecordPeriod[kind] = GmPeriod(kind);
            return GmOut(GmStatus(0));
        }

        /// <summary>What was saved this day (missions, daily activity) or week; a fresh record otherwise.</summary>
        string GmRecordGet(string kind, IFormCollection f)
        {
            var a = GmById(GmInt(GmF(f, "uid")));
            if (a == null) return GmOut(GmStatus(1, "用户不存在"));
            JsonNode content;
            string period;
            if (a.Records.TryGetValue(kind, out content) && a.RecordPeriod.TryGetValue(kind, out period) && period == GmPeriod(kind))
                content = content.DeepClone();
            else if (kind == "activeday")
                content = new JsonObject { ["TodayActivity"] = 0, ["HasGetReward"] = new JsonObject() };
            else if (kind == "activeweek")
                content = new JsonObject { ["TswkActivity"] = 0, ["HasGetReward"] = new JsonObject() };
            else
                content = new JsonObject();
            var o = GmStatus(0);
            o["data"] = new JsonObject { ["content"] = content };
            return GmOut(o);
        }

        string GmEntryCode(HttpContext c, IFormCollection f)
        {
            var a = GmByGuid(GmF(f, "guid"));
            if (a == null) return GmOut(GmStatus(1, "账号不存在"));
            string code = GmF(f, "code").Trim().ToUpperInvariant();
            if (!gmCodes["codes"].AsArray().Any(x => x.GetValue<string>().ToUpperInvariant() == code))
                return GmOut(GmStatus(2, "验证码错误，请重新输入"));
            string owner;
            if (GmUsedCodes.TryGetValue(code, out owner) && owner != a.Guid)
                return GmOut(GmStatus(3, "该验证码已被使用"));
            GmUsedCodes[code] = a.Guid;
            a.EnteredByCode = true;
            return GmOut(GmStatus(0, "验证成功"));
        }

        string GmMatchCheck(HttpContext c, IFormCollection f)
        {
            var a = GmByGuid(GmF(f, "guid"));
            if (a == null) return GmOut(GmStatus(1, "账号不存在"));
            int mid = GmInt(GmF(f, "mid"));
            var o = GmStatus(0);
            o["num"] = a.EnteredByCode || a.Entered.Contains(mid) ? 1 : 0;
            o["url"] = "http://" + GmRecordHost + "/match/entry/" + mid;
            return GmOut(o);
        }

        /// <summary>The sign-up page /match/check names; the client appends ?guid=.</summary>
        string GmEntryPage(HttpContext c, int mid)
        {
            var a = GmByGuid(GmQ(c, "guid"));
            if (a == null) return "报名失败：账号不存在";
            if (!a.Entered.Contains(mid)) a.Entered.Add(mid);
            return "报名成功：" + GmFindMatch(mid)["name"].GetValue<string>();
        }

        // ---- images named by the data ----

        void GmMapImages()
        {
            var urls = new HashSet<string>();
            foreach (var doc in new[] { gmVersion, gmActivity, gmMatch, gmMission, gmItems }) GmCollectUrls(doc, urls);
            var cfg = GmServerConfig();
            for (int i = cfg["userheadarr"][0].GetValue<int>(); i < cfg["userheadarr"][1].GetValue<int>(); i++)
                urls.Add(cfg["userheadurl"].GetValue<string>() + "/" + i + ".jpg");
            for (int i = cfg["guildheadarr"][0].GetValue<int>(); i < cfg["guildheadarr"][1].GetValue<int>(); i++)
                urls.Add(cfg["guildheadurl"].GetValue<string>() + "/" + i + ".png");
            string prefix = "http://" + GmImageHost;
            foreach (var url in urls)
            {
                if (!url.StartsWith(prefix + "/")) continue;
                string path = url.Substring(prefix.Length);
                Map(GmImageHost, path, async (c, f) =>
                {
                    var png = GmPng(path);
                    c.Response.ContentType = "image/png";
                    await c.Response.Body.WriteAsync(png, 0, png.Length);
                    return null;
                });
            }
        }

        static void GmCollectUrls(JsonNode n, HashSet<string> urls)
        {
            if (n is JsonObject o) foreach (var kv in o) { if (kv.Value != null) GmCollectUrls(kv.Value, urls); }
            else if (n is JsonArray a) foreach (var x in a) { if (x != null) GmCollectUrls(x, urls); }
            else if (n is JsonValue v && v.TryGetValue(out string s) && s.StartsWith("http://")) urls.Add(s);
        }
    }
}
