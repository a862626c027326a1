// Part of the stand-in server: the GameManager program's TCP game protocol (Packet.cs / SocketClient.cs / PacketHandler.cs).
using System.Net;
using System.Net.Sockets;
using System.Text;

namespace StandIn
{
    public partial class StandInServer
    {
        // Packet ids: positions in Packet.PACKET.
        const int P_ERROR = 2, P_SUCCESS = 3, P_PING = 4, P_LOGIN = 5, P_LOGINRESULT = 6, P_SYNC_ATTR = 9,
            P_SYNC_TIME = 12, P_SYNC_MONEY = 13, P_ASKPK = 20, P_ASKPKRESULT = 21, P_ANSWER = 24, P_PKSTEP = 25,
            P_PKEND = 26, P_SYNC_MAIL = 42, P_ADD_MAIL = 43, P_DEL_MAIL = 44, P_IN_NAMEBRAND = 49,
            P_OUT_NAMEBRAND = 50, P_CREATE_GUILD = 71, P_S2C_CREATE_GUILD = 72, P_ENTER_GUILD = 73, P_S2C_ENTER_GUILD = 74,
            P_LEAVE_GUILD = 75, P_S2C_LEAVE_GUILD = 76, P_GUILD_DISMISS = 77, P_MEMBER_LIST = 82,
            P_MEMBER_LIST_END = 83, P_GUILD_INFO = 84, P_S2C_GUILD_INFO = 85, P_GUILD_CHANGE_INFO = 91,
            P_MEMBER_POWER = 92, P_GUILD_KICK = 96, P_DEL_MEMBER = 98, P_ACTIVITY_LIST = 100,
            P_S2C_ACTIVITY_LIST = 101, P_ACTIVITY_DRAW = 102, P_S2C_ACTIVITY_DRAW = 103, P_ASK_VIGOR = 122,
            P_HAVE_NEWS = 124, P_CHANGE_GUILD_DESC = 127, P_GUILD_DESC = 128, P_GUILD_NAME_HEAD_POS = 129,
            P_ASK_GUILD_BOSS = 130, P_GUILD_BOSS_RANK = 133, P_S2C_GUILD_BOSS_RANK = 134, P_GIVE_VIGOR = 145,
            P_ASK_RECORD = 146, P_RET_RECORD = 147, P_GET_RECORD_COUNT = 148, P_S2C_GET_RECORD_COUNT = 149;
        const int GmProtocolVersion = 20150724;
        const byte GmMailGiveVigor = 2;                 // Def.MAIL_TYPE_POWER: MailManager lists these as vigor gifts
        static readonly int[] GmSyncedAttrs = { 0, 3, 7, 8, 10, 11, 12, 13, 14, 15, 22 };

        public class GmSession
        {
            public Socket Sock;
            public int UserId;
            public int RoomMatch;
            public GmBattle Battle;
        }

        public class GmBattle
        {
            public int MatchId;
            public bool Guild;
            public string Name, Head;
            public int Steps, PlayerRight, RobotRight, PlayerTime, RobotTime, Hp = 100;
            public bool LastPlayerRight, LastRobotRight;
            /// <summary>The battle as the client plays it: the monster's HP, both combos, and who won once a side fell.</summary>
            public int MonsterHp = 100, HeroCombo, RobotCombo;
            public bool? Won;
            public int RobotHp { get { return Math.Max(0, MonsterHp); } }
        }

        TcpListener gmListener, gmQQListener;
        /// <summary>The port the QQ path names with its host (LoginController: stest.game.example:9988; a hosts entry maps the host here).</summary>
        public const int GmQQSocketPort = 9988;
        readonly List<GmSession> gmSessions = new List<GmSession>();

        partial void StartSocket(int port)
        {
            gmListener = new TcpListener(IPAddress.Loopback, port);
            gmListener.Start();
            TcpPort = ((IPEndPoint)gmListener.LocalEndpoint).Port;
            new Thread(() => GmAccept(gmListener)) { IsBackground = true }.Start();
            try { gmQQListener = new TcpListener(IPAddress.Loopback, GmQQSocketPort); gmQQListener.Start(); }
            catch (SocketException) { gmQQListener = null; }     // taken by another server: the QQ path reaches that one
            if (gmQQListener != null) new Thread(() => GmAccept(gmQQListener)) { IsBackground = true }.Start();
        }

        partial void StopSocket()
        {
            gmListener?.Stop();
            gmQQListener?.Stop();
            lock (this)
            {
                foreach (var s in gmSessions) try { s.Sock.Close(); } catch (Exception) { }
                gmSessions.Clear();
            }
        }

        /// <summary>A user's online sessions (tests may look).</summary>
        public int GameManagerOnlineCountOf(int userId) { lock (this) return gmSessions.Count(s => s.UserId == userId); }

        void GmAccept(TcpListener listener)
        {
            while (true)
            {
                Socket sock;
                try { sock = listener.AcceptSocket(); } catch (Exception) { return; }
                sock.NoDelay = true;
                sock.SendTimeout = 5000;
                var session = new GmSession { Sock = sock };
                lock (this) gmSessions.Add(session);
                new Thread(() => GmServe(session)) { IsBackground = true }.Start();
            }
        }

        static bool GmReadFull(Socket s, byte[] buf, int len)
        {
            int got = 0;
            while (got < len)
            {
                int n;
                try { n = s.Receive(buf, got, len - got, SocketFlags.None); } catch (Exception) { return false; }
                if (n <= 0) return false;
                got += n;
            }
            return true;
        }

        /// <summary>Frames: u8 header id, u16 size (= 4 + body), i32 packet id, body. The client sends header and payload apart.</summary>
        void GmServe(GmSession session)
        {
            var head = new byte[3];
            while (GmReadFull(session.Sock, head, 3))
            {
                int size = head[1] | (head[2] << 8);
                var payload = new byte[size];
                if (!GmReadFull(session.Sock, payload, size)) break;
                if (size < 4) continue;
                int id = BitConverter.ToInt32(payload, 0);
                var r = new BinaryReader(new MemoryStream(payload, 4, size - 4));
                lock (this)
                {
                    try { GmHandle(session, id, r); }
                    catch (EndOfStreamException) { }    // a short body is dropped, as the client drops bad frames
                }
            }
            lock (this)
            {
                gmSessions.Remove(session);
                var a = GmById(session.UserId);
                if (a != null) a.LastLogout = GmNow();
            }
            try { session.Sock.Close(); } catch (Exception) { }
        }

        // ---- writing ----

        /// <summary>Each frame goes out in one write: the client parses every read from offset 0 and loses split frames.</summary>
        static void GmSend(GmSession s, int id, Action<BinaryWriter> body = null)
        {
            var ms = new MemoryStream();
            var w = new BinaryWriter(ms);
            w.Write((byte)1);
            w.Write((ushort)0);
            w.Write(id);
            body?.Invoke(w);
            w.Flush();
            var buf = ms.ToArray();
            int size = buf.Length - 3;
            buf[1] = (byte)size;
            buf[2] = (byte)(size >> 8);
            try { s.Sock.Send(buf); } catch (Exception) { }
        }

        static void GmStr(BinaryWriter w, string s)
        {
            w.Write(Encoding.UTF8.GetBytes(s ?? ""));
            w.Write((byte)0);
        }

        static string GmReadStr(BinaryReader r)
        {
            var bytes = new List<byte>();
            byte b;
            while ((b = r.ReadByte()) != 0) bytes.Add(b);
            return Encoding.UTF8.GetString(bytes.ToArray());
        }

        static void GmError(GmSession s, int packetId, int code)
        {
            GmSend(s, P_ERROR, w => { w.Write(packetId); w.Write(code); });
        }

        static void GmSuccess(GmSession s, int packetId, int code)
        {
            GmSend(s, P_SUCCESS, w => { w.Write(packetId); w.Write(code); });
        }

        /// <summary>Absolute attribute values: 3-byte mask (bit i = attribute i, LSB first), then one i32 per set bit.</summary>
        static void GmSendAttrs(GmSession s, GmAccount a)
        {
            GmSend(s, P_SYNC_ATTR, w =>
            {
                var mask = new byte[3];
                foreach (int i in GmSyncedAttrs) mask[i / 8] |= (byte)(1 << (i % 8));
                w.Write(mask);
                foreach (int i in GmSyncedAttrs) w.Write(a.Attrs[i]);
            });
        }

        static void GmSendMoney(GmSession s, GmAccount a)
        {
            GmSend(s, P_SYNC_MONEY, w => { w.Write((byte)1); w.Write(a.Diamond); });
        }

        static void GmMailBody(BinaryWriter w, GmMail m)
        {
            w.Write(m.Id);
            w.Write(m.Type);
            w.Write(m.Time);
            GmStr(w, m.Text);
        }

        GmSession GmOnline(int userId)
        {
            return userId == 0 ? null : gmSessions.FirstOrDefault(s => s.UserId == userId);
        }

        void GmSyncIfOnline(GmAccount a)
        {
            var s = GmOnline(a.Id);
            if (s != null) GmSendAttrs(s, a);
        }

        // ---- reading ----

        void GmHandle(GmSession s, int id, BinaryReader r)
        {
            if (id == P_PING) return;                       // heartbeat every 3 s; nothing to answer
            if (id == P_LOGIN) { GmOnLogin(s, r); return; }
            var a = GmById(s.UserId);
            if (a == null) { GmError(s, id, 1); return; }   // ERROR_LOGIN_OPENID_INVALID: not logged in
            GmRollDay(a);
            switch (id)
            {
                case P_SYNC_ATTR: GmOnSyncAttr(s, a, r); break;
                case P_SYNC_MONEY: GmOnSyncMoney(s, a, r); break;
                case P_IN_NAMEBRAND:
                    s.RoomMatch = GmMatchId(r.ReadByte(), r.ReadByte(), r.ReadByte(), r.ReadByte());
                    GmSuccess(s, P_IN_NAMEBRAND, 0);
                    break;
                case P_ASKPK: GmOnAskPk(s, a, r); break;
                case P_ASK_GUILD_BOSS: GmOnAskGuildBoss(s, a, r); break;
                case P_ANSWER: GmOnAnswer(s, a, r); break;
                case P_OUT_NAMEBRAND: GmOnOutNameBrand(s, a); break;
                case P_DEL_MAIL: GmOnDelMail(s, a, r.ReadInt32()); break;
                case P_GIVE_VIGOR: GmOnGiveVigor(s, a, r.ReadInt32()); break;
                case P_ASK_VIGOR: GmOnAskVigor(s, a, r.ReadInt32()); break;
                case P_ASK_RECORD: GmSendRecords(s, a); break;
                case P_GET_RECORD_COUNT: GmSend(s, P_S2C_GET_RECORD_COUNT, w => w.Write(a.VigorClaims)); break;
                case P_ACTIVITY_LIST:
                    GmSend(s, P_S2C_ACTIVITY_LIST, w => { w.Write(a.Drawn.Count); foreach (int m in a.Drawn) w.Write(m); });
                    break;
                case P_ACTIVITY_DRAW: GmOnActivityDraw(s, a, r.ReadInt32(), r.ReadInt32()); break;
                case P_GUILD_BOSS_RANK: GmOnGuildBossRank(s, a, r.ReadInt32(), r.ReadInt32()); break;
                case P_CREATE_GUILD: GmOnCreateGuild(s, a, GmReadStr(r), r.ReadInt32(), r.ReadInt32()); break;
                case P_ENTER_GUILD: GmOnEnterGuild(s, a, r.ReadInt32()); break;
                case P_LEAVE_GUILD: GmOnLeaveGuild(s, a); break;
                case P_GUILD_INFO: GmOnGuildInfo(s, r.ReadInt32()); break;
                case P_GUILD_CHANGE_INFO: GmOnGuildChangeInfo(s, a, GmReadStr(r), r.ReadInt32(), r.ReadInt32()); break;
                case P_CHANGE_GUILD_DESC: GmOnGuildDesc(s, a, GmReadStr(r)); break;
                case P_MEMBER_POWER: GmOnMemberPower(s, a, r.ReadInt32(), r.ReadInt32()); break;
                case P_GUILD_KICK: GmOnKick(s, a, r.ReadInt32()); break;
            }
        }

        /// <summary>SocketClient packs the match id into four bytes: subject, version, grade, chapter (Def.TmpData.toKey).</summary>
        static int GmMatchId(byte subject, byte version, byte grade, byte chapter)
        {
            return subject * 1000000 + version * 10000 + grade * 100 + chapter;
        }

        void GmOnLogin(GmSession s, BinaryReader r)
        {
            string user = GmReadStr(r), key = GmReadStr(r), head = GmReadStr(r);
            r.ReadInt32();                                   // gender
            string nick = GmReadStr(r);
            r.ReadByte();                                    // is sdk
            int version = r.ReadInt32();
            Action fail = () => GmSend(s, P_LOGINRESULT, w => { w.Write((ushort)0); w.Write(0); });
            if (version != GmProtocolVersion) { GmError(s, P_LOGIN, 0); fail(); return; }
            if (user == "") { GmError(s, P_LOGIN, 1); fail(); return; }
            var a = GmByGuid(user);
            if (a == null)
                a = GmNewAccount(user, key, nick, head, true);   // the QQ path logs in here directly with openid and token
            else if (a.Password != key)
            {
                if (!a.ViaSocket) { GmError(s, P_LOGIN, 1); fail(); return; }
                a.Password = key;                                // a QQ token changes from login to login
            }
            if (nick != "") a.Nickname = nick;
            if (head != "") a.Head = head;
            var old = GmOnline(a.Id);
            if (old != null && old != s) { old.UserId = 0; try { old.Sock.Close(); } catch (Exception) { } }
            s.UserId = a.Id;
            GmRollDay(a);
            if (a.GuildId != 0 && !GmGuilds.ContainsKey(a.GuildId)) a.GuildId = 0;
            long logout = a.LastLogout;
            a.LastLogin = GmNow();

            // The attributes and money first, so they are there when the login result starts the main scene.
            GmSendAttrs(s, a);
            GmSendMoney(s, a);
            GmSend(s, P_LOGINRESULT, w => { w.Write((ushort)1); w.Write(a.Id); });
            GmSend(s, P_SYNC_TIME, w => { w.Write((byte)0x0C); w.Write(a.LastLogin); w.Write(logout); });   // bits 2 login, 3 logout
            var mails = a.Mails.Skip(Math.Max(0, a.Mails.Count - 20)).ToList();
            GmSend(s, P_SYNC_MAIL, w => { w.Write(mails.Count); foreach (var m in mails) GmMailBody(w, m); });
            GmSend(s, P_S2C_GET_RECORD_COUNT, w => w.Write(a.VigorClaims));
        }

        /// <summary>The client sends deltas (7 vigor, 10 gold, 11-13 items...); 21 is the location itself; 22 (guild) is the server's.</summary>
        void GmOnSyncAttr(GmSession s, GmAccount a, BinaryReader r)
        {
            var mask = r.ReadBytes(3);
            for (int i = 0; i < 23; i++)
            {
                if ((mask[i / 8] & (1 << (i % 8))) == 0) continue;
                int v = r.ReadInt32();
                if (i == 21) a.Location = v;
                else if (i != 22) a.Attrs[i] = (int)Math.Max(0, Math.Min(int.MaxValue, (long)a.Attrs[i] + v));
            }
            GmSendAttrs(s, a);
        }

        void GmOnSyncMoney(GmSession s, GmAccount a, BinaryReader r)
        {
            byte mask = r.ReadByte();
            if ((mask & 1) != 0) a.Diamond = Math.Max(0, Math.Min(1000000000L, a.Diamond + r.ReadInt64()));
            GmSendMoney(s, a);
        }

        // ---- battle against the robot ----

        GmBattle GmStartBattle(GmSession s, GmAccount a, int matchId, bool guild)
        {
            var b = new GmBattle { MatchId = matchId, Guild = guild, Name = a.OpponentName, Head = a.OpponentHead };
            if (string.IsNullOrEmpty(b.Name) || string.IsNullOrEmpty(b.Head)) { GmRobot(out b.Name, out b.Head); }
            s.Battle = b;
            return b;
        }

        void GmOnAskPk(GmSession s, GmAccount a, BinaryReader r)
        {
            r.ReadInt32();                                         // target, always -1
            r.ReadByte(); r.ReadInt32(); r.ReadInt32();            // battle type, min, max
            int matchId = GmMatchId(r.ReadByte(), r.ReadByte(), r.ReadByte(), r.ReadByte());
            r.ReadByte();                                          // class index
            var b = GmStartBattle(s, a, matchId, false);
            GmSend(s, P_ASKPKRESULT, w => { GmStr(w, b.Name); GmStr(w, b.Head); w.Write((byte)0); w.Write((byte)1); w.Write(1); });
        }

        /// <summary>Guild matches start with ASK_GUILD_BOSS; the client has no handler for its reply, so none is sent.</summary>
        void GmOnAskGuildBoss(GmSession s, GmAccount a, BinaryReader r)
        {
            r.ReadByte(); r.ReadInt32(); r.ReadInt32();
            int matchId = GmMatchId(r.ReadByte(), r.ReadByte(), r.ReadByte(), r.ReadByte());
            r.ReadByte();
            if (a.GuildId == 0) { GmError(s, P_ASK_GUILD_BOSS, 17); return; }
            GmStartBattle(s, a, matchId, true);
        }

        /// <summary>
        /// Each answer (correct, seconds left, hero HP) gets the robot's answer as PKSTEP (MySelf 0, Info the
        /// robot, Info1 the player) for the opponent turn that follows, then PKEND with the running totals:
        /// the battle ends on HP the client keeps, so the last PKEND before the result popup is the final one.
        /// </summary>
        void GmOnAnswer(GmSession s, GmAccount a, BinaryReader r)
        {
            int correct = r.ReadInt32(), left = r.ReadInt32(), hp = r.ReadInt32();
            var b = s.Battle ?? GmStartBattle(s, a, s.RoomMatch, false);
            b.Steps++;
            b.LastPlayerRight = correct == 1;
            if (b.LastPlayerRight) b.PlayerRight++;
            b.PlayerTime += left;
            b.Hp = hp;
            b.LastRobotRight = gmRandom.NextDouble() < GameManagerRobotAccuracy;
            // The hero's blow (10, 15 from a combo of 3, 20 from 5) or, for a wrong answer that is no
            // time-up, a thunder (10) on the hero; then the robot's turn, unless a side has fallen.
            if (b.LastPlayerRight) b.MonsterHp -= GmComboDamage(++b.HeroCombo);
            else if (left > 0) { b.HeroCombo = 0; hp -= 10; }
            bool played = b.MonsterHp > 0 && hp > 0;
            if (played && b.LastRobotRight) { b.RobotRight++; hp -= GmComboDamage(++b.RobotCombo); }
            else if (played) { b.RobotCombo = 0; b.MonsterHp -= 10; }
            if (b.Won == null && (b.MonsterHp <= 0 || hp <= 0)) b.Won = b.MonsterHp <= 0;
            int robotLeft = gmRandom.Next(3, 13);
            b.RobotTime += robotLeft;
            GmSend(s, P_PKSTEP, w =>
            {
                w.Write((byte)0);
                w.Write(b.LastRobotRight ? 1 : 0); w.Write(robotLeft); w.Write(b.RobotHp);
                w.Write(correct); w.Write(left); w.Write(hp);
            });
            GmSend(s, P_PKEND, w =>
            {
                w.Write((byte)1);
                w.Write((byte)Math.Min(255, b.PlayerRight));
                w.Write((byte)Math.Min(255, b.RobotRight));
                w.Write(b.PlayerTime); w.Write(b.RobotTime);
                w.Write(b.Hp); w.Write(b.RobotHp);
            });
        }

        static int GmComboDamage(int combo) { return combo >= 5 ? 20 : combo >= 3 ? 15 : 10; }

        /// <summary>
        /// Leaving the match room ends the battle. Win: the monster fell in the battle as the client played it;
        /// left before a side fell, the last exchange went the player's way, else more right answers than the robot. Score, gold, exp and honour follow GameController's popups (the client
        /// shows them but sends no delta).
        /// </summary>
        void GmOnOutNameBrand(GmSession s, GmAccount a)
        {
            var b = s.Battle;
            s.Battle = null;
            s.RoomMatch = 0;
            if (b != null && b.Steps > 0)
            {
                bool win;
                if (b.Won != null) win = b.Won.Value;
                else if (b.LastPlayerRight && !b.LastRobotRight) win = true;
                else if (!b.LastPlayerRight && b.LastRobotRight) win = false;
                else win = b.PlayerRight > b.RobotRight;
                int c = b.PlayerRight;
                int score = win ? 5 + c : 1 + c;
                var sc = GmScoreOf(b.MatchId, a.Id, true);
                sc.Count += score; sc.WeekCount += score;
                if (win) { sc.Success++; sc.WeekSuccess++; }
                GmGuild g;
                if (b.Guild && GmGuilds.TryGetValue(a.GuildId, out g))
                {
                    Dictionary<int, int> gs;
                    if (!GmGuildScores.TryGetValue(b.MatchId, out gs)) GmGuildScores[b.MatchId] = gs = new Dictionary<int, int>();
                    gs[g.Id] = (gs.ContainsKey(g.Id) ? gs[g.Id] : 0) + score;
                    g.Contribution[a.Id] = (g.Contribution.ContainsKey(a.Id) ? g.Contribution[a.Id] : 0) + score;
                    g.Exp += score;
                }
                a.Attrs[10] += win ? 200 + c * 50 : 50 + c * 50;
                a.Attrs[3] += win ? 5 + c : 1 + c;
                a.Attrs[8] += win ? 9 : 3;
                GmSendAttrs(s, a);
            }
            GmSuccess(s, P_OUT_NAMEBRAND, 1);
        }

        // ---- mail and vigor ----

        void GmSendRecords(GmSession s, GmAccount a)
        {
            GmSend(s, P_RET_RECORD, w => { w.Write(a.GivenTo.Count); foreach (int t in a.GivenTo) w.Write(t); });
        }

        /// <summary>Claiming a vigor gift: +1 vigor, or ERROR 42 once the day's claims are used up (the mail stays).</summary>
        void GmOnDelMail(GmSession s, GmAccount a, int mailId)
        {
            var mail = a.Mails.FirstOrDefault(m => m.Id == mailId);
            if (mail == null) return;
            if (mail.Type == GmMailGiveVigor)
            {
                if (a.VigorClaims >= GameManagerMaxVigorClaimsPerDay) { GmError(s, P_DEL_MAIL, 42); return; }
                a.VigorClaims++;
                a.Attrs[7]++;
                a.Mails.Remove(mail);
                GmSendAttrs(s, a);
                GmSend(s, P_S2C_GET_RECORD_COUNT, w => w.Write(a.VigorClaims));
                return;
            }
            a.Mails.Remove(mail);
        }

        void GmOnGiveVigor(GmSession s, GmAccount a, int targetId)
        {
            var t = GmById(targetId);
            if (t == null || t == a || a.GuildId == 0 || t.GuildId != a.GuildId) { GmError(s, P_GIVE_VIGOR, 18); return; }
            if (a.GivenTo.Contains(targetId)) { GmError(s, P_GIVE_VIGOR, 41); return; }
            if (a.GivenTo.Count >= GameManagerMaxVigorGiftsPerDay) { GmError(s, P_GIVE_VIGOR, 40); return; }
            a.GivenTo.Add(targetId);
            // MailManager reads the giver's name from the text after its first character, up to a comma.
            var mail = new GmMail { Id = gmNextMail++, Type = GmMailGiveVigor, Time = (ulong)GmNow(), Text = "@" + a.Nickname + "," + a.Id };
            t.Mails.Add(mail);
            if (t.Mails.Count > 20) t.Mails.RemoveAt(0);       // Def.MAIL_MAX_COUNT
            var ts = GmOnline(t.Id);
            if (ts != null) GmSend(ts, P_ADD_MAIL, w => GmMailBody(w, mail));
            GmSendRecords(s, a);
        }

        void GmOnAskVigor(GmSession s, GmAccount a, int targetId)
        {
            var t = GmById(targetId);
            if (t == null || a.GuildId == 0 || t.GuildId != a.GuildId) { GmError(s, P_ASK_VIGOR, 30); return; }
            if (a.AskedTo.Contains(targetId)) { GmError(s, P_ASK_VIGOR, 29); return; }
            a.AskedTo.Add(targetId);
            var ts = GmOnline(t.Id);
            if (ts != null) GmSend(ts, P_HAVE_NEWS, w => w.Write(1));
        }

        // ---- match rewards ----

        void GmOnActivityDraw(GmSession s, GmAccount a, int matchId, int rank)
        {
            if (a.Drawn.Contains(matchId)) { GmError(s, P_ACTIVITY_DRAW, 23); return; }
            a.Drawn.Add(matchId);
            GmSend(s, P_S2C_ACTIVITY_DRAW, w => { w.Write(matchId); w.Write(rank); });
        }

        /// <summary>type 1: guilds by their score in the match; type 2: the asker's guild members by theirs.</summary>
        void GmOnGuildBossRank(GmSession s, GmAccount a, int matchId, int type)
        {
            var rows = new List<Action<BinaryWriter, int>>();
            if (type == 1)
            {
                Dictionary<int, int> gs;
                if (GmGuildScores.TryGetValue(matchId, out gs))
                    foreach (var kv in gs.Where(x => GmGuilds.ContainsKey(x.Key)).OrderByDescending(x => x.Value).ThenBy(x => x.Key))
                    {
                        var g = GmGuilds[kv.Key];
                        string icon = GmServerConfig()["guildheadurl"].GetValue<string>() + "/" + g.Head + ".png";
                        rows.Add((w, rank) => GmRankEntry(w, g.Id, rank, kv.Value, g.Name, icon));
                    }
            }
            else if (type == 2)
            {
                GmGuild g;
                if (GmGuilds.TryGetValue(a.GuildId, out g))
                    foreach (var m in g.Powers.Keys.Select(id => GmById(id)).Where(m => m != null)
                        .Select(m => new { m, sc = GmScoreOf(matchId, m.Id, false) })
                        .OrderByDescending(x => x.sc != null ? x.sc.Count : 0).ThenBy(x => x.m.Id))
                    {
                        rows.Add((w, rank) => GmRankEntry(w, m.m.Id, rank, m.sc != null ? m.sc.Count : 0, m.m.Nickname, m.m.Head));
                    }
            }
            GmSend(s, P_S2C_GUILD_BOSS_RANK, w =>
            {
                w.Write(matchId); w.Write(type); w.Write(rows.Count);
                for (int i = 0; i < rows.Count; i++) rows[i](w, i + 1);
            });
        }

        static void GmRankEntry(BinaryWriter w, int id, int rank, long score, string name, string head)
        {
            w.Write(id); w.Write(rank);
            w.Write((byte)'0');                    // agency: one UTF-8 char
            w.Write(score);
            GmStr(w, name); GmStr(w, head);
        }

        // ---- guilds ----

        GmGuild GmGuildOf(GmAccount a)
        {
            GmGuild g;
            return GmGuilds.TryGetValue(a.GuildId, out g) ? g : null;
        }

        void GmOnCreateGuild(GmSession s, GmAccount a, string name, int head, int pos)
        {
            name = name.Trim();
            if (a.GuildId != 0) { GmError(s, P_CREATE_GUILD, 10); return; }
            if (name == "") { GmError(s, P_CREATE_GUILD, 28); return; }
            if (GmGuilds.Values.Any(x => x.Name == name)) { GmError(s, P_CREATE_GUILD, 11); return; }
            var g = new GmGuild { Id = gmNextGuild++, Name = name, Head = head, Pos = pos, Creator = a.Id };
            g.Powers[a.Id] = 254;
            g.Joined[a.Id] = GmNow();
            GmGuilds[g.Id] = g;
            a.GuildId = g.Id;
            GmSend(s, P_S2C_CREATE_GUILD, w => { w.Write((byte)1); w.Write(g.Id); });
            GmSuccess(s, P_CREATE_GUILD, 5);     // the client takes the creation's diamonds on SUCCESS code 5
            GmSendAttrs(s, a);
        }

        void GmOnEnterGuild(GmSession s, GmAccount a, int guildId)
        {
            GmGuild g;
            if (a.GuildId != 0) { GmError(s, P_ENTER_GUILD, 14); return; }
            if (!GmGuilds.TryGetValue(guildId, out g)) { GmError(s, P_ENTER_GUILD, 15); return; }
            if (g.Powers.Count >= g.MaxMembers) { GmError(s, P_ENTER_GUILD, 16); return; }
            g.Powers[a.Id] = 1;
            g.Joined[a.Id] = GmNow();
            a.GuildId = g.Id;
            GmSend(s, P_S2C_ENTER_GUILD, w => { w.Write((byte)1); w.Write(g.Id); });
            GmSendAttrs(s, a);
        }

        /// <summary>LEAVE_GUILD from the leader (254) dismisses the guild; anyone else leaves it.</summary>
        void GmOnLeaveGuild(GmSession s, GmAccount a)
        {
            var g = GmGuildOf(a);
            if (g == null) { GmError(s, P_LEAVE_GUILD, 17); return; }
            if (g.Powers[a.Id] == 254)
            {
                GmGuilds.Remove(g.Id);
                foreach (var gs in GmGuildScores.Values) gs.Remove(g.Id);
                foreach (int id in g.Powers.Keys)
                {
                    var m = GmById(id);
                    if (m == null) continue;
                    m.GuildId = 0;
                    var ms = GmOnline(id);
                    if (ms == null) continue;
                    GmSend(ms, P_GUILD_DISMISS, w => w.Write((byte)1));
                    GmSendAttrs(ms, m);
                }
                return;
            }
            g.Powers.Remove(a.Id);
            g.Contribution.Remove(a.Id);
            g.Joined.Remove(a.Id);
            a.GuildId = 0;
            GmSend(s, P_S2C_LEAVE_GUILD, w => w.Write((byte)1));
            GmSendAttrs(s, a);
        }

        /// <summary>GUILD_INFO, then the whole member list in one MEMBER_LIST (the client rebuilds per packet), then MEMBER_LIST_END.</summary>
        void GmOnGuildInfo(GmSession s, int guildId)
        {
            GmGuild g;
            if (!GmGuilds.TryGetValue(guildId, out g)) { GmError(s, P_GUILD_INFO, 15); return; }
            GmSend(s, P_S2C_GUILD_INFO, w =>
            {
                w.Write(g.Id); GmStr(w, g.Name); w.Write(g.Head); w.Write(g.Exp);
                w.Write((short)g.Powers.Count); w.Write((short)g.MaxMembers);
                w.Write(g.Gold); w.Write(g.Diamond); w.Write(g.Creator); w.Write(g.Pos);
                GmStr(w, g.Desc);
            });
            var members = g.Powers.OrderByDescending(kv => kv.Value).ThenBy(kv => kv.Key).ToList();
            GmSend(s, P_MEMBER_LIST, w =>
            {
                w.Write(members.Count);
                foreach (var kv in members)
                {
                    var m = GmById(kv.Key);
                    w.Write(kv.Key); GmStr(w, m.Nickname); GmStr(w, m.Head);
                    // Packet.S2CGuildMembers: power, exp (what the member gave the guild), level, join time.
                    w.Write(kv.Value);
                    w.Write(g.Contribution.ContainsKey(kv.Key) ? g.Contribution[kv.Key] : 0);
                    w.Write(m.Attrs[0]);
                    w.Write((int)(g.Joined.ContainsKey(kv.Key) ? g.Joined[kv.Key] : 0));
                }
            });
            GmSend(s, P_MEMBER_LIST_END);
        }

        void GmOnGuildChangeInfo(GmSession s, GmAccount a, string name, int head, int pos)
        {
            var g = GmGuildOf(a);
            name = name.Trim();
            if (g == null) { GmError(s, P_GUILD_CHANGE_INFO, 17); return; }
            if (g.Powers[a.Id] != 254) { GmError(s, P_GUILD_CHANGE_INFO, 19); return; }
            if (name == "") { GmError(s, P_GUILD_CHANGE_INFO, 28); return; }
            if (GmGuilds.Values.Any(x => x != g && x.Name == name)) { GmError(s, P_GUILD_CHANGE_INFO, 11); return; }
            g.Name = name; g.Head = head; g.Pos = pos;
            // Only to the asker: the client charges 20 diamonds itself when the name it holds differs.
            GmSend(s, P_GUILD_NAME_HEAD_POS, w => { GmStr(w, g.Name); w.Write(g.Head); w.Write(g.Pos); });
            GmSuccess(s, P_GUILD_CHANGE_INFO, 7);
        }

        void GmOnGuildDesc(GmSession s, GmAccount a, string desc)
        {
            var g = GmGuildOf(a);
            if (g == null) { GmError(s, P_CHANGE_GUILD_DESC, 17); return; }
            if (g.Powers[a.Id] == 1) { GmError(s, P_CHANGE_GUILD_DESC, 19); return; }
            g.Desc = desc;
            GmSend(s, P_GUILD_DESC, w => GmStr(w, g.Desc));
        }

        /// <summary>Only the leader changes powers: 190 deputy, 1 member, 254 hands over leadership (the leader becomes deputy).</summary>
        void GmOnMemberPower(GmSession s, GmAccount a, int memberId, int power)
        {
            var g = GmGuildOf(a);
            if (g == null) { GmError(s, P_MEMBER_POWER, 17); return; }
            if (g.Powers[a.Id] != 254) { GmError(s, P_MEMBER_POWER, 19); return; }
            if (memberId == a.Id || !g.Powers.ContainsKey(memberId)) { GmError(s, P_MEMBER_POWER, 18); return; }
            if (power != 1 && power != 190 && power != 254) { GmError(s, P_MEMBER_POWER, 20); return; }
            g.Powers[memberId] = power;
            if (power == 254) { g.Powers[a.Id] = 190; g.Creator = memberId; }
            GmSuccess(s, P_MEMBER_POWER, 8);
        }

        /// <summary>The leader kicks anyone, a deputy only plain members.</summary>
        void GmOnKick(GmSession s, GmAccount a, int targetId)
        {
            var g = GmGuildOf(a);
            if (g == null) { GmError(s, P_GUILD_KICK, 17); return; }
            if (targetId == a.Id || !g.Powers.ContainsKey(targetId)) { GmError(s, P_GUILD_KICK, 18); return; }
            int mine = g.Powers[a.Id], theirs = g.Powers[targetId];
            if (!(mine == 254 || (mine == 190 && theirs == 1))) { GmError(s, P_GUILD_KICK, 19); return; }
            g.Powers.Remove(targetId);
            g.Contribution.Remove(targetId);
            g.Joined.Remove(targetId);
            var t = GmById(targetId);
            if (t != null) { t.GuildId = 0; GmSyncIfOnline(t); }
            GmSend(s, P_DEL_MEMBER, w => w.Write(targetId));
        }
    }
}
