/*
 * Holds guild client state and fills it from server data. Guild lists arrive as LitJson arrays and
 * are rebuilt into dictionaries keyed by guild ID, while single-guild packets and member packets
 * update objects in place. DeserializeGuilds and DeserializeGuildMembers clear the dictionary they
 * are given before refilling it, so callers pass the one they want replaced, such as CacheGuilds
 * or SearchGuildMembers. DeserializeGuild only edits an entry that must already be in the
 * dictionary, so a list load has to come first.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

using LitJson;

using static Def;
using static Packet;

public class MainModel : MonoBehaviour
{
    public Dictionary<int, GuildData> CacheGuilds = new Dictionary<int, GuildData>();
    //获取到的搜索结果列表
    public Dictionary<int, GuildData> SearchGuilds = new Dictionary<int, GuildData>();
    public Dictionary<int, SGuildMemberInfo> CacheGuildMembers = new Dictionary<int, SGuildMemberInfo>();
    //获取到当前点击学团的成员信息
    public Dictionary<int, SGuildMemberInfo> SearchGuildMembers = new Dictionary<int, SGuildMemberInfo>();
    public GuildData UserGuild = new GuildData();
    //用户当前正所在的缓存学团ID
    public int CacheGuildID { get; set; }

    public Dictionary<int, SGuildMemberInfo> UserGuildMembers = new Dictionary<int, SGuildMemberInfo>();

    //记录
    public List<Record> Records = new List<Record>();

    /// <summary>
    /// Each array element must have the keys id, name, exp, head, gold, diamond, number, maxMember
    /// and sum; head feeds Icon and sum feeds Awards. If two elements share an id, Dictionary.Add
    /// throws, and the guilds added before it stay in the dictionary.
    /// </summary>
    public void DeserializeGuilds( JsonData result, Dictionary<int, GuildData> guilds)
    {
        guilds.Clear();
        for (int i = 0; i < result.Count; ++i)
        {
            GuildData guild = new GuildData();
            guild.Id = (int)result[i]["id"];
            guild.Name = (string)result[i]["name"];
            guild.Exp = (int)result[i]["exp"];
            guild.Icon = (int)result[i]["head"];
            guild.Gold = (int)result[i]["gold"];
            guild.Diamond = (int)result[i]["diamond"];
            guild.CurrentMembers = (int)result[i]["number"];
            guild.MaxMembers = (int)result[i]["maxMember"];
            guild.Awards = (int)result[i]["sum"];

            guilds.Add(guild.Id, guild);
        }
    }

    /// <summary>
    /// Copies every packet field except the award count onto the existing UserGuild object in
    /// place, so other references to that object see the new values. A null UserGuild is only
    /// logged and left null.
    /// </summary>
    public void DeserializeUserGuild(SGuildInfo info)
    {
        if (UserGuild == null)
        {
            Debug.Log("user guild is null");
            return;
        }

        UserGuild.Id = info.id;
        UserGuild.Name = info.name;
        UserGuild.Exp = info.exp;
        UserGuild.Icon = info.head;
        UserGuild.Gold = info.gold;
        UserGuild.Diamond = info.diamond;
        UserGuild.CurrentMembers = info.members;
        UserGuild.MaxMembers = info.maxMembers;
        UserGuild.Desc = info.desc;
        Debug.Log("info.desc = " + info.desc);

        UserGuild.Pos = info.pos;
    }

    /// <summary>
    /// Indexing with info.id throws KeyNotFoundException when the guild is not already present, so
    /// this only refreshes guilds that were loaded earlier, for example by DeserializeGuilds.
    /// </summary>
    public void DeserializeGuild(SGuildInfo info, Dictionary<int, GuildData> guilds)
    {
        guilds[info.id].Id = info.id;
        guilds[info.id].Name = info.name;
        guilds[info.id].Exp = info.exp;
        guilds[info.id].Icon = info.head;
        guilds[info.id].Gold = info.gold;
        guilds[info.id].Diamond = info.diamond;
        guilds[info.id].CurrentMembers = info.members;
        guilds[info.id].MaxMembers = info.maxMembers;
        guilds[info.id].Desc = info.desc;
        guilds[info.id].Pos = info.pos;

    }

    /// <summary>
    /// Three passes add members by power: the first CEO found, because the loop breaks after it,
    /// then every deputy, then every ordinary member. Members with any other power are dropped. A
    /// member ID that appears twice in the packet makes Add throw.
    /// </summary>
    public void DeserializeGuildMembers(S2CGuildMembers packet, ref Dictionary<int, SGuildMemberInfo> members)
    {
        Debug.Log("packet members count = " + packet.Members.Count);
        members.Clear();
        //add ceo
        for (int i = 0; i < packet.Members.Count; ++i)
        {
            if (packet.Members[i].Power == (int)Def.GuildPower.CEO)
            {
                members.Add(packet.Members[i].Id, packet.Members[i]);
                Debug.Log("ceo");
                break;
            }
        }

        //add manager
        for (int i = 0; i < packet.Members.Count; ++i)
        {
            if (packet.Members[i].Power == (int)Def.GuildPower.DeputyCEO)
            {
                members.Add(packet.Members[i].Id, packet.Members[i]);
                Debug.Log("manager");
            }
        }

        //add normal member
        for (int i = 0; i < packet.Members.Count; ++i)
        {
            if (packet.Members[i].Power == (int)Def.GuildPower.Member)
            {
                members.Add(packet.Members[i].Id, packet.Members[i]);
                Debug.Log("normal");
            }
        }

    }
}
