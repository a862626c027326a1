/*
 * Builds and parses the binary payloads of a game's network messages, with one nested class per
 * message and an enum of numeric packet ids. Outgoing classes write their fields with BinaryWriter
 * in a fixed order and return a byte array. Incoming classes read a received buffer from a given
 * offset with BinaryReader. Numbers are little-endian, and text goes as UTF-8 ending in a zero
 * byte. The attribute-sync classes put a bitmask of set slots before their values, and the static
 * helpers at the top size, pack and read those bitmasks. Each class keeps its enum id in an ID
 * field, but no Serialize or Deserialize here writes or reads it.
 */
using UnityEngine;
using System.Collections;
using System;
using System.IO;
using System.Text;
using System.Collections.Generic;
using System.Runtime.InteropServices;

public class Packet
{
    /// <summary>
    /// No member has an explicit value, so each id is the member's position counted from 0:
    /// PACKET_C2S_VERSION_INFO is 0, PACKET_S2C_SERVER_INFO is 1, and so on down the list.
    /// Inserting, removing or reordering a member shifts the id of every member after it. Each
    /// nested class below stores its member, cast to int, in its ID field.
    /// </summary>
    public enum PACKET
    {
        PACKET_C2S_VERSION_INFO,
        PACKET_S2C_SERVER_INFO,
        PACKET_ERROR,	//error message
        PACKET_SUCCESS,
        PACKET_PING,
        PACKET_LOGIN,	//login packet
        PACKET_LOGINRESULT,	//response login packet
        PACKET_CHANGE_INFO,
        PACKET_CHANGE_INFO_RET,
        PACKET_SYNC_PLAYER_ATTR,	//sync player int property
        PACKET_SYNC_PLAYER_ATTR64,	//sync player int64 property
        PACKET_SYNC_PLAYER_STRINGS, //sync player string property
        PACKET_SYNC_PLAYER_TIME,    //sync player time
        PACKET_SYNC_MONEY,
        PACKET_SYNC_EXTRA,      //sync player extra data
        PACKET_SAVE_ATTRS,

        //enter game - pk related
        PACKET_ENTER_GAME_TYPE,
        PACKET_ENTER_GAME_RESULT,
        PACKET_ASK_PK_LIST,
        PACKET_CANCEL_PK_LIST,
        PACKET_ASKPK,
        PACKET_ASKPKRESULT,
        PACKET_LEAVEBATTLE,
        PACKET_QUESTION_BANK,
        PACKET_ANSWER,
        PACKET_PKSTEP,
        PACKET_PKEND,
        //related to prop
        PACKET_ASK_USE_ITEM,
        PACKET_BROADCAST_USEITEM,
        //report result to update rank
        PACKET_REPORT_RESULT,
        PACKET_REPORT_RESULT_REWARD,

        //related to bag operation
        PACKET_SYNC_BAG,
        PACKET_ASK_ITEM,
        PACKET_ITEM_RETURN,
        PACKET_ASK_FRIENDS,
        PACKET_SYNC_FRIEND,

        PACKET_SYNC_FRIEND_END,

        PACKET_S2C_FRIEND_DATA,

        PACKET_C2S_UPDATE_VIGOR,
        PACKET_USE_VIGOR,
        PACKET_QUERY_RANK,

        PACKET_RANK_INFO,

        PACKET_SYNC_MAIL,
        PACKET_ADD_MAIL,
        PACKET_DEL_MAIL,
        PACKET_DEL_MAIL_RESULT,

        PACKET_GET_ITEMS,

        PACKET_C2S_ACTIVATION_CODE,
        PACKET_S2C_ACTIVE_REWARD,

        PACKET_C2S_IN_NAMEBRAND,
        PACKET_C2S_OUT_NAMEBRAND,
        PACKET_C2S_NAMEBRAND_LIST,
        PACKET_S2C_NAMEBRAND_LIST,
        PACKET_S2C_NAMEBRAND_END,
        PACKET_S2C_NAMEBRAND_LIST_UP,
        PACKET_S2C_NAMEBRAND_LIST_DOWN,

        PACKET_S2C_NAMEBRAND_BATTLE_STATUS,
        PACKET_S2C_ASKPK_TRANSMIT,
        PACKET_C2S_ANSWER_TRANSMIT,

        PACKET_C2S_CREATE_ROOM,
        PACKET_S2C_CREATE_ROOM,
        PACKET_C2S_ENTER_ROOM,
        PACKET_S2C_ENTER_ROOM,
        PACKET_C2S_LEAVE_ROOM,
        PACKET_S2C_LEAVE_ROOM,

        PACKET_C2S_THROW_DRIFT_BOTTLE,
        PACKET_S2C_THROW_DRIFT_RESULT,
        PACKET_C2S_PICK_DRIFT_BOTTLE,
        PACKET_S2C_PICK_DRIFT_RESULT,
        PACKET_C2S_REMARK_DRIFT_BOTTLE,
        PACKET_S2C_REMARK_RESULT,

        //create guild
        PACKET_C2S_CREATE_GUILD,	//create guild
        PACKET_S2C_CREATE_GUILD,
        PACKET_C2S_ENTER_GUILD,	//enter guild
        PACKET_S2C_ENTER_GUILD,	//enter result
        PACKET_C2S_LEAVE_GUILD,	//leave guild
        PACKET_S2C_LEAVE_GUILD,	//leave guild result
        PACKET_S2C_GUILD_DISMISS, //dismiss guild
        PACKET_C2S_GUILDS_LIST,	//guild list
        PACKET_S2C_GUILDS_LIST,
        PACKET_S2C_GUILDS_LIST_END,

        PACKET_C2S_MEMBER_LIST,
        PACKET_S2C_MEMBER_LIST,
        PACKET_S2C_MEMBER_LIST_END,
        PACKET_C2S_GUILD_INFO,
        PACKET_S2C_GUILD_INFO,
        PACKET_S2C_MEMBER_EXP_CHANGE,
        PACKET_C2S_IN_GUILD_PK,
        PACKET_S2C_IN_GUILD_PK,
        PACKET_C2S_OUT_GUILD_PK,
        PACKET_S2C_OUT_GUILD_PK,
        PACKET_C2S_GUILD_CHANGE_INFO,
        PACKET_C2S_MEMBER_POWER, //change member power
        PACKET_C2S_APPLY_MEMBERS,
        PACKET_S2C_APPLY_MEMBERS,
        PACKET_C2S_GUILD_NOTIFY,	//broadcast your order to others
        PACKET_C2S_GUILD_KICK,
        PACKET_S2C_ADD_MEMBER,
        PACKET_S2C_DEL_MEMBER,
        PACKET_C2S_GUILD_UPGRADE,	//guild upgrade
        PACKET_C2S_ACTIVITY_LIST,
        PACKET_S2C_ACTIVITY_LIST,
        PACKET_C2S_ACTIVITY_DRAW,
        PACKET_S2C_ACTIVITY_DRAW,
        PACKET_C2S_NOTIFY_MSG,
        PACKET_S2C_NOTIFY_MSG,
        PACKET_C2S_CHAT,
        PACKET_S2C_CHAT,
        //gongfang system
        PACKET_C2S_ENTER_GONGFANG,                     //记录用户进入工坊
        PACKET_C2S_BEGIN_GONGFANG,                     //开始工坊
        PACKET_S2C_BEGIN_GONGFANG,                     //开始功夫
        PACKET_C2S_START_GONGFANG,                     //开始时间
        PACKET_C2S_FINISH_GONGFANG,                    //结束功夫
        PACKET_S2C_FINISH_GONGFANG,                    //结束功夫
        PACKET_C2S_CHANGE_GONGFANG_TYPE,               //切换模式？
        PACKET_C2S_GONGFANG_INFO,                      //获得功夫信息
        PACKET_S2C_GONGFANG_INFO,
        PACKET_C2S_GONGFANG_ADD,                       //添加工坊栏位
        PACKET_C2S_GONGFANG_RECEIVE,
        PACKET_C2S_GONGFANG_BEGIN_UPGRADE,
        PACKET_C2S_GONGFANG_UPGRADE,
        PACKET_C2S_SINGLE_DATA,

        //请体力相关
        PACKET_C2S_ASK_VIGOR,                      //给体力
        PACKET_C2S_ASK_VIGOR_RESULT,               //回复结果

        PACKET_S2C_HAVE_NEWS,

        PACKET_SYNC_GUILD_DATA,                //同步公会相关的数据
        PACKET_SYNC_GUILD_MEMBER_DATA,

        //guild desc
        PACKET_C2S_CHANGE_GUILD_DESC,          //更改公会宣言
        PACKET_S2C_GUILD_DESC,
        PACKET_S2C_GUILD_NAME_HEAD_POS,

        PACKET_C2S_ASK_GUILD_BOSS,             //公会BOSS
        PACKET_S2C_RET_GUILD_BOSS,
        PACKET_C2S_REPORT_GUILD_BOSS,          //问题上报
        PACKET_C2S_GUILD_BOSS_RANK,            //排行榜
        PACKET_S2C_GUILD_BOSS_RANK,
        PACKET_C2S_LEAVE_GUILD_BOSS,

        //guild target
        PACKET_C2S_ASK_GUILD_TARGET_OP,        //公会对目标操作 1.获得目标列表 2.得到进攻列表
        PACKET_S2C_ASK_GUILD_TARGET,           //获得目标列表
        PACKET_S2C_ASK_GUILD_BEATTACK_LIST,    //被攻击列表
        PACKET_S2C_ASK_GUILD_TARGET_RANK,      //对我的攻击列表
        PACKET_C2S_REPORT_GUILD_TARGET_RESULT, //会中战 最终结果出来
        PACKET_C2S_ASK_GUILD_TARGET_REVENGE,   //请求复仇

        //world pk
        PACKET_C2S_ASK_JINKUANG,               //请求进矿
        PACKET_S2C_ASK_JINKUANG,

        //change icon
        PACKET_C2S_CHANGE_ICON,                 //更换头像

        PACKET_C2S_GIVE_VIGOR,                 //次数／体力赠送

        PACKET_C2S_ASK_RECORD,
        PACKET_S2C_RET_RECORD,
        PACKET_C2S_GET_RECORD_COUNT,
        PACKET_S2C_GET_RECORD_COUNT,

        /// <summary>
        /// Because it comes last, its value equals the number of ids declared before it, so new ids
        /// go above it to keep that count true.
        /// </summary>
        PACKET_COUNT,
    };

    /// <summary>
    /// This is an instance field, not a static one, so reading it needs a Packet object.
    /// LoginPacket does not read it; its constructor takes the version as an argument and Serialize
    /// writes it as a four-byte int.
    /// </summary>
    public int PROTOCOL_VERSION = 20150724;

    /*
     *bit array helper
    */
    public static int Div8(int size)
    {
        // Gives the number of whole bytes in a count of bits. Integer division drops the
        // remainder, so 23 gives 2 and 7 gives 0.
        return size / 8;
    }

    public static int Mod8(int size)
    {
        // Gives the bits left over past the whole bytes: 23 % 8 is 7, and 16 % 8 is 0.
        return size % 8;
    }

    /// <summary>
    /// Returns 1 when a partial byte is needed and 0 otherwise, so Div8(n) + Mod8_Flag(n) is the
    /// number of bytes that hold n flag bits. For example, 23 gives 2 + 1 = 3, 16 gives 2 + 0 = 2,
    /// and 1 gives 0 + 1 = 1. Every Flag_Size in the sync classes is built this way.
    /// </summary>
    public static int Mod8_Flag(int size)
    {
        return (Mod8(size) == 0) ? 0 : 1;
    }

    /// <summary>
    /// Bit 0 is the least significant bit, which is the same order BitArray.CopyTo uses when
    /// packing bits into bytes. That match lets flags written through BitArrayToByteArray land back
    /// in the same slots when read with this method. Example: b = 5 has bits 0 and 2 set, so
    /// GetBit(5, 2) is true and GetBit(5, 1) is false.
    /// </summary>
    public static bool GetBit(byte b, int bitNumber)
    {
        return (b & (1 << bitNumber)) != 0;
    }

    /// <summary>
    /// Writes one Debug.Log line per bit, as 1 or 0, in index order, so a 24-bit array produces 24
    /// separate log entries.
    /// </summary>
    public static void DisplayBitArray(System.Collections.BitArray bitArray)
    {
        for (int i = 0; i < bitArray.Count; i++)
        {
            bool flag = bitArray.Get(i);
            Debug.Log(flag ? 1 : 0);
        }
    }

    public static byte[] BitArrayToByteArray(System.Collections.BitArray bits)
    {
        // Rounds the bit count up to whole bytes: 24 bits give 23 / 8 + 1 = 3 bytes, and 9 bits
        // give 2. Every sync class builds its BitArray as Flag_Size * 8 bits, so this always
        // yields exactly Flag_Size bytes, which is what their Deserialize methods read back.
        byte[] ret = new byte[(bits.Length - 1) / 8 + 1];
        // CopyTo packs bit i into byte i / 8 at position i % 8, lowest bit first. For example, bit
        // 10 lands in byte 1 with value 4.
        bits.CopyTo(ret, 0);
        return ret;
    }

    public static string ReadCString(byte[] cString)
    {
        // Treats the array as zero-terminated text, so only the bytes before the first zero are
        // decoded. Example: the bytes 'a', 'b', 0, 'x' give "ab".
        int length = Array.IndexOf(cString, (byte)0);
        // If no zero byte is found, IndexOf returns -1 and the whole array is decoded instead.
        length = (length == -1) ? cString.Length : length;

        return Encoding.UTF8.GetString(cString, 0, length);
    }

    /// <summary>
    /// Carries an operation id and a reason code, both as Int32. It can both produce and parse this
    /// 8-byte payload.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    [Serializable]
    public class ErrorPacket
    {
        /// <summary>
        /// Like every ID field in this file, this one is not part of the payload. Serialize writes
        /// only the two ints below, and Deserialize reads only those.
        /// </summary>
        public int ID = (int)PACKET.PACKET_ERROR;

        /// <summary>
        /// MarshalAs and StructLayout matter only to Marshal-based conversion. The Serialize and
        /// Deserialize methods in this file use BinaryWriter and BinaryReader field by field and
        /// ignore these attributes.
        /// </summary>
        [MarshalAs(UnmanagedType.I4)]
        public int packetId;         //operation ID

        [MarshalAs(UnmanagedType.I4)]
        public int errorCode;        //reason code(generic code)

        public ErrorPacket()
        {
        }

        public byte[] Serialize()
        {
            using (MemoryStream stm = new MemoryStream())
            {
                using (BinaryWriter w = new BinaryWriter(stm))
                {
                    // The payload is packetId then errorCode, each a little-endian Int32, 8 bytes
                    // in all.
                    w.Write(packetId);
                    w.Write(errorCode);
                }
                // ToArray runs after the writer's using block has flushed and closed the stream.
                // MemoryStream.ToArray still returns the written bytes on a closed stream, which
                // is why the return can sit outside the inner block.
                return stm.ToArray();
            }
        }

        public void Deserialize(ref byte[] data, int position)
        {
            // The stream covers data from position to the end, so reading starts at the offset the
            // caller passes and skips the bytes before it. If fewer than 8 bytes remain, ReadInt32
            // throws EndOfStreamException.
            using (MemoryStream stm = new MemoryStream(data, position, data.Length - position))
            {
                using (BinaryReader r = new BinaryReader(stm))
                {
                    this.packetId = r.ReadInt32();
                    this.errorCode = r.ReadInt32();
                }
            }
        }
    }

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    [Serializable]
    public class SuccessPacket
    {
        public int ID = (int)PACKET.PACKET_SUCCESS;

        [MarshalAs(UnmanagedType.I4)]
        public int PacketId;         //operation ID

        [MarshalAs(UnmanagedType.I4)]
        public int Code;            // success code(generic code)            

        public SuccessPacket()
        {
        }

        public void Deserialize(ref byte[] data, int position)
        {
            using (MemoryStream stm = new MemoryStream(data, position, data.Length - position))
            {
                using (BinaryReader r = new BinaryReader(stm))
                {
                    // Uses the same 8-byte layout as ErrorPacket: PacketId first, then Code.
                    this.PacketId = r.ReadInt32();
                    this.Code = r.ReadInt32();
                }
            }
        }
    }


    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    [Serializable]
    public class PingPacket
    {
        public int ID = (int)PACKET.PACKET_PING;

        [MarshalAs(UnmanagedType.I4)]
        public int nothing;    //nothing, for debuging wireshark traffic
        public PingPacket()
        {

        }

        public byte[] Serialize()
        {
            using (MemoryStream stm = new MemoryStream())
            {
                using (BinaryWriter w = new BinaryWriter(stm))
                {
                    // The whole payload is this one Int32, 4 bytes, holding whatever was assigned
                    // to nothing (0 by default).
                    w.Write(nothing);
                }
                return stm.ToArray();
            }
        }
    }

    /// <summary>
    /// Builds the login request from four strings and a protocol version.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    [Serializable]
    public class LoginPacket
    {
        public int ID = (int)PACKET.PACKET_LOGIN;

        /// <summary>
        /// SizeConst describes marshaled layout only. These arrays get their length from the
        /// constructor, so their size on the wire depends on the text, not on 33 or 128.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 33)]
        public byte[] UserId;

        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 33)]
        public byte[] OpenKey;

        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 128)]
        public byte[] HeadIcon;

        [MarshalAs(UnmanagedType.I4)]
        public int Gender;

        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 33)]
        public byte[] NickName;

        [MarshalAs(UnmanagedType.U1)]
        public byte IsSdk;

        [MarshalAs(UnmanagedType.U4)]
        public int Version;

        public LoginPacket(string userID, string openKey, string headIcon, string nickName, int protocolVersion)
        {
            // Each string becomes its UTF-8 bytes plus one extra byte. The new array is
            // zero-filled, so that last byte is the terminator. For example, "ab" becomes the 3
            // bytes 'a', 'b', 0. A null argument makes GetBytes throw ArgumentNullException.
            byte[] a = Encoding.UTF8.GetBytes(userID);
            UserId = new byte[a.Length + 1];
            Array.Copy(a, 0, UserId, 0, a.Length);

            byte[] b = Encoding.UTF8.GetBytes(openKey);
            OpenKey = new byte[b.Length + 1];
            Array.Copy(b, 0, OpenKey, 0, b.Length);

            byte[] c = Encoding.UTF8.GetBytes(headIcon);
            HeadIcon = new byte[c.Length + 1];
            Array.Copy(c, 0, HeadIcon, 0, c.Length);

            byte[] d = Encoding.UTF8.GetBytes(nickName);
            NickName = new byte[d.Length + 1];
            Array.Copy(d, 0, NickName, 0, d.Length);

            // Gender and IsSdk are not set here, so they stay 0 unless assigned before Serialize.
            Version = protocolVersion;
        }

        public byte[] Serialize()
        {
            using (MemoryStream stm = new MemoryStream())
            {
                using (BinaryWriter w = new BinaryWriter(stm))
                {
                    // Write(byte[]) emits raw bytes with no length prefix, so the zero terminators
                    // are the only boundaries between the text fields. The layout is UserId,
                    // OpenKey, HeadIcon (each with its zero), then Gender (4 bytes), NickName with
                    // its zero, IsSdk (1 byte) and Version (4 bytes).
                    w.Write(UserId);
                    w.Write(OpenKey);
                    w.Write(HeadIcon);
                    w.Write(Gender);
                    w.Write(NickName);
                    w.Write(IsSdk);
                    w.Write(Version);
                }
                return stm.ToArray();
            }
        }
    }

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    [Serializable]
    public class LoginPacketResult
    {
        public int ID = (int)PACKET.PACKET_LOGINRESULT;

        [MarshalAs(UnmanagedType.U2)]
        public ushort result;

        [MarshalAs(UnmanagedType.I4)]
        public int userID;

        public LoginPacketResult()
        {
        }

        public byte[] Serialize()
        {
            using (MemoryStream stm = new MemoryStream())
            {
                using (BinaryWriter w = new BinaryWriter(stm))
                {
                    // Six bytes: a UInt16 result followed by an Int32 user id. Deserialize reads
                    // them back in the same order.
                    w.Write(result);
                    w.Write(userID);
                }
                return stm.ToArray();
            }
        }

        public void Deserialize(ref byte[] data, int position)
        {
            using (MemoryStream stm = new MemoryStream(data, position, data.Length - position))
            {
                using (BinaryReader r = new BinaryReader(stm))
                {
                    this.result = r.ReadUInt16();
                    this.userID = r.ReadInt32();
                }
            }
        }
    }



    /// <summary>
    /// Carries any subset of 23 Int32 attribute slots. The payload is a 3-byte bitmask followed by
    /// one Int32 for each set bit, in slot order, so unset slots cost nothing on the wire.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    [Serializable]
    public class PacketSyncPlayer
    {
        /// <summary>Attribute slots, numbered as DBdef.PLAYER_ATTR; role and id are not among the 23.</summary>
        public enum Attrs
        {
            /// <summary>
            /// Each slot index is taken from DBdef.PLAYER_ATTR, so bit positions follow that enum's
            /// numbering. ATTR_ID gets no explicit value and is one more than ATTR_ROLE.
            /// </summary>
            ATTR_LEVEL = (int)DBdef.PLAYER_ATTR.PLAYER_ATTR_LEVEL,
            ATTR_EXP = (int)DBdef.PLAYER_ATTR.PLAYER_ATTR_EXP,
            ATTR_VIGOR = (int)DBdef.PLAYER_ATTR.PLAYER_ATTR_VIGOR,
            ATTR_HORNOR = (int)DBdef.PLAYER_ATTR.PLAYER_ATTR_HONOR,
            ATTR_GOLD = (int)DBdef.PLAYER_ATTR.PLAYER_ATTR_GOLD,
            ATTR_BOMB = (int)DBdef.PLAYER_ATTR.PLAYER_ATTR_ITEM_1,
            ATTR_HINT = (int)DBdef.PLAYER_ATTR.PLAYER_ATTR_ITEM_2,
            ATTR_HPJAR = (int)DBdef.PLAYER_ATTR.PLAYER_ATTR_ITEM_3,
            ATTR_ITEM1 = (int)DBdef.PLAYER_ATTR.PLAYER_ATTR_ITEM_4,
            ATTR_ITEM2 = (int)DBdef.PLAYER_ATTR.PLAYER_ATTR_ITEM_5,
            ATTR_UNDERGUILDID = (int)DBdef.PLAYER_ATTR.PLAYER_ATTR_GUILD,
            ATTR_ROLE = (int)DBdef.PLAYER_ATTR.PLAYER_ATTR_COUNT,
            ATTR_ID,
        }

        public int ID = (int)PACKET.PACKET_SYNC_PLAYER_ATTR;
        /// <summary>
        /// Holds the values for slots 0 to 22. A slot's value is meaningful only when its bit in
        /// flags is set.
        /// </summary>
        private int[] attrs = new int[23];
        /// <summary>
        /// This initializer can use the static Flag_Size because static fields are initialized
        /// before any instance exists. That gives 3 bytes, or 24 bits. Bits 0 to 22 pair with
        /// attrs, and bit 23 has no value slot.
        /// </summary>
        private System.Collections.BitArray flags = new System.Collections.BitArray(Flag_Size * 8);

        /// <summary>
        /// Div8(23) + Mod8_Flag(23) = 2 + 1 = 3 flag bytes.
        /// </summary>
        public static int Flag_Size = Div8(23) + Mod8_Flag(23);

        /// <summary>
        /// Returns the stored value whether or not its flag is set, so an unset slot on a fresh
        /// packet reads 0. Any index outside 0 to 22 throws IndexOutOfRangeException.
        /// </summary>
        public int GetAttr(int index)
        {
            return attrs[index];
        }

        /// <summary>
        /// Indices 0 to 23 are within the 24-bit array, but only 0 to 22 have a value behind them.
        /// </summary>
        public bool IsSetAttr(int index)
        {
            return flags[index];
        }

        public void SetAttr(int index, int value)
        {
            attrs[index] = value;
            // Div8 and Mod8 split index into a byte and a bit, and whichone * 8 + whichbit puts
            // them back together. The bit set is therefore index itself: index 10 becomes byte 1,
            // bit 2, which is bit 10.
            int whichone = Packet.Div8(index);
            int whichbit = Packet.Mod8(index);
            // Flags are only ever set and never cleared, so once a slot is set on an instance,
            // every later Serialize includes it.
            flags.Set(whichone * 8 + whichbit, true);
        }

        public byte[] Serialize()
        {
            using (MemoryStream stm = new MemoryStream())
            {
                using (BinaryWriter w = new BinaryWriter(stm))
                {
                    // The 3 flag bytes go first, then each set slot's Int32 in ascending order.
                    // Example: with slots 0 and 4 set, the flag bytes are 0x11, 0x00, 0x00,
                    // followed by two ints, 11 bytes in all.
                    byte[] flagsbyte = Packet.BitArrayToByteArray(flags);
                    w.Write(flagsbyte);
                    for (int i = 0; i < attrs.Length; ++i)
                    {
                        if (flags[i])
                        {
                            w.Write(attrs[i]);
                        }
                    }
                }
                return stm.ToArray();
            }
        }

        public void Deserialize(ref byte[] data, int position)
        {
            using (MemoryStream stm = new MemoryStream(data, position, data.Length - position))
            {
                using (BinaryReader r = new BinaryReader(stm))
                {
                    // Reads exactly Flag_Size bytes and rewrites all 24 bits, so flags left from
                    // an earlier call are fully replaced.
                    for (int i = 0; i < Flag_Size; ++i)
                    {
                        byte tmp = r.ReadByte();
                        for (int j = 0; j < 8; ++j)
                        {
                            flags.Set(i * 8 + j, Packet.GetBit(tmp, j));
                        }
                    }

                    // Only slots whose bit is set consume an Int32, in ascending order, matching
                    // Serialize. Slots whose bit is clear keep the value they held before. If the
                    // flag bytes name more slots than the data holds, ReadInt32 throws
                    // EndOfStreamException.
                    for (int i = 0; i < attrs.Length; ++i)
                    {
                        if (flags[i])
                        {
                            attrs[i] = r.ReadInt32();
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Uses the same bitmask scheme as PacketSyncPlayer for 9 Int64 slots: 2 flag bytes, then 8
    /// bytes per set slot.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    [Serializable]
    public class PacketSyncPlayer64
    {
        public int ID = (int)PACKET.PACKET_SYNC_PLAYER_ATTR64;
        /// <summary>
        /// Div8(9) + Mod8_Flag(9) = 1 + 1 = 2. This is an instance field, and C# field initializers
        /// cannot read another instance field, so the flags initializer below repeats the formula.
        /// </summary>
        public int Flag_Size = (Div8(9) + Mod8_Flag(9));

        private long[] attrs = new long[9];
        private System.Collections.BitArray flags = new System.Collections.BitArray((Div8(9) + Mod8_Flag(9)) * 8);

        public long GetAttr(int index)
        {
            return attrs[index];
        }

        public bool isSetAttr(int index)
        {
            return flags[index];
        }

        /// <summary>
        /// The int argument widens to long, so this method can only store values in the Int32
        /// range, even though the slot and the wire format hold 64 bits.
        /// </summary>
        public void SetAttr(int index, int value)
        {
            attrs[index] = value;
            int whichone = Packet.Div8(index);
            int whichbit = Packet.Mod8(index);
            flags.Set(whichone * 8 + whichbit, true);
        }

        public byte[] Serialize()
        {
            using (MemoryStream stm = new MemoryStream())
            {
                using (BinaryWriter w = new BinaryWriter(stm))
                {
                    byte[] flagsbyte = Packet.BitArrayToByteArray(flags);
                    // Flag bytes, then one little-endian Int64 per set slot. With one slot set,
                    // the payload is 2 + 8 = 10 bytes.
                    w.Write(flagsbyte);
                    for (int i = 0; i < attrs.Length; ++i)
                    {
                        if (flags[i])
                        {
                            w.Write(attrs[i]);
                        }
                    }
                }
                return stm.ToArray();
            }
        }

        public void Deserialize(ref byte[] data, int position)
        {
            using (MemoryStream stm = new MemoryStream(data, position, data.Length - position))
            {
                using (BinaryReader r = new BinaryReader(stm))
                {
                    // Replaces the flag array before reading, so no bit survives from earlier
                    // state. The attrs values of clear slots still do.
                    flags = new System.Collections.BitArray(Flag_Size * 8);
                    for (int i = 0; i < Flag_Size; ++i)
                    {
                        byte tmp = r.ReadByte();
                        for (int j = 0; j < 8; ++j)
                        {
                            flags.Set(i * 8 + j, Packet.GetBit(tmp, j));
                        }
                    }

                    for (int i = 0; i < attrs.Length; ++i)
                    {
                        if (flags[i])
                        {
                            // Reads 8 bytes per set slot, in ascending slot order.
                            attrs[i] = r.ReadInt64();
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Syncs up to 3 text slots behind a one-byte bitmask, with each set string sent as
    /// zero-terminated UTF-8.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    [Serializable]
    public class PacketSyncStrings
    {
        public int ID = (int)PACKET.PACKET_SYNC_PLAYER_STRINGS;
        /// <summary>
        /// Div8(3) + Mod8_Flag(3) = 0 + 1 = 1 flag byte. SetAttr throws for indices above 2, so
        /// bits 3 to 7 are always written as 0 and ignored on read.
        /// </summary>
        public int Flag_Size = (Div8(3) + Mod8_Flag(3));

        private string[] attrs = new string[3];
        private System.Collections.BitArray flags = new System.Collections.BitArray((Div8(3) + Mod8_Flag(3)) * 8);

        public string GetAttr(int index)
        {
            return attrs[index];
        }

        public bool isSetAttr(int index)
        {
            return flags[index];
        }

        /// <summary>
        /// A null value is accepted here but would make Serialize throw inside
        /// Encoding.UTF8.GetBytes.
        /// </summary>
        public void SetAttr(int index, string value)
        {
            attrs[index] = value;
            int whichone = Packet.Div8(index);
            int whichbit = Packet.Mod8(index);
            flags.Set(whichone * 8 + whichbit, true);
        }

        public byte[] Serialize()
        {
            using (MemoryStream stm = new MemoryStream())
            {
                using (BinaryWriter w = new BinaryWriter(stm))
                {
                    byte[] flagsbyte = Packet.BitArrayToByteArray(flags);
                    w.Write(flagsbyte);
                    for (int i = 0; i < attrs.Length; ++i)
                    {
                        if (flags[i])
                        {
                            // Each set string goes out as its UTF-8 bytes followed by one zero
                            // byte. Example: with slot 1 set to "hi", the payload is the flag byte
                            // 0x02 followed by 'h', 'i', 0, 4 bytes in all. Because there is no
                            // length prefix, a string containing a zero character would be cut
                            // short when read back.
                            w.Write(Encoding.UTF8.GetBytes(attrs[i]));
                            w.Write((byte)0);
                        }
                    }
                }
                return stm.ToArray();
            }
        }

        public void Deserialize(ref byte[] data, int position)
        {
            using (MemoryStream stm = new MemoryStream(data, position, data.Length - position))
            {
                using (BinaryReader r = new BinaryReader(stm))
                {
                    flags = new System.Collections.BitArray(Flag_Size * 8);
                    for (int i = 0; i < Flag_Size; ++i)
                    {
                        byte tmp = r.ReadByte();
                        for (int j = 0; j < 8; ++j)
                        {
                            flags.Set(i * 8 + j, Packet.GetBit(tmp, j));
                        }
                    }

                    for (int i = 0; i < attrs.Length; ++i)
                    {
                        if (flags[i])
                        {
                            //要注意数据流结束的时候不能再次读取
                            List<char> charray = new List<char>();
                            // BinaryReader's default encoding is UTF-8, so each ReadChar decodes
                            // one whole UTF-8 character, mirroring what Serialize wrote. The loop
                            // stops at the first zero character, which is consumed but not stored.
                            char value = r.ReadChar();
                            while (value != '\0')
                            {
                                charray.Add(value);
                                value = r.ReadChar();
                            }
                            attrs[i] = new string(charray.ToArray());
                            // Logs each decoded slot with its index.
                            Debug.Log("i is " + i + " attrs[i] " + attrs[i]);
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Syncs a single 64-bit money slot, with indices named by MoneyType.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    [Serializable]
    public class PacketSyncMoney
    {
        /// <summary>
        /// Slot indices are taken from DBdef.MONEY_TYPE. MoneyType_Count marks the end of that
        /// enum.
        /// </summary>
        public enum MoneyType
        {
            MoneyType_Diamond = (int)DBdef.MONEY_TYPE.MONEY_TYPE_DIAMOND,
            MoneyType_Count = (int)DBdef.MONEY_TYPE.MONEY_TYPE_COUNT,
        }

        public int ID = (int)PACKET.PACKET_SYNC_MONEY;
        /// <summary>
        /// Static like PacketSyncPlayer's, so the flags initializer can use it: Div8(1) +
        /// Mod8_Flag(1) = 1 byte.
        /// </summary>
        public static int Flag_Size = (Div8(1) + Mod8_Flag(1));

        /// <summary>
        /// There is one slot, so any index other than 0 throws in GetAttr and SetAttr.
        /// </summary>
        private long[] attrs = new long[1];
        private System.Collections.BitArray flags = new System.Collections.BitArray(Flag_Size * 8);

        public long GetAttr(int index)
        {
            return attrs[index];
        }

        public bool isSetAttr(int index)
        {
            return flags[index];
        }

        public void SetAttr(int index, long value)
        {
            attrs[index] = value;
            int whichone = Packet.Div8(index);
            int whichbit = Packet.Mod8(index);
            flags.Set(whichone * 8 + whichbit, true);
        }

        public byte[] Serialize()
        {
            using (MemoryStream stm = new MemoryStream())
            {
                using (BinaryWriter w = new BinaryWriter(stm))
                {
                    byte[] flagsbyte = Packet.BitArrayToByteArray(flags);
                    // With the slot set, the payload is 9 bytes: the flag byte 0x01 followed by
                    // the Int64. With the slot unset, it is the single byte 0x00.
                    w.Write(flagsbyte);
                    for (int i = 0; i < attrs.Length; ++i)
                    {
                        if (flags[i])
                        {
                            w.Write(attrs[i]);
                        }
                    }
                }
                return stm.ToArray();
            }
        }

        public void Deserialize(ref byte[] data, int position)
        {
            using (MemoryStream stm = new MemoryStream(data, position, data.Length - position))
            {
                using (BinaryReader r = new BinaryReader(stm))
                {
                    // Rewrites all 8 bits from the single flag byte, but only bit 0 decides
                    // whether an Int64 follows.
                    for (int i = 0; i < Flag_Size; ++i)
                    {
                        byte tmp = r.ReadByte();
                        for (int j = 0; j < 8; ++j)
                        {
                            flags.Set(i * 8 + j, Packet.GetBit(tmp, j));
                        }
                    }

                    for (int i = 0; i < attrs.Length; ++i)
                    {
                        if (flags[i])
                        {
                            attrs[i] = r.ReadInt64();
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Syncs up to 7 Int64 time values using the same flag-then-values scheme.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    [Serializable]
    public class PacketSyncTime
    {
        public int ID = (int)PACKET.PACKET_SYNC_PLAYER_TIME;
        /// <summary>
        /// Div8(7) + Mod8_Flag(7) = 0 + 1 = 1 flag byte. As in PacketSyncPlayer64, the flags
        /// initializer repeats the formula because it cannot read this instance field.
        /// </summary>
        public int Flag_Size = (Div8(7) + Mod8_Flag(7));

        private long[] attrs = new long[7];
        private System.Collections.BitArray flags = new System.Collections.BitArray((Div8(7) + Mod8_Flag(7)) * 8);

        public long GetAttr(int index)
        {
            return attrs[index];
        }

        public bool isSetAttr(int index)
        {
            return flags[index];
        }

        public void SetAttr(int index, long value)
        {
            attrs[index] = value;
            int whichone = Packet.Div8(index);
            int whichbit = Packet.Mod8(index);
            flags.Set(whichone * 8 + whichbit, true);
        }

        public byte[] Serialize()
        {
            using (MemoryStream stm = new MemoryStream())
            {
                using (BinaryWriter w = new BinaryWriter(stm))
                {
                    byte[] flagsbyte = Packet.BitArrayToByteArray(flags);
                    // Example: with slots 0 and 6 set, the flag byte is 0x41, followed by two
                    // Int64 values, 17 bytes in all.
                    w.Write(flagsbyte);
                    for (int i = 0; i < attrs.Length; ++i)
                    {
                        if (flags[i])
                        {
                            w.Write(attrs[i]);
                        }
                    }
                }
                return stm.ToArray();
            }
        }

        public void Deserialize(ref byte[] data, int position)
        {
            using (MemoryStream stm = new MemoryStream(data, position, data.Length - position))
            {
                using (BinaryReader r = new BinaryReader(stm))
                {
                    // A fresh flag array is built before the byte is read, so every bit comes from
                    // this payload.
                    flags = new System.Collections.BitArray(Flag_Size * 8);
                    for (int i = 0; i < Flag_Size; ++i)
                    {
                        byte tmp = r.ReadByte();
                        for (int j = 0; j < 8; ++j)
                        {
                            flags.Set(i * 8 + j, Packet.GetBit(tmp, j));
                        }
                    }

                    for (int i = 0; i < attrs.Length; ++i)
                    {
                        if (flags[i])
                        {
                            // Each set slot consumes 8 bytes, in ascending order.
                            attrs[i] = r.ReadInt64();
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Parses the full mail list: a count, then one record per mail into a fixed array.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    [Serializable]
    public class PacketSyncMail
    {
        public int ID = (int)PACKET.PACKET_SYNC_MAIL;
        public int Flag_Size = (Div8(20) + Mod8_Flag(20));
        public int MailSize;
        /// <summary>
        /// The array holds 20 entries. A MailSize above 20 makes the assignment in Deserialize
        /// throw IndexOutOfRangeException. Entries past MailSize keep their earlier contents, or
        /// null on a fresh packet.
        /// </summary>
        public Def.MailInfo[] Mails = new Def.MailInfo[20];

        public void Deserialize(ref byte[] data, int position)
        {
            using (MemoryStream stm = new MemoryStream(data, position, data.Length - position))
            {
                using (BinaryReader r = new BinaryReader(stm))
                {
                    // Each record after the count is an Int32 id, one type byte, a UInt64 time and
                    // zero-terminated text, so a record takes 13 bytes plus its text.
                    this.MailSize = r.ReadInt32();
                    Debug.Log("mail size = " + this.MailSize);

                    for (int i = 0; i < this.MailSize; ++i)
                    {
                        int id = r.ReadInt32();
                        byte type = r.ReadByte();
                        ulong time = r.ReadUInt64();
                        // Collects characters up to a zero terminator, which is consumed and
                        // dropped. A missing terminator makes ReadChar throw at the end of the
                        // buffer.
                        List<char> charray = new List<char>();
                        char value = r.ReadChar();
                        while (value != '\0')
                        {
                            charray.Add(value);
                            value = r.ReadChar();
                        }
                        string a = new string(charray.ToArray());

                        Def.MailInfo info = new Def.MailInfo();
                        // Passes the four parts to Def.MailInfo.Deserialize in the order they were
                        // read: id, type, time, text.
                        info.Deserialize(id, type, time, a);
                        Mails[i] = info;
                    }
                }
            }
        }
    }

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    [Serializable]
    public class PacketSyncExtra
    {
        public int ID = (int)PACKET.PACKET_SYNC_EXTRA;
        /// <summary>
        /// One flag byte for a single Int32 extra slot.
        /// </summary>
        public int Flag_Size = (Div8(1) + Mod8_Flag(1));

        private int[] extras = new int[1];
        private System.Collections.BitArray flags = new System.Collections.BitArray((Div8(1) + Mod8_Flag(1)) * 8);

        public int GetExtra(int index)
        {
            return extras[index];
        }

        /// <summary>
        /// Reports whether the slot's flag is set, not its value.
        /// </summary>
        public bool CheckExtra(int index)
        {
            return flags[index];
        }

        public void SetExtra(int index, int value)
        {
            extras[index] = value;
            int whichone = Packet.Div8(index);
            int whichbit = Packet.Mod8(index);
            flags.Set(whichone * 8 + whichbit, true);
        }

        public byte[] Serialize()
        {
            using (MemoryStream stm = new MemoryStream())
            {
                using (BinaryWriter w = new BinaryWriter(stm))
                {
                    byte[] flagsbyte = Packet.BitArrayToByteArray(flags);
                    // The payload is the flag byte alone when nothing is set, or 5 bytes when slot
                    // 0 is set.
                    w.Write(flagsbyte);
                    for (int i = 0; i < extras.Length; ++i)
                    {
                        if (flags[i])
                        {
                            w.Write(extras[i]);
                        }
                    }
                }
                return stm.ToArray();
            }
        }

        public void Deserialize(ref byte[] data, int position)
        {
            using (MemoryStream stm = new MemoryStream(data, position, data.Length - position))
            {
                using (BinaryReader r = new BinaryReader(stm))
                {
                    // The flags are rebuilt from the payload, and only bit 0 decides whether an
                    // Int32 follows.
                    flags = new System.Collections.BitArray(Flag_Size * 8);
                    for (int i = 0; i < Flag_Size; ++i)
                    {
                        byte tmp = r.ReadByte();
                        for (int j = 0; j < 8; ++j)
                        {
                            flags.Set(i * 8 + j, Packet.GetBit(tmp, j));
                        }
                    }

                    for (int i = 0; i < extras.Length; ++i)
                    {
                        if (flags[i])
                        {
                            extras[i] = r.ReadInt32();
                        }
                    }
                }
            }
        }
    }



    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    [Serializable]
    public class C2SGuildInfo
    {
        public int ID = (int)PACKET.PACKET_C2S_GUILD_INFO;

        public int id;

        public C2SGuildInfo(int id_)
        {
            id = id_;
        }

        public byte[] Serialize()
        {
            using (MemoryStream stm = new MemoryStream())
            {
                using (BinaryWriter w = new BinaryWriter(stm))
                {
                    // The payload is the guild id alone, 4 bytes.
                    w.Write(id);
                }
                return stm.ToArray();
            }
        }
    }

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    [Serializable]
    public class S2CGuildInfo
    {
        public int ID = (int)PACKET.PACKET_S2C_GUILD_INFO;

        public Def.SGuildInfo Info;

        public S2CGuildInfo() { }

        public void Deserialize(ref byte[] data, int position)
        {
            using (MemoryStream stm = new MemoryStream(data, position, data.Length - position))
            {
                using (BinaryReader r = new BinaryReader(stm))
                {
                    Info = new Def.SGuildInfo();
                    // Parsing is handed to Def.SGuildInfo with the same buffer and offset. The
                    // stream and reader opened here take no part in it, so the layout is whatever
                    // that method reads.
                    Info.Deserialize(ref data, position);
                }
            }
        }
    }

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    [Serializable]
    public class S2CGuildMembers
    {
        public int ID = (int)PACKET.PACKET_S2C_MEMBER_LIST;
        public int Flag_Size = (Div8(10) + Mod8_Flag(10));

        /// <summary>
        /// Deserialize appends to this list, so calling it twice on one instance leaves both
        /// batches of members in it.
        /// </summary>
        public List<Def.SGuildMemberInfo> Members = new List<Def.SGuildMemberInfo>();

        public S2CGuildMembers() { }

        public void Deserialize(ref byte[] data, int position)
        {
            using (MemoryStream stm = new MemoryStream(data, position, data.Length - position))
            {
                using (BinaryReader r = new BinaryReader(stm))
                {

                    // An Int32 count, then for each member: an Int32 id, a zero-terminated
                    // nickname, a zero-terminated head URL, and then four Int32 values in the
                    // order power, exp, level, join time.
                    int size = r.ReadInt32();
                    for (int i = 0; i < size; i++)
                    {
                        int id = r.ReadInt32();
                        List<char> ar1 = new List<char>();
                        char value = r.ReadChar();
                        while (value != '\0')
                        {
                            ar1.Add(value);
                            value = r.ReadChar();
                        }
                        string nickname = new string(ar1.ToArray());

                        List<char> ar2 = new List<char>();
                        value = r.ReadChar();
                        while (value != '\0')
                        {
                            ar2.Add(value);
                            value = r.ReadChar();
                        }
                        string headurl = new string(ar2.ToArray());

                        int power = r.ReadInt32();
                        int exp = r.ReadInt32();
                        int level = r.ReadInt32();
                        int jointime = r.ReadInt32();

                        // The constructor takes exp and level before power, unlike the wire order,
                        // so the values read above are passed in a different order. Changing
                        // either order means keeping both in step.
                        Def.SGuildMemberInfo info = new Def.SGuildMemberInfo(id, nickname, headurl, exp, level, power, jointime);
                        Members.Add(info);
                    }

                }
            }
        }

    }

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    [Serializable]
    public class S2CGuildMembersEnd
    {
        /// <summary>
        /// Holds only its id. It has no fields to send or read and no Serialize or Deserialize.
        /// </summary>
        public int ID = (int)PACKET.PACKET_S2C_MEMBER_LIST_END;

        public S2CGuildMembersEnd() { }
    }

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    [Serializable]
    public class C2SCreateGuild
    {
        public int ID = (int)PACKET.PACKET_C2S_CREATE_GUILD;

        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 33)]
        public byte[] NickName;

        public int Head;

        public int PosId;

        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 8)]
        public byte[] Key;

        public C2SCreateGuild(string nickName, int head, int posId, string key)
        {
            // The name and the key each become UTF-8 plus a trailing zero byte, the same pattern
            // LoginPacket uses. SizeConst does not cap either one.
            byte[] a = Encoding.UTF8.GetBytes(nickName);
            NickName = new byte[a.Length + 1];
            Array.Copy(a, 0, NickName, 0, a.Length);

            Head = head;
            Debug.Log("C2SCreateGuild head = " + Head);
            PosId = posId;

            byte[] b = Encoding.UTF8.GetBytes(key);
            Key = new byte[b.Length + 1];
            Array.Copy(b, 0, Key, 0, b.Length);
        }

        public byte[] Serialize()
        {
            using (MemoryStream stm = new MemoryStream())
            {
                using (BinaryWriter w = new BinaryWriter(stm))
                {
                    // The layout is the name bytes with their zero, Head (Int32), PosId (Int32),
                    // then the key bytes with their zero. Example: name "ab" and key "k" give 3 +
                    // 4 + 4 + 2 = 13 bytes.
                    w.Write(NickName);
                    w.Write(Head);
                    w.Write(PosId);
                    w.Write(Key);
                }
                return stm.ToArray();
            }
        }
    }

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    [Serializable]
    public class S2CCreateGuild
    {
        public int ID = (int)PACKET.PACKET_S2C_CREATE_GUILD;

        [MarshalAs(UnmanagedType.I1)]
        public byte Info;

        public int Id;

        public S2CCreateGuild() { }

        public void Deserialize(ref byte[] data, int position)
        {
            using (MemoryStream stm = new MemoryStream(data, position, data.Length - position))
            {
                using (BinaryReader r = new BinaryReader(stm))
                {
                    // Five bytes: a status byte, then an Int32 id.
                    Info = r.ReadByte();
                    Id = r.ReadInt32();
                }
            }
        }
    }

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    [Serializable]
    public class C2SEnterGuild
    {
        public int ID = (int)PACKET.PACKET_C2S_ENTER_GUILD;

        public int Id;

        public C2SEnterGuild(int id)
        {
            Id = id;
        }

        public byte[] Serialize()
        {
            using (MemoryStream stm = new MemoryStream())
            {
                using (BinaryWriter w = new BinaryWriter(stm))
                {
                    // The payload is the Int32 id, 4 bytes.
                    w.Write(Id);
                }
                return stm.ToArray();
            }
        }
    }

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    [Serializable]
    public class S2CEnterGuild
    {
        public int ID = (int)PACKET.PACKET_S2C_ENTER_GUILD;

        [MarshalAs(UnmanagedType.I1)]
        public byte c;

        public int Id;

        public S2CEnterGuild() { }
        public void Deserialize(ref byte[] data, int position)
        {
            using (MemoryStream stm = new MemoryStream(data, position, data.Length - position))
            {
                using (BinaryReader r = new BinaryReader(stm))
                {
                    // The same 5-byte layout as S2CCreateGuild: the status byte c, then the Int32
                    // Id.
                    c = r.ReadByte();
                    Id = r.ReadInt32();
                    Debug.Log("S2CEnterGuild id = " + ID);
                }
            }
        }
    }

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    [Serializable]
    public class C2SLeaveGuild
    {
        public int ID = (int)PACKET.PACKET_C2S_LEAVE_GUILD;

        public int Id;

        public C2SLeaveGuild(int id)
        {
            Id = id;
        }

        public byte[] Serialize()
        {
            using (MemoryStream stm = new MemoryStream())
            {
                using (BinaryWriter w = new BinaryWriter(stm))
                {
                    // The payload is the Int32 id, 4 bytes.
                    w.Write(Id);
                }
                return stm.ToArray();
            }
        }
    }

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    [Serializable]
    public class S2CLeaveGuild
    {
        public int ID = (int)PACKET.PACKET_S2C_LEAVE_GUILD;

        [MarshalAs(UnmanagedType.I1)]
        public byte c;

        public S2CLeaveGuild() { }
        public void Deserialize(ref byte[] data, int position)
        {
            using (MemoryStream stm = new MemoryStream(data, position, data.Length - position))
            {
                using (BinaryReader r = new BinaryReader(stm))
                {
                    // The whole payload is one status byte.
                    c = r.ReadByte();
                }
            }
        }
    }

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    [Serializable]
    public class C2SGuildDismiss
    {
        public int ID = (int)PACKET.PACKET_C2S_LEAVE_GUILD;

        public int Id;

        public C2SGuildDismiss(int id)
        {
            Id = id;
        }

        public byte[] Serialize()
        {
            using (MemoryStream stm = new MemoryStream())
            {
                using (BinaryWriter w = new BinaryWriter(stm))
                {
                    // The payload is the Int32 id, 4 bytes.
                    w.Write(Id);
                }
                return stm.ToArray();
            }
        }
    }

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    [Serializable]
    public class S2CGuildDismiss
    {
        public int ID = (int)PACKET.PACKET_S2C_GUILD_DISMISS;


        [MarshalAs(UnmanagedType.I1)]
        public byte c;

        public S2CGuildDismiss() { }

        public void Deserialize(ref byte[] data, int position)
        {
            using (MemoryStream stm = new MemoryStream(data, position, data.Length - position))
            {
                using (BinaryReader r = new BinaryReader(stm))
                {
                    // The whole payload is one byte.
                    c = r.ReadByte();
                }
            }
        }
    }


    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    [Serializable]
    public class C2SGuildChangeInfo
    {
        public int ID = (int)PACKET.PACKET_C2S_GUILD_CHANGE_INFO;

        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 33)]
        public byte[] NickName;

        [MarshalAs(UnmanagedType.I4)]
        public int Head;

        [MarshalAs(UnmanagedType.I4)]
        public int PosId;

        public C2SGuildChangeInfo(string name, int head, int posId)
        {

            // The name becomes UTF-8 plus a terminating zero byte, and Serialize writes the two
            // ints right after it.
            byte[] a = Encoding.UTF8.GetBytes(name);
            NickName = new byte[a.Length + 1];
            Array.Copy(a, 0, NickName, 0, a.Length);

            Head = head;
            Debug.Log("Head = " + Head);
            PosId = posId;
            Debug.Log("PosID = " + PosId);
        }

        public byte[] Serialize()
        {
            using (MemoryStream stm = new MemoryStream())
            {
                using (BinaryWriter w = new BinaryWriter(stm))
                {
                    // Name with its zero byte, then Head, then PosId. The ints follow text of
                    // varying length, so a reader finds them only by scanning past the zero.
                    w.Write(NickName);
                    w.Write(Head);
                    w.Write(PosId);
                }
                return stm.ToArray();
            }
        }


    }

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    [Serializable]
    public class C2SGuildChangeDesc
    {
        public int ID = (int)PACKET.PACKET_C2S_CHANGE_GUILD_DESC;

        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 512)]
        public byte[] Desc;

        public C2SGuildChangeDesc(string desc)
        {

            // The description goes out as UTF-8 plus a zero byte and nothing else. The 512 in
            // SizeConst is not applied, so a longer text is sent whole.
            byte[] a = Encoding.UTF8.GetBytes(desc);
            Desc = new byte[a.Length + 1];
            Array.Copy(a, 0, Desc, 0, a.Length);
        }

        public byte[] Serialize()
        {
            using (MemoryStream stm = new MemoryStream())
            {
                using (BinaryWriter w = new BinaryWriter(stm))
                {
                    w.Write(Desc);
                }
                return stm.ToArray();
            }
        }
    }


    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    [Serializable]
    public class C2SGuildChangeProperty
    {
        public int ID = (int)PACKET.PACKET_C2S_MEMBER_POWER;

        public int MemberId;

        public int Power;

        public C2SGuildChangeProperty(int memberid, int power)
        {
            MemberId = memberid;
            Power = power;
        }

        public byte[] Serialize()
        {
            using (MemoryStream stm = new MemoryStream())
            {
                using (BinaryWriter w = new BinaryWriter(stm))
                {
                    // MemberId then Power, 8 bytes.
                    w.Write(MemberId);
                    w.Write(Power);

                }
                return stm.ToArray();
            }
        }
    }


    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    [Serializable]
    public class C2SAskVigor
    {
        public int ID = (int)PACKET.PACKET_C2S_ASK_VIGOR;

        public int TargetId;

        public C2SAskVigor(int target)
        {
            TargetId = target;
        }

        public byte[] Serialize()
        {
            using (MemoryStream stm = new MemoryStream())
            {
                using (BinaryWriter w = new BinaryWriter(stm))
                {
                    // The payload is the target id, 4 bytes.
                    w.Write(TargetId);
                }
                return stm.ToArray();
            }
        }
    }


    //guild
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    [Serializable]
    public class C2SGuildKick
    {
        public int ID = (int)PACKET.PACKET_C2S_GUILD_KICK;

        public int TargetId;

        public C2SGuildKick(int target)
        {
            TargetId = target;
        }

        public byte[] Serialize()
        {
            using (MemoryStream stm = new MemoryStream())
            {
                using (BinaryWriter w = new BinaryWriter(stm))
                {
                    // The payload is the target id, 4 bytes.
                    w.Write(TargetId);
                }
                return stm.ToArray();
            }
        }
    }

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    [Serializable]
    public class S2CGuildAddMember
    {
        public int ID = (int)PACKET.PACKET_S2C_ADD_MEMBER;

        [MarshalAs(UnmanagedType.I1)]
        public int TargetId;

        public S2CGuildAddMember() { }

        public void Deserialize(ref byte[] data, int position)
        {
            using (MemoryStream stm = new MemoryStream(data, position, data.Length - position))
            {
                using (BinaryReader r = new BinaryReader(stm))
                {
                    // The payload is one Int32 member id.
                    TargetId = r.ReadInt32();
                }
            }
        }

    }

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    [Serializable]
    public class S2CGuildDelMember
    {
        public int ID = (int)PACKET.PACKET_S2C_DEL_MEMBER;

        [MarshalAs(UnmanagedType.I1)]
        public int TargetId;

        public S2CGuildDelMember() { }

        public void Deserialize(ref byte[] data, int position)
        {
            using (MemoryStream stm = new MemoryStream(data, position, data.Length - position))
            {
                using (BinaryReader r = new BinaryReader(stm))
                {
                    // The payload is one Int32 member id.
                    TargetId = r.ReadInt32();
                }
            }
        }
    }


    /// <summary>
    /// Has no fields, no ID and no serialization. It provides only a constructor.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    [Serializable]
    public class PacketSyncGuildAttr
    {
        public PacketSyncGuildAttr() { }
    }


    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    [Serializable]
    public class S2CGuildDesc
    {
        public int ID = (int)PACKET.PACKET_S2C_GUILD_DESC;

        public string Desc;

        public S2CGuildDesc() { }
        public void Deserialize(ref byte[] data, int position)
        {
            using (MemoryStream stm = new MemoryStream(data, position, data.Length - position))
            {
                using (BinaryReader r = new BinaryReader(stm))
                {
                    // The do-while reads at least one character and stops at the first zero, which
                    // it does not keep. An immediate zero gives an empty Desc, and a missing zero
                    // makes ReadChar throw EndOfStreamException at the end of the buffer.
                    List<char> ar1 = new List<char>();
                    char value;
                    do
                    {
                        value = r.ReadChar();
                        if (value != '\0') ar1.Add(value);
                    } while (value != '\0');
                    Desc = new string(ar1.ToArray());
                    Debug.Log("Desc = " + Desc);
                }
            }
        }
    }


    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    [Serializable]
    public class S2CGuildNameHeadPos
    {
        public int ID = (int)PACKET.PACKET_S2C_GUILD_NAME_HEAD_POS;

        public string Name;

        [MarshalAs(UnmanagedType.I4)]
        public int Head;

        [MarshalAs(UnmanagedType.I4)]
        public int PosId;

        public S2CGuildNameHeadPos() { }

        public void Deserialize(ref byte[] data, int position)
        {
            using (MemoryStream stm = new MemoryStream(data, position, data.Length - position))
            {
                using (BinaryReader r = new BinaryReader(stm))
                {
                    // The name comes first as zero-terminated UTF-8, so Head and PosId start right
                    // after its terminator, each as an Int32.
                    List<char> ar1 = new List<char>();
                    char value;
                    value = r.ReadChar();
                    while (value != '\0')
                    {
                        ar1.Add(value);
                        value = r.ReadChar();
                    }

                    Name = new string(ar1.ToArray());
                    Debug.Log("S2CGuildNameHeadPos Name = " + Name);
                    Head = r.ReadInt32();
                    Debug.Log("S2CGuildNameHeadPos Head = " + Head);
                    PosId = r.ReadInt32();
                    Debug.Log("S2CGuildNameHeadPos PosId = " + PosId);
                }
            }
        }

    }

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    [Serializable]
    public class C2SChat
    {
        public int ID = (int)PACKET.PACKET_C2S_CHAT;

        [MarshalAs(UnmanagedType.I4)]
        public int Type;

        [MarshalAs(UnmanagedType.I4)]
        public int PlayerId;

        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 1024)]
        public byte[] Msg;

        public C2SChat(int type, int playerId, string msg)
        {
            // Type, PlayerId, then the message as UTF-8 plus a zero byte, sent in that order by
            // Serialize. The 1024 in SizeConst does not limit the message.
            Type = type;
            PlayerId = playerId;
            byte[] a = Encoding.UTF8.GetBytes(msg);
            Msg = new byte[a.Length + 1];
            Array.Copy(a, 0, Msg, 0, a.Length);
        }

        public byte[] Serialize()
        {
            using (MemoryStream stm = new MemoryStream())
            {
                using (BinaryWriter w = new BinaryWriter(stm))
                {
                    // Example: the message "hi" gives 4 + 4 + 3 = 11 bytes.
                    w.Write(Type);
                    w.Write(PlayerId);
                    w.Write(Msg);
                }
                return stm.ToArray();
            }
        }
    }


    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    [Serializable]
    public class S2CChat
    {
        public int ID = (int)PACKET.PACKET_S2C_CHAT;

        [MarshalAs(UnmanagedType.U4)]
        public int PlayerId;

        public string Msg;

        public string HeadUrl;

        [MarshalAs(UnmanagedType.U4)]
        public int GuildHeadId;

        public string NickName;

        public S2CChat() { }

        public void Deserialize(ref byte[] data, int position)
        {
            using (MemoryStream stm = new MemoryStream(data, position, data.Length - position))
            {
                using (BinaryReader r = new BinaryReader(stm))
                {
                    // Read in order: an Int32 PlayerId, the message text, the head URL text, an
                    // Int32 GuildHeadId, and the nickname text. Each text ends at a zero
                    // character.
                    PlayerId = r.ReadInt32();

                    List<char> ar1 = new List<char>();
                    char value;
                    value = r.ReadChar();
                    while (value != '\0')
                    {
                        ar1.Add(value);
                        value = r.ReadChar();
                    }
                    Msg = new string(ar1.ToArray());

                    List<char> ar2 = new List<char>();
                    value = r.ReadChar();
                    while (value != '\0')
                    {
                        ar2.Add(value);
                        value = r.ReadChar();
                    }
                    HeadUrl = new string(ar2.ToArray());

                    // This Int32 sits between two strings, so it can be read only after the head
                    // URL's terminator has been consumed.
                    GuildHeadId = r.ReadInt32();

                    List<char> ar3 = new List<char>();
                    value = r.ReadChar();
                    while (value != '\0')
                    {
                        ar3.Add(value);
                        value = r.ReadChar();
                    }
                    NickName = new string(ar3.ToArray());
                }
            }
        }

    }


    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    [Serializable]
    public class S2CNotifyMsg
    {
        public int ID = (int)PACKET.PACKET_S2C_NOTIFY_MSG;

        [MarshalAs(UnmanagedType.I1)]
        public byte Type;

        public string Msg;

        public S2CNotifyMsg() { }
        public void Deserialize(ref byte[] data, int position)
        {
            using (MemoryStream stm = new MemoryStream(data, position, data.Length - position))
            {
                using (BinaryReader r = new BinaryReader(stm))
                {
                    // A type byte, then zero-terminated message text.
                    Type = r.ReadByte();

                    List<char> ar1 = new List<char>();
                    char value;
                    value = r.ReadChar();
                    while (value != '\0')
                    {
                        ar1.Add(value);
                        value = r.ReadChar();
                    }
                    Msg = new string(ar1.ToArray());
                }
            }
        }
    }


    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    [Serializable]
    public class AddMailPacket
    {
        public int ID = (int)PACKET.PACKET_ADD_MAIL;
        /// <summary>
        /// Created together with the packet, so Deserialize fills an existing MailInfo rather than
        /// creating a new one.
        /// </summary>
        public Def.MailInfo Info = new Def.MailInfo();

        public AddMailPacket()
        {
        }

        public void Deserialize(ref byte[] data, int position)
        {
            using (MemoryStream stm = new MemoryStream(data, position, data.Length - position))
            {
                using (BinaryReader r = new BinaryReader(stm))
                {
                    // Uses the same record layout as one entry of PacketSyncMail, without the
                    // leading count.
                    int id = r.ReadInt32();
                    byte type = r.ReadByte();
                    ulong time = r.ReadUInt64();
                    List<char> charray = new List<char>();
                    char value = r.ReadChar();
                    while (value != '\0')
                    {
                        charray.Add(value);
                        value = r.ReadChar();
                    }
                    string a = new string(charray.ToArray());

                    Info.Deserialize(id, type, time, a);
                }
            }
        }
    }

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    [Serializable]
    public class DelMailPacket
    {
        public int ID = (int)PACKET.PACKET_DEL_MAIL;

        /// <summary>
        /// Private and set only by the constructor, so the id to delete is fixed when the packet is
        /// built.
        /// </summary>
        [MarshalAs(UnmanagedType.I4)]
        private int Id;

        public DelMailPacket(int id)
        {
            Id = id;
        }

        public byte[] Serialize()
        {
            using (MemoryStream stm = new MemoryStream())
            {
                using (BinaryWriter w = new BinaryWriter(stm))
                {
                    // The payload is the mail id, 4 bytes.
                    w.Write(Id);
                }
                return stm.ToArray();
            }
        }


    }

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    [Serializable]
    public class DelMailResultPacket
    {
        public int ID = (int)PACKET.PACKET_DEL_MAIL_RESULT;

        public int Id;

        public DelMailResultPacket()
        {
        }

        public void Deserialize(ref byte[] data, int position)
        {
            using (MemoryStream stm = new MemoryStream(data, position, data.Length - position))
            {
                using (BinaryReader r = new BinaryReader(stm))
                {
                    // The payload is the Int32 id of the deleted mail.
                    this.Id = r.ReadInt32();
                }
            }
        }
    }



    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    [Serializable]
    public class C2SSingleData
    {
        public int ID = (int)PACKET.PACKET_C2S_SINGLE_DATA;

        [MarshalAs(UnmanagedType.I4)]
        public int Type;

        [MarshalAs(UnmanagedType.I4)]
        public int MatchId;

        [MarshalAs(UnmanagedType.I4)]
        public int Score;

        [MarshalAs(UnmanagedType.I4)]
        public int IsWin;

        public C2SSingleData(int type, int matchId, int score, bool isWin)
        {
            Type = type;
            MatchId = matchId;
            Score = score;
            // The bool is sent as an Int32 holding 1 or 0, so all four fields are 4 bytes wide and
            // the payload is 16 bytes.
            if(isWin)
            {
                IsWin = 1;
            }
            else
            {
                IsWin = 0;
            }
        }

        public byte[] Serialize()
        {
            using (MemoryStream stm = new MemoryStream())
            {
                using (BinaryWriter w = new BinaryWriter(stm))
                {
                    w.Write(Type);
                    w.Write(MatchId);
                    w.Write(Score);
                    w.Write(IsWin);
                }
                return stm.ToArray();
            }
        }
    }

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    [Serializable]
    public class C2SAskGuildWar
    {
        public int ID = (int)PACKET.PACKET_C2S_ASK_GUILD_BOSS;

        public Def.BattleTypeInfo PKType;

        public Def.TmpData TD;

        public C2SAskGuildWar() { }

        public byte[] Serialize()
        {
            using (MemoryStream stm = new MemoryStream())
            {
                using (BinaryWriter w = new BinaryWriter(stm))
                {
                    // Writes the three PKType fields, then the five TD fields, in this order. The
                    // width of each comes from its declared type in Def, which picks the
                    // BinaryWriter overload.
                    w.Write(PKType.Type);
                    w.Write(PKType.Min);
                    w.Write(PKType.Max);
                    w.Write(TD.Subject);
                    w.Write(TD.Version);
                    w.Write(TD.Grade);
                    w.Write(TD.Chapter);
                    w.Write(TD.ClassIdx);
                }
                return stm.ToArray();
            }
        }
    }

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    [Serializable]
    public class C2SGuildBossRank
    {
        public int ID = (int)PACKET.PACKET_C2S_GUILD_BOSS_RANK;

        [MarshalAs(UnmanagedType.I4)]
        public int warID;

        [MarshalAs(UnmanagedType.I4)]
        public int type;

        public C2SGuildBossRank(int id, int rankType)
        {
            warID = id;
            type = rankType;
        }

        public byte[] Serialize()
        {
            using (MemoryStream stm = new MemoryStream())
            {
                using (BinaryWriter w = new BinaryWriter(stm))
                {
                    // warID then type, 8 bytes.
                    w.Write(warID);
                    w.Write(type);
                }
                return stm.ToArray();
            }
        }
    }

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    [Serializable]
    public class S2CGuildBossRank
    {
        public int ID = (int)PACKET.PACKET_S2C_GUILD_BOSS_RANK;

        [MarshalAs(UnmanagedType.I4)]
        public int warID;

        [MarshalAs(UnmanagedType.I4)]
        public int type;

        public List<Def.GuildRankInfo> rankInfos = new List<Def.GuildRankInfo>();
        public Def.GuildRankInfo myselfInfo;

        public S2CGuildBossRank() { }

        public void Deserialize(ref byte[] data, int position)
        {
            using (MemoryStream stm = new MemoryStream(data, position, data.Length - position))
            {
                using (BinaryReader r = new BinaryReader(stm))
                {
                    // No error leaves this method. The inner blocks log and carry on, and the
                    // outer block logs any failure inside the record loop. If the header read
                    // fails, warID and type keep their previous values.
                    try
                    {
                        try
                        {
                            this.warID = r.ReadInt32();
                            this.type = r.ReadInt32();

                            Debug.Log("warID is " + this.warID.ToString());
                            Debug.Log("type is " + this.type.ToString());
                        }
                        catch (Exception e)
                        {
                            Debug.Log("while read warID and type e.message is " + e.Message);
                        }

                        // Starts at 0, so if the count cannot be read the loop below runs no
                        // times.
                        int rankInfoSize = 0;
                        try
                        {
                            rankInfoSize = r.ReadInt32();
                            Debug.Log("rankInfoSize is " + rankInfoSize.ToString());
                        }
                        catch (Exception e)
                        {
                            Debug.Log("while read rankInfoSize e.message is " + e.Message);
                        }

                        // Each record is an Int32 user id, an Int32 rank id, one UTF-8 character,
                        // an Int64 score, a zero-terminated nickname and a zero-terminated head
                        // URL. If a record fails partway, the outer catch ends the loop: that
                        // record is dropped, and the records added before it stay in rankInfos.
                        for (int i = 0; i < rankInfoSize; ++i)
                        {
                            Debug.Log("idx is" + i.ToString());
                            int userID = r.ReadInt32();
                            Debug.Log("useID is" + userID);

                            int rankID = r.ReadInt32();
                            Debug.Log("rankID is" + rankID);

                            // ReadChar consumes one UTF-8 character: a single byte for ASCII, more
                            // for other characters.
                            char a = r.ReadChar();
                            Debug.Log("agency is" + a);

                            long score = r.ReadInt64();
                            Debug.Log("score is" + score);

                            List<char> ar1 = new List<char>();
                            char value;
                            value = r.ReadChar();
                            while (value != '\0')
                            {
                                ar1.Add(value);
                                value = r.ReadChar();
                            }
                            string nickName = new string(ar1.ToArray());
                            Debug.Log("nickname is" + nickName);


                            List<char> ar2 = new List<char>();
                            char value1;
                            value1 = r.ReadChar();
                            while (value1 != '\0')
                            {
                                ar2.Add(value1);
                                value1 = r.ReadChar();
                            }
                            string headurl = new string(ar2.ToArray());
                            Debug.Log("headurl is" + headurl);

                            // A record is added only after all six fields have been read, so
                            // rankInfos never holds a half-read entry.
                            rankInfos.Add(new Def.GuildRankInfo(userID, rankID, a, score, nickName, headurl));
                        }


                    }
                    catch (Exception e)
                    {
                        Debug.Log("ReadPacket e.message is " + e.Message);
                    }
                }
            }
        }
    }


    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    [Serializable]
    public class C2SActivityListInfo
    {
        public int ID = (int)PACKET.PACKET_C2S_ACTIVITY_LIST;

        /// <summary>
        /// Holds only its id. It has no payload and no Serialize.
        /// </summary>
        public C2SActivityListInfo() { }
    }

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    [Serializable]
    public class S2CActivityListInfo
    {
        public int ID = (int)PACKET.PACKET_S2C_ACTIVITY_LIST;

        public List<int> ActivityIds = new List<int>();

        public S2CActivityListInfo() { }

        public void Deserialize(ref byte[] data, int position)
        {
            using (MemoryStream stm = new MemoryStream(data, position, data.Length - position))
            {
                using (BinaryReader r = new BinaryReader(stm))
                {
                    // An Int32 count, then that many Int32 activity ids, appended to ActivityIds.
                    // A count of 0 adds nothing, and repeated calls accumulate.
                    int actcnt = r.ReadInt32();
                    for (int i = 0; i < actcnt; ++i)
                    {
                        int activityid = r.ReadInt32();
                        ActivityIds.Add(activityid);
                    }
                }
            }
        }
    }


    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    [Serializable]
    public class C2SActivityDraw
    {
        public int ID = (int)PACKET.PACKET_C2S_ACTIVITY_DRAW;

        [MarshalAs(UnmanagedType.I4)]
        public int activityID;

        [MarshalAs(UnmanagedType.I4)]
        public int rankIndex;

        public C2SActivityDraw(int activityId, int rankIdx)
        {
            activityID = activityId;
            rankIndex = rankIdx;
        }

        public byte[] Serialize()
        {
            using (MemoryStream stm = new MemoryStream())
            {
                using (BinaryWriter w = new BinaryWriter(stm))
                {
                    w.Write(activityID);
                    w.Write(rankIndex);
                }
                return stm.ToArray();
            }
        }
    }

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    [Serializable]
    public class S2CActivityDraw
    {
        public int ID = (int)PACKET.PACKET_S2C_ACTIVITY_DRAW;

        public S2CActivityDraw() { }

    }


    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    [Serializable]
    public class S2CHaveNews
    {
        public int ID = (int)PACKET.PACKET_S2C_HAVE_NEWS;

        [MarshalAs(UnmanagedType.I4)]
        public int type;

        public S2CHaveNews() { }

        public void Deserialize(ref byte[] data, int position)
        {
            using (MemoryStream stm = new MemoryStream(data, position, data.Length - position))
            {
                using (BinaryReader r = new BinaryReader(stm))
                {
                    // The payload is one Int32 type.
                    type = r.ReadInt32();
                }
            }
        }
    }



    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    [Serializable]
    public class C2SInNameBrand
    {
        public int ID = (int)PACKET.PACKET_C2S_IN_NAMEBRAND;

        public byte Subject;
        public byte Version;
        public byte Grade;
        public byte Chapter;

        public C2SInNameBrand(byte subject, byte version, byte grade, byte chapter)
        {
            Subject = subject;
            Version = version;
            Grade = grade;
            Chapter = chapter;
        }

        public byte[] Serialize()
        {
            using (MemoryStream stm = new MemoryStream())
            {
                using (BinaryWriter w = new BinaryWriter(stm))
                {
                    // Four single bytes, 4 in all. Deserialize reads the same four in the same
                    // order, so an instance can parse its own output.
                    w.Write(Subject);
                    w.Write(Version);
                    w.Write(Grade);
                    w.Write(Chapter);
                }
                return stm.ToArray();
            }
        }

        public void Deserialize(ref byte[] data, int position)
        {
            using (MemoryStream stm = new MemoryStream(data, position, data.Length - position))
            {
                using (BinaryReader r = new BinaryReader(stm))
                {
                    Subject = r.ReadByte();
                    Debug.Log("C2SInNameBrand Subject = " + Subject);
                    Version = r.ReadByte();
                    Debug.Log("C2SInNameBrand Subject = " + Version);
                    Grade = r.ReadByte();
                    Debug.Log("C2SInNameBrand Subject = " + Grade);
                    Chapter = r.ReadByte();
                    Debug.Log("C2SInNameBrand Subject = " + Chapter);
                }
            }
        }
    }

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    [Serializable]
    public class AskBattlePKPacket
    {
        public int ID = (int)PACKET.PACKET_ASKPK;

        public int TargetServerId;

        public Def.BattleTypeInfo PKType;
        public Def.TmpData TD;

        public AskBattlePKPacket()
        {
        }

        public byte[] Serialize()
        {
            using (MemoryStream stm = new MemoryStream())
            {
                using (BinaryWriter w = new BinaryWriter(stm))
                {
                    // TargetServerId first, then the same PKType and TD fields, in the same order,
                    // that C2SAskGuildWar writes.
                    w.Write(TargetServerId);
                    w.Write(PKType.Type);
                    w.Write(PKType.Min);
                    w.Write(PKType.Max);
                    w.Write(TD.Subject);
                    w.Write(TD.Version);
                    w.Write(TD.Grade);
                    w.Write(TD.Chapter);
                    w.Write(TD.ClassIdx);
                }
                return stm.ToArray();
            }
        }
    }

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    [Serializable]
    public class BattlePKResultPacket
    {
        public int ID = (int)PACKET.PACKET_ASKPKRESULT;

        public string Name;
        public string Head;
        public byte Agency;
        public byte Robot;

        public int Result;

        /// <summary>
        /// Names for Result values. INVALID is -1 and ERROR is 0, and the rest count up from there,
        /// so SUCCESS is 1, TARGET_IS_MYSELF is 8 and COUNT is 9. Deserialize stores the raw Int32
        /// without checking it against this range.
        /// </summary>
        public enum RETURN_CODE
        {
            RETURN_CODE_INVALID = -1,
            RETURN_CODE_ERROR = 0,
            RETURN_CODE_SUCCESS,
            RETURN_CODE_ALREADY_IN_BATTLE,
            RETURN_CODE_TARGET_ALREADY_IN_BATTLE,
            RETURN_CODE_TARGET_IS_NULL,
            RETURN_CODE_DISAGRESS,
            RETURN_CODE_TARGET_IN_PERPARE,
            RETURN_CODE_IN_PERPARE,
            RETURN_CODE_TARGET_IS_MYSELF,
            RETURN_CODE_COUNT,
        }

        public BattlePKResultPacket()
        {
        }

        public void Deserialize(ref byte[] data, int position)
        {
            using (MemoryStream stm = new MemoryStream(data, position, data.Length - position))
            {
                using (BinaryReader r = new BinaryReader(stm))
                {
                    // The layout is a zero-terminated name, a zero-terminated head, the Agency
                    // byte, the Robot byte, and then the Int32 Result.
                    List<char> ar1 = new List<char>();
                    char value;
                    value = r.ReadChar();
                    while (value != '\0')
                    {
                        ar1.Add(value);
                        value = r.ReadChar();
                    }
                    Name = new string(ar1.ToArray());
                    Debug.Log("Name = " + Name);
                    List<char> ar2 = new List<char>();
                    value = r.ReadChar();
                    while (value != '\0')
                    {
                        ar2.Add(value);
                        value = r.ReadChar();
                    }
                    Head = new string(ar2.ToArray());
                    Debug.Log("Head = " + Head);
                    Agency = r.ReadByte();
                    Debug.Log("Agency = " + Agency);
                    Robot = r.ReadByte();
                    Debug.Log("Robot = " + Robot);
                    Result = r.ReadInt32();
                    Debug.Log("Result = " + Result);
                }
            }
        }
    }



    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    [Serializable]
    public class PKStepPacket
    {
        public int ID = (int)PACKET.PACKET_PKSTEP;

        public byte MySelf;
        /// <summary>
        /// Both AnswerInfo objects exist from construction, so Deserialize sets their fields in
        /// place instead of creating new ones.
        /// </summary>
        public Def.AnswerInfo Info = new Def.AnswerInfo();
        public Def.AnswerInfo Info1 = new Def.AnswerInfo();

        public PKStepPacket()
        {
        }

        public void Deserialize(ref byte[] data, int position)
        {
            using (MemoryStream stm = new MemoryStream(data, position, data.Length - position))
            {
                using (BinaryReader r = new BinaryReader(stm))
                {
                    // 25 bytes: the MySelf byte, then three Int32 values for Info and three for
                    // Info1, in Param1 to Param3 order.
                    MySelf = r.ReadByte();
                    Info.Param1 = r.ReadInt32();
                    Info.Param2 = r.ReadInt32();
                    Info.Param3 = r.ReadInt32();
                    Info1.Param1 = r.ReadInt32();
                    Info1.Param2 = r.ReadInt32();
                    Info1.Param3 = r.ReadInt32();
                }
            }
        }
    }

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    [Serializable]
    public class PKAnswerPacket
    {
        public int ID = (int)PACKET.PACKET_ANSWER;
        public Def.AnswerInfo Info = new Def.AnswerInfo();

        public PKAnswerPacket()
        {
        }

        public byte[] Serialize()
        {
            using (MemoryStream stm = new MemoryStream())
            {
                using (BinaryWriter w = new BinaryWriter(stm))
                {
                    // Writes the byte array returned by Def.AnswerInfo.Serialize as raw bytes, so
                    // the payload layout is whatever that method produces.
                    w.Write(Info.Serialize());
                }
                return stm.ToArray();
            }
        }
    }

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    [Serializable]
    public class PKEndPacket
    {
        public int ID = (int)PACKET.PACKET_PKEND;

        public byte firstIsMyself;
        public byte success;
        public byte success1;
        public int time;
        public int time1;
        public int blood;
        public int blood1;

        public PKEndPacket()
        {
        }

        public void Deserialize(ref byte[] data, int position)
        {
            using (MemoryStream stm = new MemoryStream(data, position, data.Length - position))
            {
                using (BinaryReader r = new BinaryReader(stm))
                {
                    // 19 bytes: three single bytes, then four Int32 values in the order time,
                    // time1, blood, blood1. Each value is logged as it is read.
                    firstIsMyself = r.ReadByte();
                    Debug.Log("firstIsMyself = " + firstIsMyself);
                    success = r.ReadByte();
                    Debug.Log("success = " + success);
                    success1 = r.ReadByte();
                    Debug.Log("success1 = " + success1);
                    time = r.ReadInt32();
                    Debug.Log("time = " + time);
                    time1 = r.ReadInt32();
                    Debug.Log("time1 = " + time1);
                    blood = r.ReadInt32();
                    Debug.Log("blood = " + blood);
                    blood1 = r.ReadInt32();
                    Debug.Log("blood1 = " + blood1);
                }
            }
        }
    }

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    [Serializable]
    public class C2SOutNameBrand
    {
        public int ID = (int)PACKET.PACKET_C2S_OUT_NAMEBRAND;

        public C2SOutNameBrand() { }

        public byte[] Serialize()
        {
            using (MemoryStream stm = new MemoryStream())
            {
                // Nothing is written, so Serialize returns a zero-length array.
                using (BinaryWriter w = new BinaryWriter(stm))
                {
                }
                return stm.ToArray();
            }
        }
    }

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    [Serializable]
    public class C2SAskVigorResult
    {
        public int ID = (int)PACKET.PACKET_C2S_ASK_VIGOR_RESULT;

        [MarshalAs(UnmanagedType.I4)]
        public int result;

        [MarshalAs(UnmanagedType.I4)]
        public int askerID;

        public C2SAskVigorResult(int askerid, int askresult)
        {
            askerID = askerid;
            result = askresult;
        }

        public byte[] Serialize()
        {
            using (MemoryStream stm = new MemoryStream())
            {
                using (BinaryWriter w = new BinaryWriter(stm))
                {
                    // The constructor takes the asker first, but the wire order is result then
                    // askerID, 8 bytes in all.
                    w.Write(result);
                    w.Write(askerID);
                }
                return stm.ToArray();
            }
        }
    }

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    [Serializable]
    public class C2SGiveVigor
    {
        public int ID = (int)PACKET.PACKET_C2S_GIVE_VIGOR;
        public int TargetId;

        /// <summary>
        /// TargetId is not set here, so it is 0 unless assigned before Serialize.
        /// </summary>
        public C2SGiveVigor()
        {
        }

        public byte[] Serialize()
        {
            using (MemoryStream stm = new MemoryStream())
            {
                using (BinaryWriter w = new BinaryWriter(stm))
                {
                    w.Write(TargetId);
                }
                return stm.ToArray();
            }
        }
    }

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    [Serializable]
    public class C2SAskRecord
    {
        public int ID = (int)PACKET.PACKET_C2S_ASK_RECORD;

        public byte Flag;
        public C2SAskRecord()
        {
        }

        public byte[] Serialize()
        {
            using (MemoryStream stm = new MemoryStream())
            {
                using (BinaryWriter w = new BinaryWriter(stm))
                {
                    // The payload is the single Flag byte.
                    w.Write(Flag);
                }
                return stm.ToArray();
            }
        }
    }

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    [Serializable]
    public class S2CRetRecord
    {
        public int ID = (int)PACKET.PACKET_S2C_RET_RECORD;

        public List<Def.Record> Records = new List<Def.Record>();

        public S2CRetRecord()
        {
        }

        public void Deserialize(ref byte[] data, int position)
        {
            using (MemoryStream stm = new MemoryStream(data, position, data.Length - position))
            {
                using (BinaryReader r = new BinaryReader(stm))
                {
                    // An Int32 count, then one Int32 per record. Only TargetID is filled on each
                    // Def.Record, and records accumulate across repeated calls.
                    int size = r.ReadInt32();
                    Debug.Log("records size = " + size);
                    for (int i = 0; i < size; ++i)
                    {
                        int id = r.ReadInt32();
                        Debug.Log("id = " + id);
                        Def.Record info = new Def.Record();
                        info.TargetID = id;
                        Records.Add(info);
                    }
                }
            }
        }
    }


    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    [Serializable]
    public class C2SGetRecordCount
    {
        public int ID = (int)PACKET.PACKET_C2S_GET_RECORD_COUNT;

        public byte Type;
        public C2SGetRecordCount()
        {
        }

        public byte[] Serialize()
        {
            using (MemoryStream stm = new MemoryStream())
            {
                using (BinaryWriter w = new BinaryWriter(stm))
                {
                    // The payload is the single Type byte.
                    w.Write(Type);
                }
                return stm.ToArray();
            }
        }
    }

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    [Serializable]
    public class S2CGetRecordCount
    {
        public int ID = (int)PACKET.PACKET_S2C_GET_RECORD_COUNT;

        public int Count;

        public S2CGetRecordCount()
        {
        }

        public void Deserialize(ref byte[] data, int position)
        {
            using (MemoryStream stm = new MemoryStream(data, position, data.Length - position))
            {
                using (BinaryReader r = new BinaryReader(stm))
                {
                    // The payload is one Int32 count.
                    Count = r.ReadInt32();
                    Debug.Log("Count = " + Count);
                }
            }
        }
    }
}
