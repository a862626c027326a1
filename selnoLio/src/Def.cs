/*
 * Holds the program's shared definitions: numeric limits, error and success codes, enums for
 * battles, ranks, mail, items and guild rights, and small records exchanged as bytes. AnswerInfo,
 * TmpData and BattleTypeInfo each pair a Serialize method with a Deserialize method. Serialize
 * writes the fields in order through a BinaryWriter, and Deserialize reads the same order back
 * from an offset into a byte buffer, so each pair must change together. SGuildInfo and
 * GuildRankInfo only decode; they read numbers and then '\0'-terminated strings char by char.
 * Several decoders log each value they read through Unity's Debug.Log.
 */
using UnityEngine;
using System.Runtime.InteropServices;
using System.IO;

public class Def
{
    public Def()
    {
    }

    /// <summary>
    /// Used as the multiplier for Subject in TmpData.toKey, so changing it changes every key built
    /// from a TmpData.
    /// </summary>
    public const int SQL_MAX_UPDATE_VERSION = 1000000;
    /// <summary>
    /// Declared long although its value also fits an int, so arithmetic that uses it is done in 64
    /// bits.
    /// </summary>
    public const long MONEY_LIMIT = 1000000000;
    public const int REPORT_TIME_DELAY = 100000;
    public const int kPlayerSize = 10000;
    public const int kCacheSize = 20000;
    public const int MAX_FRIEND_COUNT = 20;
    public const int OPEN_ID_LEN = 32;
    public const int OPEN_KEY_LEN = 32;
    public const int NICK_NAME_LEN = 32;
    public const int QQ_LEN = 32;
    public const int HEAD_URL_LEN = 128;
    public const int STRING_1K_LEN = 1024;
    /// <summary>
    /// Values are implicit: INVALID is -1, ERROR_CODE_VERSION_ERROR is 0 and each later member is
    /// one higher. Inserting or reordering a member therefore renumbers every later code.
    /// ERROR_CODE_COUNT ends up equal to the number of codes from VERSION_ERROR onward.
    /// </summary>
    public enum ERROE_CODE
    {
        ERROR_CODE_INVALID = -1,
        ERROR_CODE_VERSION_ERROR,
        ERROR_LOGIN_OPENID_INVALID,
        ERROR_LOGIN_NICKNAME_URL_NULL,
        ERROR_CODE_ALREADY_BATTLE, //已经在对战中
        ERROR_CODE_BATTLE_MYSELF,  //自己不能对战自己
        ERROR_CODE_ORG_NO_THIS_QQ, //在腾讯的好友列表中没有找到该qq
        ERROR_CODE_ORG_ALREAY_HAS,       //名头已经拥有这个腾讯好友了。
        ERROR_CODE_ORG_QQ_EMPTY,         //  向服务器发送的qq是空。
        ERROR_CODE_NB_SELECT_COUNT_ERROR, //修改名头最多输入20个QQ 
        ERROR_CODE_NB_ALREADY_IN, //正在对战中，不能解锁名头
		ERROR_CODE_HAS_GUILD_CREATE,//已经建立战队
		ERROR_CODE_HAS_GUILD_NAME,//有这个名字战队
		ERROR_CODE_KEY_NOT_HAVE,//没有对战秘钥
		ERROR_CODE_KEY_NOT_USEFUL,//有秘钥，但是过期无效
		ERROR_CODE_HAS_GUILD_ENTER,//加入战队， hasCreat 不等于0
		ERROR_CODE_NOT_FIND_GUILD,// 没找到这个战队
		ERROR_CODE_MEMBER_COUNT_MAX,// 申请入会的超过99人
		ERROR_CODE_NOT_IN_GUILD,//不在战队中
		ERROR_CODE_NOT_FIND_IN_GUILD,//在战队没找到这个人
		ERROR_CODE_GUILD_POWER_LIMIT,// 战队权限限制
		ERROR_CODE_GUILD_POWER_ERROR,// 功能不开通
		ERROR_CODE_IN_NAMEBRAND_GUILDPK,// 在名头和战队中
		ERROR_CODE_NOT_IN_GUILDPK,// 不在战队争霸中
		ERROR_CODE_ACTIVITY_DRAWED,// 活动已经领取
		ERROR_CODE_ENTER_GONGFANG_ERROR,//请求加入工坊的时候，checkResult
        ERROR_CODE_BEGIN_GONGFANG_NO_PLAYER, //筑工坊，手中没有player
        ERROR_CODE_IS_GONGFANG_ALREADY, //工坊已经建成
        ERROR_CODE_CHAT_MSG_NULL,   //聊天信息为空
        ERROR_CODE_GUILD_NAME_IS_NULL,//战队名字不能为空
        ERROR_CODE_ASK_VIGOR_ALREADY,//今日请求领取充能已经领取
        ERROR_CODE_ASK_VIGOR_GUILD_NOT_SAME,//工坊不一样，不能请求充能
        ERROR_CODE_UPGRADE_BEFORE_ING,//已经在升级
        ERROR_CODE_UPGRADE_TIME_LIMIT,//升级时间没到
        ERROR_CODE_UPGRADE_NOT_SAME_TYPE,//升级工坊类型不一样
        ERROR_CODE_UPDATE_VIGOR_TIME_LIMIT,//充能时间工坊没到
        ERROR_LOGIN_NICKNAME_INVALID,//输入的昵称含有特殊字符
        ERROR_GUILDWAR_HAS_IN_WAR,//玩家已经在战队战争期间，还是创建了工坊
        ERROR_GUILDWAR_NOT_HAS_IN_WAR,//不在战队战中
        ERROR_GUILD_REVENGE_NO_TARGET,//没有复仇目标了
        ERROR_GUILDWAR_CREATE_BATTLE_ERROR, //战队战中创建战斗次数限制
        ERROR_SEND_VIGOR_MAX_PLAYERS,
        ERROR_SEND_VIGOR_TARGET_SENDED,//已经赠送了，请选择其他好友喔
        ERROR_GET_VIGOR_MAX_COUNT,//今天已经获得赠送次数，无法领取。
        ERROR_CODE_COUNT,
    }//end ERROR_CODE

    /// <summary>
    /// Unlike the const limits around them, these two are mutable statics, so any code can change
    /// them at run time and all readers see the new value.
    /// </summary>
    public static int  MAX_SEND_VIGOR_COUNT = 5;
    public static int  MAX_GET_VIGOR_COUNT = 10;

    /// <summary>
    /// Implicit numbering from -1 makes LIST 0 through GUILD_WAR 6, so BATTLE_TYPE_COUNT is 7 and
    /// can size an array indexed by battle type.
    /// </summary>
    public enum BATTLE_TYPE
    {
        BATTLE_TYPE_INVALID = -1,
        BATTLE_TYPE_LIST,       //死磕
        BATTLE_TYPE_QUERY,      //按QQ查询
        BATTLE_TYPE_ROOM,
        BATTLE_TYPE_NAMEBRAND,  //名头争霸
        BATTLE_TYPE_GUILD,      //战队争霸
        BATTLE_TYPE_CHESS,      //主战场
        BATTLE_TYPE_GUILD_WAR, //战队战
        BATTLE_TYPE_COUNT,
    }

    /// <summary>
    /// Values are set explicitly, so reordering these members keeps their numbers.
    /// </summary>
    public enum BATTLE_RESULT
    {
        BATTLE_RESULT_FAILED = 0,   //失败
        BATTLE_RESULT_SUCCESS = 1,   //成功
        BATTLE_RESULT_DRAWN = 2,   //战平
    }

    /// <summary>
    /// Pack and Sequential layout matter only for interop marshaling; Serialize and Deserialize
    /// below move the fields one at a time and do not depend on them.
    /// </summary>
    [System.Serializable, StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct AnswerInfo
    {
        public int Param1;
        public int Param2;
        public int Param3;
        public AnswerInfo(int p1, int p2, int p3)
        {
            Param1 = p1;
            Param2 = p2;
            Param3 = p3;
        }

        /// <summary>
        /// Writes each int as 4 little-endian bytes, giving a 12-byte array in the order Param1,
        /// Param2, Param3.
        /// </summary>
        public byte[] Serialize()
        {
            using (MemoryStream m = new MemoryStream())
            {
                using (BinaryWriter writer = new BinaryWriter(m))
                {
                    writer.Write(Param1);
                    writer.Write(Param2);
                    writer.Write(Param3);
                }
                // ToArray runs after the writer's using block, so everything written has been
                // flushed; a MemoryStream still returns its contents after it is closed.
                return m.ToArray();
            }
        }
        /// <summary>
        /// Resets all three params to 0, the same state as default(AnswerInfo).
        /// </summary>
        public void clear() { Param1 = Param2 = Param3 = 0; }
        /// <summary>
        /// Reads three ints starting at position, the reverse of Serialize. position must lie
        /// within data, and fewer than 12 bytes after it throw EndOfStreamException.
        /// </summary>
        public void Deserialize(ref byte[] data, int position)
        {
            // Wraps the bytes from position to the end of data without copying them.
            using (MemoryStream m = new MemoryStream(data, position, (data.Length - position)))
            {
                using (BinaryReader reader = new BinaryReader(m))
                {

                    Param1 = reader.ReadInt32();
                    // Each decoded value is logged as soon as it is read, so the log shows how far
                    // a failing read got.
                    Debug.Log("Param1 = " + Param1);

                    Param2 = reader.ReadInt32();
                    Debug.Log("Param2 = " + Param2);

                    Param3 = reader.ReadInt32();
                    Debug.Log("Param3 = " + Param3);
                }
            }
        }
    };

    /// <summary>
    /// CHEMISTRY is 0 and SUBJECT_COUNT is 1.
    /// </summary>
    public enum SUBJECT
    {
        SUBJECT_INVALID = -1,
        SUBJECT_CHEMISTRY,
        SUBJECT_COUNT,
    }

    [System.Serializable, StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct TmpData
    {
        public byte Subject;
        public byte Version;
        public byte Grade;
        public byte Chapter;
        public byte ClassIdx;

        /// <summary>
        /// After clearing, toKey returns 0.
        /// </summary>
        public void clear()
        {
            Subject = 0;
            Version = 0;
            Grade = 0;
            Chapter = 0;
            ClassIdx = 0;
        }

        /// <summary>
        /// Copies every field from dt, so this record matches it field by field, ClassIdx included.
        /// </summary>
        public void set(ref TmpData dt)
        {
            Subject = dt.Subject;
            Version = dt.Version;
            Grade = dt.Grade;
            Chapter = dt.Chapter;
            ClassIdx = dt.ClassIdx;
        }

        /// <summary>
        /// Packs the record into one int in decimal slots: Subject times SQL_MAX_UPDATE_VERSION,
        /// Version times 10000, Grade times 100, plus Chapter. Example: Subject 1, Version 2, Grade
        /// 3, Chapter 4 give 1,000,000 + 20,000 + 300 + 4 = 1,020,304. ClassIdx is left out, so
        /// records that differ only in it share a key. The slots stay apart only while Version,
        /// Grade and Chapter are below 100. Even all-255 bytes give 257,575,755, which fits an int.
        /// </summary>
        public int toKey()
        {
            return Subject * SQL_MAX_UPDATE_VERSION + Version * 10000 + Grade * 100 + Chapter;
        }

        /// <summary>
        /// Writes the five bytes in declaration order, 5 bytes in all, the layout Deserialize
        /// expects.
        /// </summary>
        public byte[] Serialize()
        {
            using (MemoryStream m = new MemoryStream())
            {
                using (BinaryWriter writer = new BinaryWriter(m))
                {
                    writer.Write(Subject);
                    writer.Write(Version);
                    writer.Write(Grade);
                    writer.Write(Chapter);
                    writer.Write(ClassIdx);
                }
                return m.ToArray();
            }
        }

        /// <summary>
        /// Reads five bytes from position in the order Serialize wrote them; fewer than five
        /// remaining bytes throw EndOfStreamException.
        /// </summary>
        public void Deserialize(ref byte[] data, int position)
        {
            using (MemoryStream m = new MemoryStream(data, position, (data.Length - position)))
            {
                using (BinaryReader reader = new BinaryReader(m))
                {
                    Subject = reader.ReadByte();
                    Version = reader.ReadByte();
                    Grade = reader.ReadByte();
                    Chapter = reader.ReadByte();
                    ClassIdx = reader.ReadByte();
                }
            }
        }
    };

    /// <summary>
    /// A class rather than a struct, so assigning it shares one instance instead of copying the
    /// fields.
    /// </summary>
    [System.Serializable, StructLayout(LayoutKind.Sequential, Pack = 1)]
    public class BattleTypeInfo
    {
        public byte Type;
        public int Min;
        public int Max;

        /// <summary>
        /// Produces 9 bytes: one for Type, then Min and Max as 4-byte little-endian ints.
        /// </summary>
        public byte[] Serialize()
        {
            using (MemoryStream m = new MemoryStream())
            {
                using (BinaryWriter writer = new BinaryWriter(m))
                {
                    writer.Write(Type);
                    writer.Write(Min);
                    writer.Write(Max);
                }
                return m.ToArray();
            }
        }

        /// <summary>
        /// Reads Type, Min and Max back in that order and needs 9 bytes after position.
        /// </summary>
        public void Deserialize(ref byte[] data, int position)
        {
            using (MemoryStream m = new MemoryStream(data, position, (data.Length - position)))
            {
                using (BinaryReader reader = new BinaryReader(m))
                {
                    Type = reader.ReadByte();
                    Min = reader.ReadInt32();
                    Max = reader.ReadInt32();
                }
            }
        }
    };

    [System.Serializable, StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct Record
    {
        public int TargetID;
        /// <summary>
        /// Produces the 4-byte little-endian form of TargetID.
        /// </summary>
        public byte[] Serialize()
        {
            using (MemoryStream m = new MemoryStream())
            {
                using (BinaryWriter writer = new BinaryWriter(m))
                {
                    writer.Write(TargetID);
                }
                return m.ToArray();
            }
        }
        /// <summary>
        /// Takes an already decoded id rather than bytes, stores it in TargetID and logs it.
        /// </summary>
        public void Deserialize(int id)
        {
            TargetID = id;
            Debug.Log("TargetID = " + TargetID);
        }
    };
    /// <summary>
    /// SUCCESS_CODE_IN_NAMEBRAND is 0 and each later member is one higher, so SUCCESS_CODE_COUNT
    /// equals the number of codes.
    /// </summary>
    public enum SUCCESS_CODE
    {
        SUCCESS_CODE_INVALID = -1,
        SUCCESS_CODE_IN_NAMEBRAND,    //成功参加了名头争霸赛
        SUCCESS_CODE_OUT_NAMEBRAND,   //成功从名头争霸赛中退出
        SUCCESS_CODE_COUNT_NOT_USE,   //名头改变次数不足
        SUCCESS_CODE_ENTER_GONGFANG,  //成功加入工坊
        SUCCESS_CODE_LEAVE_GONGFANG,  //成功离开工坊
        SUCCESS_CODE_CREATE_GUILD,    //成功创建战队
        SUCCESS_CODE_ENTER_GUILD,     //成功加入战队
        SUCCESS_CODE_GUILD_CHANGE_INFO,   //成功建成战队 
        SUCCESS_CODE_GUILD_CHANGE_POWER, //成功改变战队角色权限
        SUCCESS_CODE_GUILD_KICK, //成功踢出战队
        SUCCESS_CODE_ADD_GONGFANG, //成功筑造工坊
        SUCCESS_CODE_SINGLE_DATA, //清除单词缓存
        SUCCESS_CODE_RECEIVE_GONGFANG, //领取工坊奖励
        SUCCESS_CODE_SYNC_DATA,		// 同步数据到Sql
        SUCCESS_CODE_SYNC_MONEY_DATA,//同步money数据到sql
        SUCCESS_CODE_SYNC_GUILD_DATA,//同步工坊数据到sql
        SUCCESS_CODE_SYNC_GUILD_MEMBER_DATA,//同步工坊成员数据到sql
		SUCCESS_CODE_GUILD_UPGRADE,//升级工坊建筑
		SUCCESS_CODE_GONGFANG_BEGIN_UPGRADE,//工坊升级开始
		SUCCESS_CODE_GONGFANG_UPGRADE,//工坊升级成功
		SUCCESS_CODE_UPDATE_VIGOR,//领取工坊充能
		SUCCESS_CODE_ASK_GUILD_WAR,//工坊战成功
        SUCCESS_REPORT_GUILD_TARGET_RESULT,//工坊战斗中，上报
        SUCCESS_GUILD_TARGET_REVENGE,//复仇成功
        SUCCESS_JINKUANG_OK, //金矿采集成功
        SUCCESS_CODE_COUNT
    }
    /// <summary>
    /// Has no byte conversion; its fields are set through the constructor or directly.
    /// </summary>
    [System.Serializable, StructLayout(LayoutKind.Sequential, Pack = 1)]
	public struct SGuildMemberInfo
	{
		public int  Id;               		//id
		public string Name;					//名字
		public string Head;					//头像	
		public int Contribution;
        public int Level;
        public int Power;
        public int Honor;

        public SGuildMemberInfo(int id, string name, string head, int contribution, int level,int power, int honor)
		{
			Id = id;
			Name = name;
			Head = head;
			Contribution = contribution;
			Level = level;
			Power = power;
			Honor = honor;

		}
	};
    [System.Serializable, StructLayout(LayoutKind.Sequential, Pack = 1)]
	public struct SGuildInfo
	{
		public int id;				//id
		public int creator;      //创始人
		public string name;      //名字
		public int head;       //头像编号
		public int exp; 			//经验值
        public short members;       //成员总人数
        public short maxMembers;      //人数上限
		public int gold;          //黄金
        public int diamond;        //钻石
        public int pos;
		
        public string desc;        //公会描述
        /// <summary>
        /// The wire order differs from the declaration order: id, name, head, exp, members,
        /// maxMembers, gold, diamond, creator, pos, desc. members and maxMembers take 2 bytes each
        /// and the other numbers 4, all little-endian.
        /// </summary>
        public void Deserialize(ref byte[] data, int position)
        {
            using (MemoryStream m = new MemoryStream(data, position, (data.Length - position)))
            {
                using (BinaryReader reader = new BinaryReader(m))
                {
                    this.id = reader.ReadInt32();

                    // The chars are collected in a list because the name's length is known only
                    // when its terminator is reached.
                    System.Collections.Generic.List<char> chars = new System.Collections.Generic.List<char>();
                    char ch;

                    // Reads chars up to a '\0', which ends the name and is not kept. A buffer with
                    // no terminator throws EndOfStreamException. BinaryReader decodes chars as
                    // UTF-8 by default, so one char can take more than one byte.
                    do
                    {
                        ch = reader.ReadChar();
                        if (ch != '\0') chars.Add(ch);
                    }
                    while (ch != '\0');
                    this.name = new string(chars.ToArray());

                    this.head = reader.ReadInt32();
                    this.exp = reader.ReadInt32();
                    this.members = reader.ReadInt16();
                    this.maxMembers = reader.ReadInt16();
                    this.gold = reader.ReadInt32();
                    this.diamond = reader.ReadInt32();
                    // creator comes after diamond on the wire although it is declared second, so
                    // this read order, not the field order, decides what the bytes mean.
                    this.creator = reader.ReadInt32();//创建者
                    this.pos = reader.ReadInt32();
					
					// desc is read like name, up to a '\0' that is dropped. It is the last item
					// read, so any bytes after its terminator are ignored.
					System.Collections.Generic.List<char> chars2 = new System.Collections.Generic.List<char>();
                    char ch2;
                    do
                    {
						ch2 = reader.ReadChar();
						if (ch2 != '\0') chars2.Add(ch2);
                    }
                    while (ch2 != '\0');
					this.desc = new string(chars2.ToArray());
                }
            }
        }
	};
	[System.Serializable, StructLayout(LayoutKind.Sequential, Pack = 1)]
	public struct GuildRankInfo
	{
		public int useID;      //编号
		public int rankID;     //排名
		public short agency;   //身份
		public long score;	   //积分
		public string nickname;//昵称
        public string headurl;

        /// <summary>
        /// The char is stored as its UTF-16 code value in a short, and the header URL is logged on
        /// every construction.
        /// </summary>
        public GuildRankInfo(int useId, int rankId, char agencyChar, long scoreLong, string nicknameStr, string headurlStr)
        {
            Debug.Log("headUrlStr is " + headurlStr);
            useID = useId;
            rankID = rankId;
            agency = (short)agencyChar;
            score = scoreLong;
            nickname = nicknameStr;
            headurl = headurlStr;
        }

        /// <summary>
        /// Reads useID and rankID as 4-byte ints, one char for agency, an 8-byte score and then two
        /// '\0'-terminated strings.
        /// </summary>
        public void Deserialize(ref byte[] data, int position)
        {
            using (MemoryStream m = new MemoryStream(data, position, (data.Length - position)))
            {
                using (BinaryReader reader = new BinaryReader(m))
                {

                    this.useID = reader.ReadInt32();
					this.rankID = reader.ReadInt32();
					// ReadChar decodes one character, UTF-8 by default, so agency takes one byte
					// only when its value is below 128. Its code value is kept as a short.
					this.agency = (short)reader.ReadChar();
					this.score = reader.ReadInt64();
					
					// Unlike SGuildInfo.Deserialize, the terminating '\0' is added before the loop
					// test. nickname and headurl therefore each end with a '\0' char, and
					// comparisons against plain strings must allow for it.
					System.Collections.Generic.List<char> chars = new System.Collections.Generic.List<char>();
                    char ch;
                    do
                    {
						ch = reader.ReadChar();
						chars.Add(ch);
                    }
                    while (ch != '\0');
                    this.nickname = new string(chars.ToArray());
				
					System.Collections.Generic.List<char> chars2 = new System.Collections.Generic.List<char>();
					char ch2;
                    do
                    {
						ch2 = reader.ReadChar();
						chars2.Add(ch2);
                    }
                    while (ch2 != '\0');
                    this.headurl = new string(chars2.ToArray());                    
                }
            }
        }

	};
    /// <summary>
    /// C# char fields here hold 2-byte UTF-16 values, and nothing in this class converts them to or
    /// from bytes.
    /// </summary>
    [System.Serializable, StructLayout(LayoutKind.Sequential, Pack = 4)]
    public class NetNameBrandInfo
    {
		public int id;	    //编号
		public int count;	//数量
		public char org;    //身份
		public string nickName;//昵称
		public string headUrl;	//头像
		public char isBattle;
    };

    [System.Serializable, StructLayout(LayoutKind.Sequential, Pack = 4)]
    public class NameBrandRankInfo
    {
        public int userID;      //编号
        public char agency;     //身份
        public int namebrands;     //名头数量
        public string nickName;//昵称
        public string headUrl;  //url
    }

    public enum AGENCY_TYPE
    {
        AGENCY_TYPE_INVALID = -1,
        AGENCY_TYPE_NORMAL,
        AGENCY_TYPE_NUM1,

        AGENCY_TYPE_COUNT,
    }

    /// <summary>
    /// These are bit flags, one bit per right, so a member's power can combine them with bitwise
    /// OR. For example, KICK | NOTICE = 8 | 32 = 40.
    /// </summary>
    /// <summary>The power value the socket sends for each guild role.</summary>
    public enum GuildPower
    {
        /// <summary>
        /// Read as GUILD_POWER bits: Member 1 is NORMAL alone, and CEO 254 is 2+4+8+16+32+64+128,
        /// every flag but NORMAL. DeputyCEO 190 is 254 minus BUY_BAG (64). A right is present when
        /// power &amp; (int)GUILD_POWER.X is nonzero.
        /// </summary>
        Member = 1,
        DeputyCEO = 190,
        CEO = 254,
    }

    /// <summary>
    /// The eight bits span 1 to 128 and OR together to at most 255, so any combined power fits in
    /// one byte.
    /// </summary>
    public enum GUILD_POWER
    {
        GUILD_POWER_NORMAL = 1 << 0, // 普通成员
        GUILD_POWER_CHANGNAME = 1 << 1,//修改名称
        GUILD_POWER_APPLY = 1 << 2,//批准申请
        GUILD_POWER_KICK =1 << 3,//开除
        GUILD_POWER_CHANGEPOWER =1 << 4,//改变权限
        GUILD_POWER_NOTICE =1 << 5,//会议公告
        GUILD_POWER_BUY_BAG =1 << 6,//购买工坊
        GUILD_POWER_GRANT = 1 << 7,//授权
    }

    public enum SINGLE_TYPE//单词接口类型
    {
        SINGLE_TYPE_INVALID = -1,
        SINGLE_TYPE_A,//第一个接口
        SINGLE_TYPE_B,//第二个接口
        SINGLE_TYPE_COUNT,
    }

    /// <summary>
    /// ACHIEVEMENT through FAILURE are 0 to 4, so ATTR_COUNT is 5 and can size an array of
    /// attributes.
    /// </summary>
    public enum ATTR
    {
        ATTR_INVALID = -1,
        ATTR_ACHIEVEMENT,//主战场成就值
        ATTR_CONTRIBUTION,
        ATTR_ALLSCORE,//战队争霸荣誉值
        ATTR_SUCCESS, //胜利
        ATTR_FAILURE,//失败

        ATTR_COUNT
    }

    /// <summary>
    /// RANK_TYPE_0 through RANK_TYPE_4 are 0 to 4 and RANK_TYPE_COUNT is 5.
    /// </summary>
    public enum RANK_TYPE
    {
        RANK_TYPE_INVALID = -1,
        RANK_TYPE_0,//排名
        RANK_TYPE_1,//全部
        RANK_TYPE_2,//周
        RANK_TYPE_3,//名头
        RANK_TYPE_4,//公会

        RANK_TYPE_COUNT
    }

    [System.Serializable, StructLayout(LayoutKind.Sequential, Pack = 4)]
    public struct AgencyReward//公布放位奖励数据
    {
        public char org;
        public int exp;
        public int money;
        public int item1;
        public int item2;
        public int item3;
    };

    public enum REWARD_MAIN
    {
        REWARD_MAIN_ITEM = 0,
        REWARD_MAIN_MONEY,
        REWARD_MAIN_ATTR
    }

    /// <summary>
    /// In a new or default RewardInfo, main is 0, which is REWARD_MAIN_ITEM.
    /// </summary>
    [System.Serializable, StructLayout(LayoutKind.Sequential, Pack = 4)]
    public struct RewardInfo
    {
        public REWARD_MAIN main;
        public int param1;
        public int param2;
        public int param3;
        public void map()
        {

        }
    };

    public enum PLAYER_EXTRA_ATTR
    {
        PLAYER_EXTRA_ATTR_INVALID = -1,

        PLAYER_EXTRA_ATTR_PLAYER_ID,

        PLAYER_EXTRA_ATTR_COUNT
    }

    // 发道具弹框
    public enum ITEM_TYPE // 道具类型
    {
        ITEM_TYPE_INVALID = -1,
        ITEM_TYPE_ZOOM, // 免穿衣
        ITEM_TYPE_DOOM,  // 免脱衣
        ITEM_TYPE_OVERTIME, // 延时体验
        ITEM_TYPE_INFO, // 情报

        ITEM_TYPE_COUNT
    }


    // 邮件类型
    public enum MAIL_TYPE
    {
        MAIL_TYPE_INVALID = -1,
        MAIL_TYPE_SYSTEM, // 系统通知
        MAIL_TYPE_PK, // pk邮件
        MAIL_TYPE_POWER, // 权限改变

        MAIL_TYPE_COUNT
    }

    [System.Serializable, StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct MailInfo
    {
        [MarshalAsAttribute(UnmanagedType.I4)]//4个字节
        public int ID;  // 邮件ID
        [MarshalAsAttribute(UnmanagedType.U1)]//1个字节
        public int ByType; // 邮件类型
        public ulong Time; // 时间
        public string Content; // 邮件内容
        /// <summary>
        /// Fills all four fields from values that are already decoded and logs them. byType widens
        /// from byte to int, so ByType stays within 0 to 255.
        /// </summary>
        public void Deserialize(int id, byte byType, ulong time, string content)
        {
            this.ID = id;
            this.ByType = byType;
            this.Time = time;
            this.Content = content;
            Debug.Log("id = " + this.ID + " ByType: " + this.ByType + "Time  " + this.Time + " content " + this.Content);
        }
    };
	
	//PK_TYPE:
    public enum PK_TYPE
    {
        PK_TYPE_INVALID = -1,
        PK_TYPE_CHEMISTRY, //化学类型

        PK_TYPE_COUNT
    }
	//PK_WEAPON
    public enum PK_ITEM
    {
        PK_ITEM_INVALID = -1,
        PK_ITEM_CHOICE, //请选择+1
        PK_ITEM_ZHAONIMEI, //冷漠对待你+2

        PK_ITEM_COUNT
    }

    /// <summary>
    /// ERROE is 0, SUCCESS 1 and ALREADY_HAVE 2.
    /// </summary>
    public enum FRIEND_RESULT_TYPE
    {
        FRIEND_RESULT_TYPE_INVALID = -1,
        FRIEND_RESULT_TYPE_ERROE,
        FRIEND_RESULT_TYPE_SUCCESS,
        FRIEND_RESULT_TYPE_ALREADY_HAVE,

        FRIEND_RESULT_TYPE_COUNT
    }

    [System.Serializable, StructLayout(LayoutKind.Sequential, Pack = 4)]
    public struct QQFriendInfo
    {
        string openid;
        string nickname;
        string headurl;
        char param1;
    };

    [System.Serializable, StructLayout(LayoutKind.Sequential, Pack = 4)]
    public struct RankInfo
    {
        public int userID;      //编号
        public int rankID;      //排名
        public char angency;     //身份
        public long score;
        public string nickname;
        
    }

    public const int BATTLE_PLAYER_COUNT = 2;
    public const int BATTLE_COUNT = 10000;
    public const int BATTLE_PREPARE_TIME = 5000;
    public const int BATTLE_ROBOT_ANSWER_TIMT = 10000;
    public const int MAX_STEP_COUNT = 20;
    public const int ALL_QUESION_COUNT = 20;
    public const int MAX_ANSWERS = 3;
    public const int PK_MAX_TIMES = 120000;
    public const int BATTLE_MAX_TIMES = 300000;//二个回合倒计时
    public const int PLAYER_ITEM_COUNT = 200;
    public const int SERVER_ITEM_COUNT = 2000000;
    public const int ADD_FRIEND_COUNT = 200;
    public const int QQ_FRIEND_PRE_COUNT = 20;

    public const int MAX_REWARD = 5;
    public const int MAX_SEND_RANKINFO = 11;
    public const int MAX_RANK_COUNT = 10000;

    public const int VIGOR_TIME = 360;
    public const int VIGOR_COUNT = 1;
    public const int MAX_VIGOR = 12;

    public const int MAX_CLASS_INDEX = 10;

    public const int MAX_MEMBER_COUNT = 200;//最大人数
    public const int PER_MEMBER_COUNT = 20;//每个人
    public const int PER_GUILD_COUNT = 20;//会长
    public const int GUILD_MAX_MEMBER = 50;//最大人数上限

    public const int MAX_ACTIVITY_COUNT = 50; // 活动最大数量
    public const int MAIL_MAX_COUNT = 20; // 邮件最大数量

    public const int NAMEBRAND_EVERY_COUNT = 1;//每周自动改变次数
    public const int NET_PRE_NAMEBRAND_COUNT = 20;//非会长每次获得名头座位数
}
