// Part of the stand-in server: the HTTP API the GameDoor program (selnoLio/src/selnoLio) calls.
using System.Security.Cryptography;
using System.Text;
using System.Text.Json.Nodes;
using Microsoft.AspNetCore.Http;

namespace StandIn
{
    public partial class StandInServer
    {
        /// <summary>
        /// Serves the GameDoor HTTP API from in-memory data: MapGameDoor loads that data first,
        /// then binds each host and path to a handler, and GdR wraps the synchronous
        /// string-returning handlers as routes. Handlers read form or query fields, look players up
        /// in shared collections such as gdUsers, gdScores, gdOrders and gdCodes, change them and
        /// return JSON text. Calls depend on one another through this state. Spending hp or
        /// ticket_match through /value/change bumps RunEpoch, so the next score save starts a new
        /// play. Draws from /check/prize are kept as PendingDraws until /value/change or
        /// /item/prize/save claims them. An order made by /wx/pay grants its goods through
        /// /wx/pay/order/check once it is marked paid.
        /// </summary>
        static Route GdR(Func<HttpContext, IFormCollection, string> f) { return (c, form) => Task.FromResult(f(c, form)); }

        partial void MapGameDoor()
        {
            LoadGameDoorData();
            // accounts
            Map("naccount.galvimex.example", "/signup", GdR(GdSignup));
            Map("naccount.galvimex.example", "/login", GdR(GdLogin));
            Map("hi.galvimex.example", "/torrario/info", GdR(GdRealName));
            Map("hi.galvimex.example", "/app/new/qq", GdR((c, f) => GdUnionReg("qq", f, "figureurl_qq_2")));
            Map("hi.galvimex.example", "/app/new/wx", GdR((c, f) => GdUnionReg("wx", f, "headimgurl")));
            Map("account.example", "/get/user", GdR(GdGetUser));
            // static files
            Map(GdStaticHost, "/torrario_updateVersionForAD.json", GdR(GdVersion));
            Map(GdStaticHost, "/torrario_zsdataConfig.json", GdR((c, f) => GdJson(new JsonObject { ["matches"] = gdFormal.DeepClone() })));
            Map(GdStaticHost, GdMatchPath, GdR((c, f) => GdJson(new JsonObject { ["matches"] = gdPractice.DeepClone() })));
            Map(GdStaticHost, GdPrizePath, GdR((c, f) => GdJson(GdPrizeConfig())));
            // the game server (the user's "http")
            Map(GdGameHost, "/redirect/qq", GdR(GdQQGroup));
            Map(GdGameHost, "/gettime", GdR((c, f) => GdJson(new JsonObject { ["result"] = "success", ["unix_time"] = (int)GdNow(), ["datetime_str"] = GdStamp() })));
            Map(GdGameHost, "/value/change", GdR(GdValueChange));
            Map(GdGameHost, "/match/buy", GdR(GdMatchBuy));
            Map(GdGameHost, "/getquestions", GdR(GdQuestions));
            Map(GdGameHost, "/match/score/save", GdR(GdScoreSave));
            Map(GdGameHost, "/match/newrank", GdR(GdNewRank));
            Map(GdGameHost, "/match/mission", GdR(GdMission));
            Map(GdGameHost, "/match/mission/save", GdR(GdMissionSave));
            Map(GdGameHost, "/zsmatch/myself", GdR(GdZsMyself));
            Map(GdGameHost, "/check/gxpcode", GdR(GdCheckCode));
            Map(GdGameHost, "/buy/gscp", GdR(GdBuyGscp));
            Map(GdGameHost, "/check/prize", GdR(GdCheckPrize));
            Map(GdGameHost, "/item/all", GdR(GdItemAll));
            Map(GdGameHost, "/item/prize/save", GdR(GdItemPrizeSave));
            Map(GdGameHost, "/address/get", GdR(GdAddressGet));
            Map(GdGameHost, "/address/save", GdR(GdAddressSave));
            // payment
            Map("pay.galvimex.example", "/wx/pay", GdR(GdPay));
            Map("pay.galvimex.example", "/wx/pay/order/check", GdR(GdPayCheck));
            // sign-in services
            Map("graph.qq.com", "/oauth2.0/me", GdR(GdQQMe));
            Map("api.weixin.qq.com", "/sns/oauth2/access_token", GdR(GdWxToken));
            Map("api.weixin.qq.com", "/sns/userinfo", GdR(GdWxUserInfo));
            // any picture: head images, flags, prize pictures, the redeem-code picture
            MapWhere((host, path) => path.EndsWith(".png", StringComparison.OrdinalIgnoreCase), GdPngRoute);
        }

        // ---------------------------------------------------------------- accounts

        string GdSignup(HttpContext c, IFormCollection f)
        {
            string guid = GdF(f, "guid"), pw = GdF(f, "password");
            if (guid.Trim() == "" || pw == "") return GdFail("用户名和密码不能为空");
            if (GdByGuid(guid) != null) return GdFail("用户名已存在");
            var u = GdNewUser(guid, pw);
            u.Orgname = GdF(f, "orgname");
            return GdJson(new JsonObject { ["status"] = 0, ["message"] = "注册成功", ["id"] = u.Id });
        }

        string GdLogin(HttpContext c, IFormCollection f)
        {
            var u = GdByGuid(GdF(f, "guid"));
            if (u == null) return GdJson(new JsonObject { ["ret"] = 0, ["message"] = "用户不存在" });
            if (u.Password != GdF(f, "password")) return GdJson(new JsonObject { ["ret"] = 0, ["message"] = "密码错误" });
            var o = GdUserJson(u);
            o["ret"] = 1;
            return GdJson(o);
        }

        /// <summary>SIGNUP_URL: fills in the real name, which ends the "please sign up" prompt at login.</summary>
        string GdRealName(HttpContext c, IFormCollection f)
        {
            var u = GdByGuid(GdF(f, "guid"));
            if (u == null) return GdFail("用户不存在");
            string name = GdF(f, "realname").Trim(), mobile = GdF(f, "mobile").Trim();
            if (name == "") return GdFail("真实姓名不能为空");
            if (mobile.Length != 11 || !mobile.All(char.IsDigit)) return GdFail("电话号码应当为十一位数字");
            if (!int.TryParse(GdF(f, "age"), out int age) || age < 6 || age > 16) return GdFail("年龄应当为6到16");
            if (GdF(f, "sex") != "1" && GdF(f, "sex") != "2") return GdFail("请选择性别");
            u.RealName = name;
            u.Phone = mobile;
            u.Sex = int.Parse(GdF(f, "sex"));
            u.BirthYear = (DateTime.Now.Year - age).ToString();
            u.Updated = GdStamp();
            return GdJson(new JsonObject { ["status"] = 0, ["message"] = "报名成功" });
        }

        /// <summary>/app/new/qq and /app/new/wx: finds the user of this unionid or makes one.</summary>
        string GdUnionReg(string kind, IFormCollection f, string headKey)
        {
            string union = GdF(f, "unionid");
            if (union == "") return GdFail("unionid不能为空");
            var u = gdUsers.FirstOrDefault(x => x.UnionKey == kind + ":" + union);
            if (u == null)
            {
                string guid = kind + "_" + gdNextUserId;
                while (GdByGuid(guid) != null) guid += "_";
                u = GdNewUser(guid, GdHex(6));
                u.UnionKey = kind + ":" + union;
            }
            if (GdF(f, "nickname") != "") u.Nickname = GdF(f, "nickname");
            if (GdF(f, headKey) != "") u.Head = GdF(f, headKey);
            if (int.TryParse(GdF(f, "sex"), out int sex) && u.RealName == "") u.Sex = sex;
            u.Updated = GdStamp();
            return GdJson(new JsonObject { ["status"] = 0, ["user"] = GdUserJson(u), ["message"] = "" });
        }

        string GdGetUser(HttpContext c, IFormCollection f)
        {
            var u = GdByGuid(GdF(f, "guid"));
            if (u == null || u.Password != GdF(f, "password")) return GdFail("用户名或密码错误");
            return GdJson(new JsonObject { ["status"] = 0, ["user"] = GdUserJson(u) });
        }

        // ---------------------------------------------------------------- static files

        string GdVersion(HttpContext c, IFormCollection f)
        {
            var v = gdConfig["version"].DeepClone().AsObject();
            v["version"] = GameDoorVersion ?? (string)v["version"];
            v["zhengshiceping"] = GameDoorZhengshiceping ?? (int)v["zhengshiceping"];
            v["shipinopen"] = GameDoorShipinopen ?? (int)v["shipinopen"];
            v["weixin"] = GameDoorWeixin ?? (int)v["weixin"];
            return GdJson(v);
        }

        // ---------------------------------------------------------------- game server

        string GdQQGroup(HttpContext c, IFormCollection f)
        {
            return GdJson(new JsonObject { ["status"] = 0, ["android"] = (string)gdConfig["qq_group_key"] });
        }

        string GdValueChange(HttpContext c, IFormCollection f)
        {
            var u = GdByGuid(GdF(f, "guid"));
            if (u == null) return GdFail("用户不存在");
            string type = GdF(f, "type");
            if (!u.Res.ContainsKey(type)) return GdFail("不支持的类型：" + type);
            if (!int.TryParse(GdF(f, "num"), out int num) || num < 0) return GdFail("数量无效");
            bool add = GdF(f, "isAdd") == "1", lottery = GdF(f, "isLottery") == "1";
            if (lottery)
            {
                // a lottery reward is paid only for a drawn, unclaimed slot of this kind and amount
                var items = gdPrizes["item"].AsArray();
                int k = u.PendingDraws.FindIndex(i => (int)items[i]["type"] == 2
                    && GdResName((int)items[i]["value_id"]) == type && (int)items[i]["count"] == num);
                if (!add || k < 0) return GdFail("没有可领取的抽奖奖品");
                u.PendingDraws.RemoveAt(k);
            }
            if (!add && u.Res[type] < num) return GdFail(GdResTitles[type] + "不足");
            u.Res[type] += add ? num : -num;
            if (!add && num > 0 && (type == "hp" || type == "ticket_match")) u.RunEpoch++;   // a play starts
            return GdJson(new JsonObject
            {
                ["status"] = 0, ["type"] = type, ["number"] = u.Res[type],
                ["isTicket"] = lottery ? 1 : 0, ["prize"] = u.Res["ticket_prize"], ["message"] = "",
            });
        }

        string GdMatchBuy(HttpContext c, IFormCollection f)
        {
            var u = GdById(GdF(f, "uid"));
            if (u == null) return GdFail("用户不存在");
            return GdJson(new JsonObject { ["status"] = 0, ["saleids"] = new JsonArray(GdSaleids(u).Select(x => (JsonNode)x).ToArray()) });
        }

        string GdQuestions(HttpContext c, IFormCollection f)
        {
            var list = new JsonArray();
            foreach (var b in GdQ(c, "guanqia").Split(',').Select(s => s.Trim()).Distinct())
                if (gdBanks.TryGetValue(b, out var bank))
                    foreach (var q in bank) list.Add(q.DeepClone());
            return GdJson(new JsonObject { ["status"] = 0, ["questions"] = list });
        }

        /// <summary>Each call adds the points of one right answer ("5") to the player's current play.</summary>
        string GdScoreSave(HttpContext c, IFormCollection f)
        {
            var u = GdById(GdF(f, "uid"));
            if (u == null) return GdFail("用户不存在");
            if (!int.TryParse(GdF(f, "matchid"), out int mid) || GdMatch(mid) == null) return GdFail("赛事不存在");
            if (!int.TryParse(GdF(f, "score"), out int score) || score < 0 || score > 100) return GdFail("分数无效");
            var s = GdScore(mid, u.Id);
            if (s == null)
            {
                s = new GameDoorScore { Id = gdNextScoreId++, Uid = u.Id, MatchId = mid };
                gdScores[mid + ":" + u.Id] = s;
                gdScoreById[s.Id] = s;
            }
            if (s.Epoch != u.RunEpoch) { s.Epoch = u.RunEpoch; s.Current = 0; s.Count++; }
            s.Name = GdF(f, "name") != "" ? GdF(f, "name") : u.RealName != "" ? u.RealName : u.Nickname;
            s.Head = GdF(f, "headurl");
            s.Current += score;
            s.Total += score;
            if (score > 0) s.TotalSeq = ++gdSeq;
            if (s.Current > s.Best) { s.Best = s.Current; s.BestSeq = ++gdSeq; }
            return GdJson(new JsonObject { ["status"] = 0, ["message"] = "", ["score"] = GdRankScore(s) });
        }

        JsonObject GdRankRow(GameDoorScore s, int ranking)
        {
            return new JsonObject
            {
                ["id"] = s.Id, ["name"] = s.Name, ["headurl"] = s.Head, ["matchid"] = s.MatchId, ["score"] = GdRankScore(s),
                ["count"] = s.Count, ["uid"] = s.Uid, ["isplayer"] = 1, ["ranking"] = ranking,
            };
        }

        string GdNewRank(HttpContext c, IFormCollection f)
        {
            if (!int.TryParse(GdQ(c, "id"), out int mid) || GdMatch(mid) == null) return GdFail("赛事不存在");
            int.TryParse(GdQ(c, "uid"), out int uid);
            if (!int.TryParse(GdQ(c, "range_max"), out int max) || max < 1) max = 10;
            var ranking = GdRanking(mid);
            var rows = new JsonArray();
            for (int i = 0; i < ranking.Count && i < max; i++) rows.Add(GdRankRow(ranking[i], i + 1));
            int mine = ranking.FindIndex(s => s.Uid == uid);
            return GdJson(new JsonObject
            {
                ["status"] = 0, ["index"] = mid,
                ["ranklist"] = mine < 0 ? (JsonNode)"" : GdRankRow(ranking[mine], mine + 1),
                ["search_range"] = rows,
            });
        }

        string GdMission(HttpContext c, IFormCollection f)
        {
            var u = GdById(GdF(f, "uid"));
            if (u == null) return GdFail("用户不存在");
            if (!int.TryParse(GdF(f, "matchid"), out int mid) || GdMatch(mid) == null) return GdFail("赛事不存在");
            var claimed = u.ClaimedMissions.Where(k => k.StartsWith(mid + ":")).Select(k => int.Parse(k.Substring(k.IndexOf(':') + 1)));
            return GdJson(new JsonObject { ["status"] = 0, ["mission"] = new JsonArray(claimed.OrderBy(x => x).Select(x => (JsonNode)x).ToArray()) });
        }

        string GdMissionSave(HttpContext c, IFormCollection f)
        {
            var u = GdById(GdF(f, "uid"));
            if (u == null) return GdFail("用户不存在");
            int.TryParse(GdF(f, "matchid"), out int mid);
            int.TryParse(GdF(f, "rankid"), out int rankid);
            var match = GdMatch(mid);
            if (match == null) return GdFail("赛事不存在");
            var reward = match["reward_columns"].AsArray().FirstOrDefault(r => (int)r["rank_id"] == rankid);
            if (reward == null) return GdFail("奖励不存在");
            if (u.ClaimedMissions.Contains(mid + ":" + rankid)) return GdFail("该奖励已经领取过了");
            if (GdRankScore(GdScore(mid, u.Id)) < (int)reward["rank_start"]) return GdFail("积分不足，还不能领取该奖励");
            string type = GdResName((int)reward["item_type"]);
            if (type == null || GdF(f, "type") != type || GdF(f, "num") != ((int)reward["item_value"]).ToString())
                return GdFail("奖励信息不符");
            u.Res[type] += (int)reward["item_value"];
            u.ClaimedMissions.Add(mid + ":" + rankid);
            return GdJson(new JsonObject { ["status"] = 0, ["type"] = type, ["number"] = u.Res[type], ["message"] = "" });
        }

        /// <summary>Formal grade by the best play: below 20 入门, 40 初级, 60 中级, 80 高级, else 特级.</summary>
        string GdZsMyself(HttpContext c, IFormCollection f)
        {
            var u = GdById(GdF(f, "uid"));
            if (u == null) return GdFail("用户不存在");
            if (!int.TryParse(GdF(f, "matchid"), out int mid) || !GdIsFormal(mid)) return GdFail("测评不存在");
            int score = GdRankScore(GdScore(mid, u.Id));
            string[] names = { "入门", "初级", "中级", "高级", "特级" };
            int grade = Math.Min(score / 20, 4);
            int next = grade == 4 ? 0 : (grade + 1) * 20 - score;
            return GdJson(new JsonObject { ["status"] = 0, ["myScore"] = score, ["rankText"] = names[grade], ["nextScore"] = next, ["message"] = "" });
        }

        string GdCheckCode(HttpContext c, IFormCollection f)
        {
            var u = GdById(GdF(f, "uid"));
            if (u == null) return GdFail("用户不存在");
            string code = GdF(f, "code").Trim().ToUpperInvariant();
            if (!gdCodes.TryGetValue(code, out int usedBy)) return GdFail("兑换码无效");
            if (usedBy != 0) return GdFail("兑换码已被使用");
            gdCodes[code] = u.Id;
            u.BuyBook = 1;
            return GdJson(new JsonObject { ["status"] = 0, ["message"] = "兑换成功" });
        }

        string GdBuyGscp(HttpContext c, IFormCollection f)
        {
            var u = GdById(GdF(f, "uid"));
            if (u == null) return GdFail("用户不存在");
            return GdJson(new JsonObject
            {
                ["status"] = 0,
                ["data"] = new JsonObject { ["ticketCount"] = GdZigeLeft(u), ["ticketMoney"] = (int)gdConfig["zige_buy"]["price"] },
            });
        }

        /// <summary>Spends one lottery ticket per draw; prizeArr holds 1-based wheel slots (dlg_choujiang.cs:343).</summary>
        string GdCheckPrize(HttpContext c, IFormCollection f)
        {
            var u = GdById(GdF(f, "uid"));
            if (u == null) return GdFail("用户不存在");
            if (GdF(f, "version") != ((int)gdPrizes["version"]).ToString())
                return GdJson(new JsonObject { ["status"] = 2, ["data"] = GdPrizeConfig() });   // stale wheel: send the current one
            if (!int.TryParse(GdF(f, "num"), out int num) || num < 1 || num > 10) return GdFail("抽奖次数无效");
            if (u.Res["ticket_prize"] < num) return GdFail("抽奖券不足，完成练习赛奖励可获得抽奖券");
            u.Res["ticket_prize"] -= num;
            var arr = new JsonArray();
            for (int i = 0; i < num; i++)
            {
                int slot = GdDrawSlot();
                u.PendingDraws.Add(slot);
                arr.Add(slot + 1);
            }
            return GdJson(new JsonObject { ["status"] = 0, ["prizeArr"] = arr, ["prize"] = u.Res["ticket_prize"] });
        }

        JsonObject GdStuffJson(GameDoorStuff s)
        {
            return new JsonObject
            {
                ["code"] = s.Code, ["used"] = s.Address != null ? 1 : 0, ["name"] = (string)s.Info["name"], ["desc"] = (string)s.Info["desc"],
                ["type"] = (int)s.Info["type"], ["stuffid"] = s.StuffId, ["info"] = s.Info["info"].DeepClone(), ["count"] = 1,
                ["img"] = (string)s.Info["img"], ["award_url"] = (string)s.Info["award_url"], ["expire"] = (int)s.Expire,
                ["updated"] = (int)s.Updated, ["match_name"] = s.MatchName,
            };
        }

        string GdItemAll(HttpContext c, IFormCollection f)
        {
            var u = GdById(GdF(f, "pid"));
            if (u == null) return GdFail("用户不存在");
            const int pageSize = 20;
            int.TryParse(GdF(f, "page"), out int page);
            var items = new JsonArray(u.Bag.Skip(Math.Max(0, page) * pageSize).Take(pageSize).Select(s => (JsonNode)GdStuffJson(s)).ToArray());
            return GdJson(new JsonObject { ["status"] = 0, ["total"] = u.Bag.Count, ["items"] = items, ["message"] = "" });
        }

        /// <summary>Claims a drawn object prize (wheel type 1) into the prize bag.</summary>
        string GdItemPrizeSave(HttpContext c, IFormCollection f)
        {
            var u = GdById(GdF(f, "pid"));
            if (u == null) return GdFail("用户不存在");
            int.TryParse(GdF(f, "item_id"), out int itemId);
            var items = gdPrizes["item"].AsArray();
            int k = u.PendingDraws.FindIndex(i => (int)items[i]["type"] == 1 && (int)items[i]["item_id"] == itemId);
            if (GdF(f, "isLottery") != "1" || k < 0) return GdFail("没有可领取的抽奖奖品");
            var info = gdPrizes["stuff"].AsArray().FirstOrDefault(s => (int)s["item_id"] == itemId);
            if (info == null) return GdFail("奖品不存在");
            u.PendingDraws.RemoveAt(k);
            var stuff = new GameDoorStuff
            {
                StuffId = gdNextStuffId++, Info = info.AsObject(), MatchName = "幸运抽奖",
                Updated = GdNow(), Expire = GdNow() + 30 * 86400L,
            };
            stuff.Code = "GX" + stuff.StuffId.ToString("D4") + GdHex(3).ToUpperInvariant();
            u.Bag.Add(stuff);
            return GdJson(new JsonObject { ["status"] = 0, ["isTicket"] = 1, ["prize"] = u.Res["ticket_prize"], ["message"] = "奖品已放入奖品包" });
        }

        string GdAddressGet(HttpContext c, IFormCollection f)
        {
            var u = GdById(GdF(f, "uid"));
            if (u == null) return GdFail("用户不存在");
            var s = u.Bag.FirstOrDefault(x => x.StuffId.ToString() == GdF(f, "stuffid"));
            if (s == null) return GdFail("奖品不存在");
            var a = s.Address ?? u.LastAddress;
            return GdJson(new JsonObject
            {
                ["status"] = 0, ["hasStuffid"] = s.Address != null,
                ["address"] = a == null ? null : new JsonObject { ["name"] = a.Name, ["phone"] = a.Phone, ["address"] = a.Address },
            });
        }

        string GdAddressSave(HttpContext c, IFormCollection f)
        {
            var u = GdById(GdF(f, "uid"));
            if (u == null) return GdFail("用户不存在");
            var s = u.Bag.FirstOrDefault(x => x.StuffId.ToString() == GdF(f, "stuffid"));
            if (s == null) return GdFail("奖品不存在");
            if ((int)s.Info["type"] != 2) return GdFail("该奖品无需邮寄");
            if (s.Address != null) return GdFail("该奖品已经填写过收货地址");
            var a = new GameDoorAddress { Name = GdF(f, "name").Trim(), Phone = GdF(f, "phone").Trim(), Address = GdF(f, "address").Trim() };
            if (a.Name == "" || a.Phone == "" || a.Address == "") return GdFail("收件人、电话、收件地址不能为空");
            s.Address = a;
            u.LastAddress = a;
            return GdJson(new JsonObject { ["status"] = 0, ["message"] = "地址已提交" });
        }

        // ---------------------------------------------------------------- payment

        string GdPayFail(string message) { return GdJson(new JsonObject { ["state"] = 1, ["message"] = message }); }

        /// <summary>Makes a WeChat Pay order: type 1 stamina, 2 unlock of a question bank (saleid), 3 formal qualification.</summary>
        string GdPay(HttpContext c, IFormCollection f)
        {
            var u = GdById(GdF(f, "uid"));
            if (u == null) return GdPayFail("用户不存在");
            int.TryParse(GdF(f, "type"), out int type);
            int.TryParse(GdF(f, "price"), out int price);
            int saleid = 0, expected;
            if (type == 1)
            {
                if (GdHpLeft(u) <= 0) return GdPayFail("今天购买体力的次数已经用完");
                expected = (int)gdConfig["hp_buy"]["price"] * 100;
            }
            else if (type == 3)
            {
                if (GdZigeLeft(u) <= 0) return GdPayFail("购买正式测评资格次数已经用完");
                expected = (int)gdConfig["zige_buy"]["price"] * 100;
            }
            else if (type == 2)
            {
                int.TryParse(GdF(f, "saleid"), out saleid);
                var m = gdPractice.FirstOrDefault(x => (int)x["saleid"] == saleid);
                if (m == null) return GdPayFail("课程不存在");
                if (GdSaleids(u).Contains(saleid)) return GdPayFail("该课程已经解锁");
                expected = (int)(decimal.Parse(m["lock_money"].ToJsonString(), System.Globalization.CultureInfo.InvariantCulture) * 100);
            }
            else return GdPayFail("订单类型无效");
            if (price != expected) return GdPayFail("订单金额不符");

            var o = new GameDoorOrder { Id = "GD" + DateTime.Now.ToString("yyyyMMddHHmmss") + (gdNextOrder++).ToString("D4"), Uid = u.Id, Type = type, Price = price, SaleId = saleid };
            gdOrders[o.Id] = o;
            LastGameDoorOrderId = o.Id;
            var data = new JsonObject
            {
                ["appid"] = (string)gdConfig["wx_appid"], ["partnerid"] = (string)gdConfig["wx_partnerid"], ["prepayid"] = o.Id,
                ["package"] = "Sign=WXPay", ["noncestr"] = GdHex(16), ["timestamp"] = (int)GdNow(),
            };
            string signText = string.Join("&", data.OrderBy(kv => kv.Key, StringComparer.Ordinal).Select(kv => kv.Key + "=" + kv.Value.ToString())) + "&key=standin";
            data["sign"] = Convert.ToHexString(MD5.HashData(Encoding.UTF8.GetBytes(signText)));
            return GdJson(new JsonObject { ["state"] = 0, ["orderid"] = o.Id, ["data"] = data });
        }

        /// <summary>Unpaid until a test calls PayOrder; a paid order grants its goods on the first check only.</summary>
        string GdPayCheck(HttpContext c, IFormCollection f)
        {
            if (!gdOrders.TryGetValue(GdF(f, "orderid"), out var o) || o.Uid.ToString() != GdF(f, "uid")) return GdFail("订单不存在", 2);
            if (!o.Paid) return GdFail("订单未支付");
            var u = gdUsers.First(x => x.Id == o.Uid);
            if (!o.Granted)
            {
                o.Granted = true;
                if (o.Type == 1) { GdHpLeft(u); u.HpBoughtToday++; u.Res["hp"] += (int)gdConfig["hp_buy"]["amount"]; }
                else if (o.Type == 2) u.BoughtSaleids.Add(o.SaleId);
                else if (o.Type == 3) { u.ZigeBought++; u.Res["ticket_match"] += (int)gdConfig["zige_buy"]["amount"]; }
            }
            var r = new JsonObject { ["status"] = 0, ["type"] = o.Type, ["orderid"] = o.Id };
            if (o.Type == 1) { r["number"] = u.Res["hp"]; r["hpCount"] = GdHpLeft(u); }
            else if (o.Type == 2) r["saleids"] = new JsonArray(GdSaleids(u).Select(x => (JsonNode)x).ToArray());
            else r["ticket_match"] = u.Res["ticket_match"];
            return GdJson(r);
        }

        // ---------------------------------------------------------------- sign-in services

        /// <summary>QQ Connect "me": token "qqtoken-ID" → openid "openid-ID", unionid "qqunion-ID", as JSONP.</summary>
        string GdQQMe(HttpContext c, IFormCollection f)
        {
            string token = GdQ(c, "access_token");
            JsonObject o;
            // Any token with this prefix and a non-empty rest passes, while QQ Connect accepts
            // only tokens it issued.
            if (!token.StartsWith("qqtoken-") || token.Length == "qqtoken-".Length)
                o = new JsonObject { ["error"] = 100016, ["error_description"] = "access token check failed" };
            else
            {
                string id = token.Substring("qqtoken-".Length);
                o = new JsonObject { ["client_id"] = (string)gdConfig["qq_appid"], ["openid"] = "openid-" + id };
                if (GdQ(c, "unionid") == "1") o["unionid"] = "qqunion-" + id;
            }
            return "callback( " + GdJson(o) + " );\n";
        }

        /// <summary>WeChat code "wxcode-ID" → access_token "wxtoken-ID", openid "wxopenid-ID".</summary>
        string GdWxToken(HttpContext c, IFormCollection f)
        {
            string code = GdQ(c, "code");
            // Only the appid is checked, and secret and grant_type are ignored, while WeChat's
            // endpoint also rejects a wrong secret.
            if (GdQ(c, "appid") != (string)gdConfig["wx_appid"])
                return GdJson(new JsonObject { ["errcode"] = 40013, ["errmsg"] = "invalid appid" });
            if (!code.StartsWith("wxcode-") || code.Length == "wxcode-".Length)
                return GdJson(new JsonObject { ["errcode"] = 40029, ["errmsg"] = "invalid code" });
            string id = code.Substring("wxcode-".Length);
            return GdJson(new JsonObject
            {
                ["access_token"] = "wxtoken-" + id, ["expires_in"] = 7200, ["refresh_token"] = "wxrefresh-" + id,
                ["openid"] = "wxopenid-" + id, ["scope"] = "snsapi_userinfo", ["unionid"] = "wxunion-" + id,
            });
        }

        /// <summary>WeChat user info of token "wxtoken-ID": unionid "wxunion-ID", nickname "ID", head image, sex.</summary>
        string GdWxUserInfo(HttpContext c, IFormCollection f)
        {
            string token = GdQ(c, "access_token");
            string id = token.StartsWith("wxtoken-") ? token.Substring("wxtoken-".Length) : "";
            if (id == "" || GdQ(c, "openid") != "wxopenid-" + id)
                return GdJson(new JsonObject { ["errcode"] = 40001, ["errmsg"] = "invalid credential, access_token is invalid or not latest" });
            // Every valid token gives sex 1, empty province and city, country CN and a head image
            // on GdImgHost, while WeChat returns the signed-in user's own profile.
            return GdJson(new JsonObject
            {
                ["openid"] = "wxopenid-" + id, ["nickname"] = id, ["sex"] = 1, ["province"] = "", ["city"] = "", ["country"] = "CN",
                ["headimgurl"] = "http://" + GdImgHost + "/head/wx-" + Uri.EscapeDataString(id) + ".png",
                ["privilege"] = new JsonArray(), ["unionid"] = "wxunion-" + id,
            });
        }

        // ---------------------------------------------------------------- pictures

        async Task<string> GdPngRoute(HttpContext c, IFormCollection f)
        {
            // Every .png path on any host gets these same bytes, while the real picture hosts
            // serve each picture's own image.
            c.Response.ContentType = "image/png";
            c.Response.ContentLength = gdPng.Length;
            await c.Response.Body.WriteAsync(gdPng);
            return null;
        }
    }
}
