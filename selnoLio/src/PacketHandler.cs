/*
 * Routes server packets to per-command handlers and turns each payload into client-side effects.
 * The constructor fills a table that maps each packet command to a handler method, and Process
 * looks up the command and calls the matching handler with the raw bytes. Most handlers build a
 * typed packet object, deserialize it from offset 0, and then either broadcast it through
 * Messenger under an event name or enqueue a closure on GameManager.ExecuteOnMainThread that
 * pushes the data into a manager or into the user data. Handler return values are always 0, and
 * Process discards them.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using static Def;

public class PacketHandler {

    /// <summary>
    /// Signature shared by every handler: the raw payload is passed by ref and an int status comes
    /// back, which the handlers here always set to 0.
    /// </summary>
    public delegate int ProcessPacket(ref byte[] data);
    /// <summary>
    /// Keys are boxed enums, so a lookup matches only a key of the same enum type and value; a
    /// Packet.PACKET value never matches another enum's member that has the same number.
    /// </summary>
    public Dictionary<Enum, ProcessPacket> handlers = new Dictionary<Enum, ProcessPacket>();
	/// <summary>
	/// Registration runs in the constructor, so the table is complete before the first Process
	/// call.
	/// </summary>
	public PacketHandler () {
        registerHandlers();
	}

    /// <summary>
    /// Entry point for each received packet: the lookup selects at most one handler, so for example
    /// PACKET_PKEND runs receivePKEnd. The handler's return value is ignored.
    /// </summary>
    public void Process(Packet.PACKET cmd, ref byte[] data)
    {
        Debug.Log("Process cmd = " + cmd + " data length = " + data.Length);
        // An unregistered command only logs a message, and the payload is dropped.
        if (handlers.ContainsKey(cmd))
        {
            handlers[cmd].Invoke(ref data);
        }
        else
        {
            Debug.Log("no such cmd process handlers " + cmd);
        }
        
    }

    /// <summary>
    /// Dictionary.Add throws ArgumentException on a duplicate key, so registering the same command
    /// twice makes the constructor throw. Each command therefore maps to exactly one handler.
    /// </summary>
    void registerHandlers()
    {
        //*** system
        handlers.Add(Packet.PACKET.PACKET_ERROR, receiveError);
        handlers.Add(Packet.PACKET.PACKET_SUCCESS, receiveSuccess);
        handlers.Add(Packet.PACKET.PACKET_LOGINRESULT, receiveLoginResult);
        handlers.Add(Packet.PACKET.PACKET_SYNC_PLAYER_ATTR, syncAttr);
        handlers.Add(Packet.PACKET.PACKET_SYNC_PLAYER_ATTR64, syncAttr64);
        handlers.Add(Packet.PACKET.PACKET_SYNC_PLAYER_STRINGS, syncString);
        handlers.Add(Packet.PACKET.PACKET_SYNC_MONEY, syncMoney);
        handlers.Add(Packet.PACKET.PACKET_SYNC_EXTRA, syncExtra);
        handlers.Add(Packet.PACKET.PACKET_SYNC_PLAYER_TIME, syncTime);
        handlers.Add(Packet.PACKET.PACKET_SYNC_MAIL, syncMail);
       
        // chat
        handlers.Add(Packet.PACKET.PACKET_S2C_NOTIFY_MSG, receiveNotifyMsg);
        handlers.Add(Packet.PACKET.PACKET_S2C_CHAT,receiveChatMsg);
       
        // mail
        handlers.Add(Packet.PACKET.PACKET_ADD_MAIL, receiveMail);
        handlers.Add(Packet.PACKET.PACKET_S2C_HAVE_NEWS, getNewMail);

        // guild
        handlers.Add(Packet.PACKET.PACKET_S2C_GUILD_INFO, receiveGuildInfo);
        handlers.Add(Packet.PACKET.PACKET_S2C_MEMBER_LIST, receiveGuildMembers);
        handlers.Add(Packet.PACKET.PACKET_S2C_MEMBER_LIST_END, receiveGuildMembersEnd);
        handlers.Add(Packet.PACKET.PACKET_S2C_CREATE_GUILD, receiveCreateGuildResult);
        handlers.Add(Packet.PACKET.PACKET_S2C_LEAVE_GUILD, receiveLeaveGuildResult);
        handlers.Add(Packet.PACKET.PACKET_S2C_ENTER_GUILD, receiveEnterGuildResult);
        handlers.Add(Packet.PACKET.PACKET_S2C_GUILD_DISMISS, receiveGuildDismiss);
        handlers.Add(Packet.PACKET.PACKET_S2C_ADD_MEMBER, receiveAddMember);
        handlers.Add(Packet.PACKET.PACKET_S2C_DEL_MEMBER, receiveDelMember);
        handlers.Add(Packet.PACKET.PACKET_S2C_GUILD_NAME_HEAD_POS, receiveGuildInfoChange);
        handlers.Add(Packet.PACKET.PACKET_S2C_GUILD_DESC, receiveGuildDescChange);


        //Guild Boss
        handlers.Add(Packet.PACKET.PACKET_S2C_GUILD_BOSS_RANK, receiveGuildRegularRankList);

        // player PK
        handlers.Add(Packet.PACKET.PACKET_ASKPKRESULT, receiveAskPKResult);
        handlers.Add(Packet.PACKET.PACKET_PKSTEP, receivePKStep);
	    handlers.Add(Packet.PACKET.PACKET_PKEND, receivePKEnd);

        // activity
         handlers.Add(Packet.PACKET.PACKET_S2C_ACTIVITY_DRAW, receiveDrawActivity);
         handlers.Add(Packet.PACKET.PACKET_S2C_ACTIVITY_LIST, receiveDrawedActivityList);

        /*count*/
        handlers.Add(Packet.PACKET.PACKET_S2C_GET_RECORD_COUNT, receiveGetRecordCount);
        handlers.Add(Packet.PACKET.PACKET_S2C_RET_RECORD, receiveS2CRetRecord);
    }

    /// <summary>
    /// Reports a server error code. Most branches only log, but the vigor-claim limit also queues a
    /// call on MailManager.
    /// </summary>
    int receiveError(ref byte[] data)
    {
        Packet.ErrorPacket packet = new Packet.ErrorPacket();
        packet.Deserialize(ref data, 0);
        Debug.Log("code = " + packet.errorCode);
        if (packet.errorCode == (int)Def.ERROE_CODE.ERROR_CODE_GUILD_POWER_LIMIT)
        {
            Debug.Log("权限不足");
        }
        else if (packet.errorCode == (int)Def.ERROE_CODE.ERROR_CODE_ASK_VIGOR_ALREADY)
        {
            Debug.Log("已经索要过体力");
        }
        else if (packet.errorCode == (int)Def.ERROE_CODE.ERROR_GUILDWAR_CREATE_BATTLE_ERROR)
        {
            Debug.Log("创建学团战失败");
        }
        else if (packet.errorCode == (int)Def.ERROE_CODE.ERROR_SEND_VIGOR_MAX_PLAYERS)
        {
            Debug.Log("超过了每天最多5个");
        }
        else if (packet.errorCode == (int)Def.ERROE_CODE.ERROR_SEND_VIGOR_TARGET_SENDED)
        {
            Debug.Log("该玩家已经送过了");
        }
        else if (packet.errorCode == (int)Def.ERROE_CODE.ERROR_GET_VIGOR_MAX_COUNT)
        {
            Debug.Log("超过一天最多领取数量");
            // The manager call is queued rather than made here, so it runs whenever
            // ExecuteOnMainThread is drained, not inside Process.
            GameManager.ExecuteOnMainThread.Enqueue(() =>
                {
                    GameManager.Instance.MailManager.GetTooMutchVigor();
                }
            );
        }
        // The loop prints the code's enum name when the code falls in 0..ERROR_CODE_COUNT-1. For
        // example, errorCode 3 logs once when i is 3, and a negative code or one at or above the
        // count logs nothing here.
        for (int i = 0; i < (int)Def.ERROE_CODE.ERROR_CODE_COUNT; ++i)
        {
            if (i == packet.errorCode)
            {
                Debug.Log("Error Code is " + (Def.ERROE_CODE)i);
            }
        }
        return 0;
    }
    /// <summary>
    /// Translates a success code into a named Messenger event. The two vigor and sync-data codes
    /// only log, and any other code does nothing after the first log.
    /// </summary>
    int receiveSuccess(ref byte[] data)
    {
        Packet.SuccessPacket packet = new Packet.SuccessPacket();
        packet.Deserialize(ref data, 0);

        Debug.Log("packet.Code = " + packet.Code);

        if (packet.Code == (int)Def.SUCCESS_CODE.SUCCESS_CODE_CREATE_GUILD)
        {
            Messenger.Broadcast<Packet.SuccessPacket>("S2CCreateGuild", packet);
        }
        else if (packet.Code == (int)Def.SUCCESS_CODE.SUCCESS_CODE_GUILD_CHANGE_INFO)
        {
            Messenger.Broadcast<Packet.SuccessPacket>("S2CChangeGuildInfo", packet);
        }
        else if(packet.Code == (int)Def.SUCCESS_CODE.SUCCESS_CODE_GUILD_CHANGE_POWER)
        {
            Debug.Log("权限修改成功");
            Messenger.Broadcast<Packet.SuccessPacket>("S2CChangeGuildPower", packet);
        }
        else if (packet.Code == (int)Def.SUCCESS_CODE.SUCCESS_CODE_IN_NAMEBRAND)
        {
            Debug.Log("参加比赛成功");
            Messenger.Broadcast<Packet.SuccessPacket>("S2CInNameBrand", packet);
        }
        else if (packet.Code == (int)Def.SUCCESS_CODE.SUCCESS_CODE_OUT_NAMEBRAND)
        {
            Debug.Log("退出比赛成功");
            Messenger.Broadcast<Packet.SuccessPacket>("S2COutNameBrand", packet);
        }
        else if (packet.Code == (int)Def.SUCCESS_CODE.SUCCESS_CODE_UPDATE_VIGOR)
        {
            Debug.Log("修改体力成功");
        }
        else if (packet.Code == (int)Def.SUCCESS_CODE.SUCCESS_CODE_SYNC_DATA)
        {
            Debug.Log("修改用户数据成功");
        }
        return 0;
    }

    /// <summary>
    /// The notice text is only logged and goes to no listener.
    /// </summary>
    int receiveNotifyMsg(ref byte[] data)
    {
        Debug.Log("receive Notify Msg");
        Packet.S2CNotifyMsg packet = new Packet.S2CNotifyMsg();
        packet.Deserialize(ref data, 0);
        Debug.Log("Notify Content is" + packet.Msg);
        return 0;
    }

    /// <summary>
    /// Broadcasts the whole chat packet, so listeners of "S2CChat" read the nickname, text and
    /// player id from it.
    /// </summary>
    int receiveChatMsg(ref byte[] data)
    {
        Debug.Log("receive Chat Msg");
        Packet.S2CChat packet = new Packet.S2CChat();
        packet.Deserialize(ref data, 0);
        Debug.Log("Chat Msg From " + packet.NickName);
        Debug.Log("Chat Msg Content is" + packet.Msg);
        Debug.Log("Chat Msg Id " + packet.PlayerId);
        Messenger.Broadcast<Packet.S2CChat>("S2CChat", packet);
        return 0;
    }

    /// <summary>
    /// Login reply. The user ID is queued for storage whatever the result is, and the "LoginSocket"
    /// event fires only when result is non-zero.
    /// </summary>
    int receiveLoginResult(ref byte[] data)
    {
        Debug.Log("receiveLoginResult");       
        Packet.LoginPacketResult packet = new Packet.LoginPacketResult();
        packet.Deserialize(ref data, 0);
        Debug.Log("login result " + packet.result);
        Debug.Log("userid " + packet.userID);
        GameManager.ExecuteOnMainThread.Enqueue(() =>
            {
                GameManager.Instance.Data.UserData.ID = packet.userID;  
            }
        );
        
        if (packet.result != 0)
        {
            //正确
            Debug.Log("登录游戏服务器成功");
            // Broadcast is called directly in Process, so listeners run before the queued ID
            // assignment above has been drained.
            Messenger.Broadcast("LoginSocket");
        }
        return 0;
    }

    /// <summary>
    /// Returns 0 without reading the payload.
    /// </summary>
    int receiveMatchRoomPlayerList(ref byte[] data)
    {
        return 0;
    }

    int receiveMatchRoomPlayerListEnd(ref byte[] data)
    {
        return 0;
    }

    int receiveMatchRoomPlayerBattleStatues(ref byte[] data)
    {
		return 0;
    }

    int receiveAddPlayerInList(ref byte[] data)
    {
		return 0;
    }

    int receiveDelPlayerOutList(ref byte[] data)
    {
		return 0;
    }

    int askPKPlayerResult(ref byte[] data)
    {
		return 0;
    }

    int getPKStep(ref byte[] data)
    {
		return 0;
    }
    
    int getPKEnd(ref byte[] data)
    {
		return 0;
    }

    int receivePKAskTransmit(ref byte[] data)
    {
		return 0;
    }

    int receiveGuildWarBossInfo(ref byte[] data)
    {
        return 0;
    }

    int getRewardedListResult(ref byte[] data)
    {
        return 0;
    }

    int drawRewardResult(ref byte[] data)
    {
        return 0;
    }

    /// <summary>
    /// Queues the whole deserialized packet for MailManager, and the closure keeps this packet
    /// object alive until the queue runs.
    /// </summary>
    int receiveMail(ref byte[] data)
    {
        Debug.Log("receive Mail");
        Packet.AddMailPacket packet = new Packet.AddMailPacket();
        packet.Deserialize(ref data, 0);
        Debug.Log("Mail Content is" + packet.Info.Content);
        GameManager.ExecuteOnMainThread.Enqueue(() =>
            {
                GameManager.Instance.MailManager.RereceiveMail(packet);
            }
        );
        
        
        return 0;
    }

    /// <summary>
    /// Reads the deleted mail id and only logs it.
    /// </summary>
    int receiveDelMailResult(ref byte[] data)
    {
        Debug.Log("receive Del Mail Result");
        Packet.DelMailResultPacket packet = new Packet.DelMailResultPacket();
        packet.Deserialize(ref data, 0);
        Debug.Log("Del Mail Id is" + packet.Id);
        return 0;
    }

    /// <summary>
    /// Mail sync copies exactly MailSize entries, in order, into a fresh list. For example,
    /// MailSize 2 copies Mails[0] and Mails[1], and MailSize 0 queues an empty list.
    /// </summary>
    int syncMail(ref byte[] data)
    {
        Debug.Log("SyncMail");
        Packet.PacketSyncMail packet = new Packet.PacketSyncMail();
        packet.Deserialize(ref data, 0);
        List<Def.MailInfo> mails = new List<Def.MailInfo>();
        for(int i = 0; i < packet.MailSize; ++i )
        {
            mails.Add(packet.Mails[i]);
        }
        // The queued closure captures the new list rather than the packet.
        GameManager.ExecuteOnMainThread.Enqueue(() =>
            {
                GameManager.Instance.MailManager.SyncMails(mails);
            }
        );
         
        
        return 0;
    }

    int addMail(ref byte[] data)
    {
		return 0;
    }

    int getDelMailResult(ref byte[] data)
    {
		return 0;
    }

    /// <summary>
    /// The packet is deserialized, but only the payload-free "GetVigorMail" event is sent.
    /// </summary>
    int getNewMail(ref byte[] data)
    {
        Packet.S2CHaveNews packet = new Packet.S2CHaveNews();
        packet.Deserialize(ref data, 0);
        Messenger.Broadcast("GetVigorMail");
        return 0;
    }

    /// <summary>
    /// Attribute sync is deferred: UserData.SyncAttr receives the packet by ref when the
    /// main-thread queue runs it.
    /// </summary>
    int syncAttr(ref byte[] data)
    {
        Packet.PacketSyncPlayer packet = new Packet.PacketSyncPlayer();
        packet.Deserialize(ref data, 0);
        GameManager.ExecuteOnMainThread.Enqueue(() =>
            {
                GameManager.Instance.Data.UserData.SyncAttr(ref packet);  
            }
        );
        return 0;
    }
    
    /// <summary>
    /// 64-bit attributes are deserialized, and nothing further is done with them.
    /// </summary>
    int syncAttr64(ref byte[] data)
    {
        Packet.PacketSyncPlayer64 packet = new Packet.PacketSyncPlayer64();
        packet.Deserialize(ref data, 0);
        return 0;
    }
    
    /// <summary>
    /// Reads the login and logout times from the time-attribute set. Each value stays 0 unless its
    /// attribute is flagged.
    /// </summary>
    int syncTime(ref byte[] data)
    {
        Packet.PacketSyncTime packet = new Packet.PacketSyncTime();
        packet.Deserialize(ref data, 0);
               
        long loginTime = 0;
        long logoutTime = 0;
        Debug.Log("Sync time from server");
        if (packet.isSetAttr((int)DBdef.PLAYER_ATTR_TIME.PLAYER_ATTR_TIME_LOGIN))
        {
            loginTime = packet.GetAttr((int)DBdef.PLAYER_ATTR_TIME.PLAYER_ATTR_TIME_LOGIN);
        }
        if (packet.isSetAttr((int)DBdef.PLAYER_ATTR_TIME.PLAYER_ATTR_TIME_LOGOUT))
        {
            logoutTime = packet.GetAttr((int)DBdef.PLAYER_ATTR_TIME.PLAYER_ATTR_TIME_LOGOUT);
        }
        
        // Both times are stored only when both attributes are set. If only the login time arrives,
        // neither GameManager field changes. These two assignments happen directly, not through
        // the queue.
        if (packet.isSetAttr((int)DBdef.PLAYER_ATTR_TIME.PLAYER_ATTR_TIME_LOGOUT) && packet.isSetAttr((int)DBdef.PLAYER_ATTR_TIME.PLAYER_ATTR_TIME_LOGIN))
        {
            Debug.Log("loginTime = " + loginTime);
            Debug.Log("logoutTime = " + logoutTime);
            GameManager.Instance.LoginTime = loginTime;
            GameManager.Instance.LogoutTime = logoutTime;
        }
        return 0;
    }

    /// <summary>
    /// The string sync packet is deserialized and then dropped.
    /// </summary>
    int syncString(ref byte[] data)
    {
        Packet.PacketSyncStrings packet = new Packet.PacketSyncStrings();
        packet.Deserialize(ref data, 0);
        return 0;
    }

    /// <summary>
    /// Money sync mirrors syncAttr: the packet is handed by ref to UserData.SyncMoney on the queue.
    /// </summary>
    int syncMoney(ref byte[] data)
    {
        Packet.PacketSyncMoney packet = new Packet.PacketSyncMoney();
        packet.Deserialize(ref data, 0);

        GameManager.ExecuteOnMainThread.Enqueue(() =>
            {
                GameManager.Instance.Data.UserData.SyncMoney(ref packet);
            }
        );

     
        
        return 0;
    }

    /// <summary>
    /// Only extra slot 0 is checked, and its value is only logged.
    /// </summary>
    int syncExtra(ref byte[] data)
    {
        Packet.PacketSyncExtra packet = new Packet.PacketSyncExtra();
        packet.Deserialize(ref data, 0);
        Debug.Log("sync extra from server");
        if (packet.CheckExtra(0))
        {
            Debug.Log("Get Extra " + packet.GetExtra(0));
        }
        return 0;
    }

    /// <summary>
    /// Returns 0 without reading the payload.
    /// </summary>
    int syncBag(ref byte[] data)
    {
		return 0;
    }

    int updateVigor(ref byte[] data)
    {
		return 0;
    }

    int receiveUserDefenseInfo(ref byte[] data)
    {
		return 0;
    }

    int receiveDefenderInfo(ref byte[] data)
    {
		return 0;
    }

    int getFinishAttackResult(ref byte[] data)
    {
		return 0;
    }

    int receiveDefenseNews(ref byte[] data)
    {
		return 0;
    }

    /// <summary>
    /// Only deserializes the packet; nothing is broadcast from this handler.
    /// </summary>
    int receiveCreateGuildResult(ref byte[] data)
    {
        Packet.S2CCreateGuild packet = new Packet.S2CCreateGuild();
        packet.Deserialize(ref data, 0);     
        // code and guildId are read but unused; the SUCCESS code 5 that follows drives the UI.
        byte code = packet.Info;
        int guildId = packet.ID; 
        return 0;
    }

    /// <summary>
    /// The guild enter, leave and dismiss handlers below each broadcast the full packet under an
    /// event named after the packet type.
    /// </summary>
    int receiveEnterGuildResult(ref byte[] data)
    {
        Debug.Log("receiveEnterGuildResult");
        Packet.S2CEnterGuild packet = new Packet.S2CEnterGuild();
        packet.Deserialize(ref data, 0);
        Messenger.Broadcast<Packet.S2CEnterGuild>("S2CEnterGuild", packet);
        return 0;
    }
    
    int receiveLeaveGuildResult(ref byte[] data)
    {
        Packet.S2CLeaveGuild packet = new Packet.S2CLeaveGuild();
        packet.Deserialize(ref data, 0);
        Messenger.Broadcast<Packet.S2CLeaveGuild>("S2CLeaveGuild", packet);
        return 0;
    }

    int receiveGuildDismiss(ref byte[] data)
    {
        Packet.S2CGuildDismiss packet = new Packet.S2CGuildDismiss();
        packet.Deserialize(ref data, 0);
        Messenger.Broadcast<Packet.S2CGuildDismiss>("S2CGuildDismiss", packet);
        return 0;
    }

    /// <summary>
    /// Member lists arrive as a series of these packets. Each one is broadcast as it arrives, and
    /// receiveGuildMembersEnd then signals completion.
    /// </summary>
    int receiveGuildMembers(ref byte[] data)
    {
        Packet.S2CGuildMembers packet = new Packet.S2CGuildMembers();
        packet.Deserialize(ref data, 0);
        Messenger.Broadcast<Packet.S2CGuildMembers>("S2CGuildMembers", packet);
        return 0;
    }

    /// <summary>
    /// The end marker's payload is never read; only the "S2CGuildMembersEnd" event is raised.
    /// </summary>
    int receiveGuildMembersEnd(ref byte[] data)
    {
        Messenger.Broadcast("S2CGuildMembersEnd");
        return 0;
    }

    int receiveGuildList(ref byte[] data)
    {
        return 0;
    }
    
    int receiveGuildListEnd(ref byte[] data)
    {
        return 0;
    }

    /// <summary>
    /// Unlike its neighbours, this handler broadcasts only the SGuildInfo inside the packet, so
    /// listeners must register for that type rather than the packet type.
    /// </summary>
    int receiveGuildInfo(ref byte[] data)
    {
        Packet.S2CGuildInfo packet = new Packet.S2CGuildInfo();
        packet.Deserialize(ref data, 0);
        Messenger.Broadcast<SGuildInfo>("S2CGuildInfo", packet.Info);
        return 0;
    }

    /// <summary>
    /// The added member is deserialized, but no event is raised.
    /// </summary>
    int receiveAddMember(ref byte[] data)
    {
        Packet.S2CGuildAddMember packet = new Packet.S2CGuildAddMember();
        packet.Deserialize(ref data, 0);
        return 0;
    }

    int receiveDelMember(ref byte[] data)
    {
        Packet.S2CGuildDelMember packet = new Packet.S2CGuildDelMember();
        packet.Deserialize(ref data, 0);
        Messenger.Broadcast<Packet.S2CGuildDelMember>("S2CGuildDelMember", packet);
        return 0;
    }

    int receiveGuildMembersChange(ref byte[] data)
    {
        return 0;
    }

    /// <summary>
    /// Description changes and name/head/position changes are broadcast separately, under
    /// "S2CGuildDesc" and "S2CGuildNameHeadPos".
    /// </summary>
    int receiveGuildDescChange(ref byte[] data)
    {
        Packet.S2CGuildDesc packet = new Packet.S2CGuildDesc();
        packet.Deserialize(ref data, 0);
        Messenger.Broadcast<Packet.S2CGuildDesc>("S2CGuildDesc", packet);
        return 0;
    }

    int receiveGuildInfoChange(ref byte[] data)
    {
        Packet.S2CGuildNameHeadPos packet = new Packet.S2CGuildNameHeadPos();
        packet.Deserialize(ref data, 0);
        Messenger.Broadcast<Packet.S2CGuildNameHeadPos>("S2CGuildNameHeadPos", packet);
        return 0;
    }

    /// <summary>
    /// Returns 0 without reading the payload.
    /// </summary>
    int receiveAskForHasNew(ref byte[] data)
    {
        return 0;
    }

    int receiveGuildTarget(ref byte[] data)
    {
        return 0;
    }

    int receiveGuildAvengeTarget(ref byte[] data)
    {
        return 0;
    }

    int receiveGuildTargetRanklist(ref byte[] data)
    {
        return 0;
    }

    int receiveGoldMineInfo(ref byte[] data)
    {
        return 0;
    }

    /// <summary>
    /// The rank list is handed whole to OnlineGame through the queue, and that method reads the
    /// ranking out of the packet.
    /// </summary>
    int receiveGuildRegularRankList(ref byte[] data)
    {
        Debug.Log("receiveGuildWarRankList");
        Packet.S2CGuildBossRank packet = new Packet.S2CGuildBossRank();
        packet.Deserialize(ref data, 0);
        
        GameManager.ExecuteOnMainThread.Enqueue(() =>
            {
                GameManager.Instance.OnlineGame.DeserializeGuildRegularRankList(packet);  
            }
        );
        return 0;
    }

    /// <summary>
    /// The id list reference is taken before enqueueing, so the closure passes that list to
    /// RewardManager.onGetRewardList.
    /// </summary>
    int receiveDrawedActivityList(ref byte[] data)
    {
        Packet.S2CActivityListInfo packet = new Packet.S2CActivityListInfo();
        packet.Deserialize(ref data, 0);
        List<int> activityIds =  packet.ActivityIds;
        GameManager.ExecuteOnMainThread.Enqueue(() =>
            {
                GameManager.Instance.RewardManager.onGetRewardList(activityIds);  
            }
        );
        return 0;
    }

    /// <summary>
    /// The payload is not deserialized; the event itself is the signal, and RewardManager is
    /// notified through the queue.
    /// </summary>
    int receiveDrawActivity(ref byte[] data)
    {
        // 收到活动发完了通知

        GameManager.ExecuteOnMainThread.Enqueue(() =>
            {
                GameManager.Instance.RewardManager.onDrawedRewardOnSocket();  
            }
        );
        return 0;
    }
   
    /// <summary>
    /// The PK ask result, step and end packets are each broadcast directly, in the order they
    /// arrive from the server.
    /// </summary>
    int receiveAskPKResult(ref byte[] data)
    {
        Packet.BattlePKResultPacket packet = new Packet.BattlePKResultPacket();
        packet.Deserialize(ref data, 0);
        Messenger.Broadcast<Packet.BattlePKResultPacket>("S2CAskPKResult", packet);
        return 0;
    }

    int receivePKStep(ref byte[] data)
    {
        Packet.PKStepPacket packet = new Packet.PKStepPacket();
        packet.Deserialize(ref data, 0);
        Messenger.Broadcast<Packet.PKStepPacket>("S2CPKStep", packet);
        return 0;
    }

    int receivePKEnd(ref byte[] data)
    {
        Packet.PKEndPacket packet = new Packet.PKEndPacket();
        packet.Deserialize(ref data, 0);
        Messenger.Broadcast<Packet.PKEndPacket>("S2CPKEnd", packet);
        return 0;
    }

    /// <summary>
    /// The record reply is broadcast as a whole packet to "S2CRetRecord" listeners.
    /// </summary>
    int receiveS2CRetRecord(ref byte[] data)
    {
        Debug.Log("receiveS2CRetRecord");
        Packet.S2CRetRecord packet = new Packet.S2CRetRecord();
        packet.Deserialize(ref data, 0);
        Messenger.Broadcast<Packet.S2CRetRecord>("S2CRetRecord", packet);
        return 0;
    }

    /// <summary>
    /// The record count overwrites MailManager.GetVigorTimes once the queued closure runs.
    /// </summary>
    int receiveGetRecordCount(ref byte[] data)
    {
        Debug.Log("receiveGetRecordCount");
        Packet.S2CGetRecordCount packet = new Packet.S2CGetRecordCount();
        packet.Deserialize(ref data, 0);

        GameManager.ExecuteOnMainThread.Enqueue(() =>
            {
                GameManager.Instance.MailManager.GetVigorTimes = packet.Count;
            }
        );

        return 0;
    }
}
