/*
 * Holds the client's in-memory view of activities, matches, rank lists, match entry checks and
 * offline awards. The Deserialize and on… methods fill it from server JSON or packets, and the
 * GetCurServer… filters read it back, keeping only items whose IsInThisServer is true. Entry
 * checks are asynchronous: IsMatchEntried and GetMatchEntryUrl answer from the caches, and may
 * send GameManager.Instance.Http.CheckHasEntry and mark the match in CheckingMatchEntry.
 * onCheckHasEntry then fills the caches and clears the mark. Tournament promotion state lives in a
 * JSON file under Application.persistentDataPath and is reloaded on every
 * GetUserTournamentPromotion call. Results reach the UI through Messenger broadcasts and calls
 * into GameManager.Instance.RewardManager.
 */
using UnityEngine;
using LitJson;
using System;
using System.Collections.Generic;

public class OnlineGameManager  {
    /// <summary>
    /// Selects the entry that getCurActivityConfig and getCurMatchConfig return; an id not found
    /// among the current server's configs makes them return null.
    /// </summary>
    public int CurActivityId;
    public int CurMatchId;

    /// <summary>
    /// Match ids that a check reply reported as entered (num == 1). Once an id is listed,
    /// IsMatchEntried answers true without any request, and nothing in this class removes it.
    /// </summary>
    public List<int> MatchEntryRecords = new List<int>();
    /// <summary>
    /// Latest URL per match from a check reply that carried "url"; a later such reply replaces it.
    /// </summary>
    public Dictionary<int, string> MatchEntryUrl = new Dictionary<int, string>();
    /// <summary>
    /// Match ids with an entry check still waiting for a reply. onCheckHasEntry removes the id
    /// whatever the reply status, as does a failed request.
    /// </summary>
    public List<int> CheckingMatchEntry = new List<int>();
    public List<int> EntringMatch = new List<int>();
    /// <summary>
    /// When IsMatchEntried last sent a check for each match, used to space its requests at least 10
    /// seconds apart; GetMatchEntryUrl neither reads nor updates it.
    /// </summary>
    public Dictionary<int, DateTime> LastCheckTimes = new Dictionary<int, DateTime>();

    /// <summary>
    /// Keyed by the "id" of each element of "matches"; see DeserializeMatchConfig for what a
    /// repeated id does.
    /// </summary>
    public Dictionary<int, MatchConfigData> MatchConfigDatas = new Dictionary<int, MatchConfigData>();
    /// <summary>
    /// Keyed by the member names of the reply's "special" object; a later reply overwrites entries
    /// with the same name and keeps the rest.
    /// </summary>
    public Dictionary<string, SpecialActivityConfigData> SpecialActivityConfigDatas = new Dictionary<string, SpecialActivityConfigData>();
    /// <summary>
    /// DeserializeActivityConfig only appends to the three activity lists, so a second call adds
    /// its entries after those already present.
    /// </summary>
    public List<ActivityConfigData> RecentActivityConfigDatas = new List<ActivityConfigData>();
    public List<ActivityConfigData> DailyActivityConfigDatas = new List<ActivityConfigData>();
    public List<ActivityConfigData> GameAnnounceConfigDatas = new List<ActivityConfigData>();
    /// <summary>
    /// Activity ids marked as read through UpdateReadedActivityIds; IsActivityNew is true for every
    /// id not in this list.
    /// </summary>
    public List<int> ReadedActivityIds = new List<int>();

    /// <summary>
    /// Keyed by match id; the failure logs call this the weekly board and
    /// IndivTournamentTotalRankList the overall one. Each entry's UserRank holds the player's own
    /// tournament score, which GetUserTournamentPromotion compares.
    /// </summary>
    public Dictionary<int, MatchRankListData> IndivTournamentRankList = new Dictionary<int, MatchRankListData>();
    public Dictionary<int, MatchRankListData> IndivTournamentTotalRankList = new Dictionary<int, MatchRankListData>();
    public Dictionary<int, MatchGuildRankListData> GuildTournamentRankList = new Dictionary<int, MatchGuildRankListData>();
    public Dictionary<int, MatchGuildRankListData> GuildTournamentTotalRankList = new Dictionary<int, MatchGuildRankListData>();

    public Dictionary<int, MatchRankListData> IndivRegularRankList = new Dictionary<int, MatchRankListData>();
    public Dictionary<int, MatchGuildRankListData> GuildRegularRankList = new Dictionary<int, MatchGuildRankListData>();

    /// <summary>
    /// In-memory copy of the promotion file. GetUserTournamentPromotion clears and reloads it on
    /// every call, so changes not saved to the file are gone after the next call.
    /// </summary>
    public List<TourUserPromotion> UserTournamentPromotionList = new List<TourUserPromotion>();
   
    public OnlineGameManager()
    {
        
    }
    
    // 得到要展示玩家升级的赛事,同一个赛事玩家是否已经展示过升级信息了
    // 现在的逻辑没有清理操作，每打一局赛事之后，就会得到对应的赛事模式
    public void GetUserTournamentPromotion(MatchConfigData match)
    {
        // 读取本地保存的数据
        ReadUserTournamentPromotion();
        // 找到要展示的赛事玩家对应的节点，不存在就新建
        TourUserPromotion tourUserPromotion = new TourUserPromotion();
        // The loop finds the stored entry for this match. tourUserPromotion then refers to the
        // list's own object, so the assignments to it further down change
        // UserTournamentPromotionList directly.
        bool findPromotion = false;
        for (int i = 0; i < UserTournamentPromotionList.Count; i++)
        {
            if (match.MatchId == UserTournamentPromotionList[i].MatchId)
            {
                findPromotion = true;
                tourUserPromotion = UserTournamentPromotionList[i];
                break;
            }
        }
        // 没有找到，表明是玩家还没打过这一场赛事，或者是放在本地的文件数据没了
        // 先认为得到的是0，算是不用展示升段信息
        if (!findPromotion)
        {
            // Indexing throws KeyNotFoundException unless IndivTournamentRankList already has this
            // match, which DeserializeIndivTournamentSelfRank creates. The first record stores
            // Promote false and the current score as the baseline, and shows nothing.
            MatchRankData tmp = GameManager.Instance.OnlineGame.IndivTournamentRankList[match.MatchId].UserRank;
            UserTournamentPromotionList.Add(new TourUserPromotion(match.MatchId, false, (int)tmp.Score));
            Debug.Log("UserTournamentPromotionList count = " + UserTournamentPromotionList.Count);
            SaveUserTournamentPromotion();
        }
        else
        {
            // 已经有数据了，要展示升级信息
            if (tourUserPromotion.Promote)
            {
                // Nothing in this class sets Promote back to false, so once an entry is marked,
                // every later call for that match broadcasts it again.
                Messenger.Broadcast("ShowUserPromotion", tourUserPromotion);
            }
            // 玩家这次玩游戏之前没有升级，要对比这次玩游戏获得的总积分是不是改变了称号
            // 更改了就要展示升级信息
            else
            {
                MatchRankData d = GameManager.Instance.OnlineGame.IndivTournamentRankList[match.MatchId].UserRank;
                int newScore = (int)d.Score;
                Debug.Log("newScore = " + newScore);
                int prevScore = tourUserPromotion.PrevScore;
                Debug.Log("prevScore = " + prevScore);
                // Compares the title of the current score with that of the stored baseline, not
                // with the last game's score. Example: baseline 90, now 120; if GetRankTitle gives
                // different titles for them, Promote becomes true and the baseline becomes 120.
                // Otherwise the baseline stays 90 and the next game is again compared with 90.
                if ( !tourUserPromotion.Promote && Helper.GetRankTitle(newScore) != Helper.GetRankTitle(prevScore))
                {
                    tourUserPromotion.Promote = true;
                    tourUserPromotion.PrevScore = newScore;
                    Debug.Log("tourUserPromotion.PrevScore = newScore;");
                    Messenger.Broadcast("ShowUserPromotion", tourUserPromotion);
                }
                else
                {
                    Debug.Log("不升段");
                    // Saves the reloaded list unchanged, so the file keeps the old baseline.
                    SaveUserTournamentPromotion();   
                }
            }
        }
    }
    // 将是否要展示玩家升段信息保存在本地做处理
    public void SaveUserTournamentPromotion()
    {
        // LitJson writes each entry's public fields MatchId, Promote and PrevScore, the same keys
        // ReadUserTournamentPromotion reads back.
        string str = JsonMapper.ToJson(this.UserTournamentPromotionList);
        Debug.Log("SaveUserTournamentPromotion str = " + str);
        // This path has to match the one in ReadUserTournamentPromotion for the saved data to be
        // found again.
        string outfile = Application.persistentDataPath + "/LocalPromotionData";
        GameManager.Instance.Data.WriteFile(outfile, str);
    }
    // 从本地读取之前写入的数据
    public void ReadUserTournamentPromotion()
    {
        UserTournamentPromotionList.Clear();
        string infile = Application.persistentDataPath + "/LocalPromotionData";
        string str = DataManager.ReadFile(infile);
        Debug.Log("Read ReadUserTournamentPromotion str is :" + str);
        // Only a non-empty string is parsed; otherwise the list stays empty after the Clear above.
        if (str != string.Empty)
        {
            JsonData list = JsonMapper.ToObject(str);
            for (int i = 0; i < list.Count; i++ )
            {
                TourUserPromotion promotion = new TourUserPromotion();
                // Each element needs all three keys, holding int, bool and int values. Otherwise
                // LitJson throws and the list keeps only the elements read before that one.
                promotion.MatchId = (int)list[i]["MatchId"];
                Debug.Log("promotion.MatchId = " + promotion.MatchId);
                promotion.Promote = (bool)list[i]["Promote"];
                Debug.Log("promotion.Promote = " + promotion.Promote);
                promotion.PrevScore = (int)list[i]["PrevScore"];
                Debug.Log("promotion.PrevScore = " + promotion.PrevScore);
                UserTournamentPromotionList.Add(promotion);
            }
        }
    }

    public void ReadMatchEntryRecordsFromFile() {
    }

    public void SaveMatchEntryRecordsToFile() {
        JsonData data = new JsonData();

        string str = data.ToJson();
        string outfile = Application.persistentDataPath + "/MatchEntryRecords";
        GameManager.Instance.Data.WriteFile(outfile, str);
    }

    /// <summary>
    /// Answers only from MatchEntryRecords, so the first calls for a match return false. Each call
    /// may start a check whose reply, through onCheckHasEntry, makes a later call return true; at
    /// most one check per match is pending at a time.
    /// </summary>
    public bool IsMatchEntried(int matchId) {
        if (this.MatchEntryRecords.Contains(matchId)) {
            return true;
        }
        if (!CheckingMatchEntry.Contains(matchId)) {
            if (LastCheckTimes.ContainsKey(matchId)) {
                // Example: a first call at 0 s sends a check. After the reply, calls at 4 s and 9
                // s send nothing, and a call at 10 s sends the next one. A call while a check is
                // pending sends nothing and leaves the time unchanged.
                if ((DateTime.Now-this.LastCheckTimes[matchId]).TotalSeconds>=10) {
                    this.LastCheckTimes[matchId] = DateTime.Now;
                    GameManager.Instance.Http.CheckHasEntry(matchId);
                    CheckingMatchEntry.Add(matchId);
                }
            } else {
                // On the first call for a match there is no wait: the check is sent at once and
                // the time is recorded.
                LastCheckTimes.Add(matchId, DateTime.Now);
                GameManager.Instance.Http.CheckHasEntry(matchId);
                CheckingMatchEntry.Add(matchId);
            }
           
        }
       
        return false;
    }

    /// <summary>
    /// Returns the cached URL, or string.Empty while none is known. Unlike IsMatchEntried, it sends
    /// a new check as soon as the previous one has been answered, with no 10-second gap.
    /// </summary>
    public string GetMatchEntryUrl(int matchId) {
        if (this.MatchEntryUrl.ContainsKey(matchId)) {
            return this.MatchEntryUrl[matchId];
        }
        if (!CheckingMatchEntry.Contains(matchId)) {
            GameManager.Instance.Http.CheckHasEntry(matchId);
            CheckingMatchEntry.Add(matchId);
        }
        return string.Empty;
    }

    /// <summary>
    /// Status 0 is the only success. On it, num == 1 records the match as entered, and a "url" key
    /// is stored even when num is not 1; other statuses change no cache.
    /// </summary>
    public void onCheckHasEntry(JsonData data, int matchId) {
        if ((int)data["status"] == 0) {
            if ((int)data["num"] == 1 && !this.MatchEntryRecords.Contains(matchId)) {
                this.MatchEntryRecords.Add(matchId);
            }

            if (data.Keys.Contains("url")) {
                if (this.MatchEntryUrl.ContainsKey(matchId)) {
                    this.MatchEntryUrl[matchId] = (string)data["url"];
                } else {
                    this.MatchEntryUrl.Add(matchId, (string)data["url"]);
                }
            }
        }
        // Clearing the mark is what lets IsMatchEntried and GetMatchEntryUrl send another check.
        CheckingMatchEntry.Remove(matchId);

    }


    /// <summary>
    /// Searches the current server's recent, then daily, then announcement activities; if the same
    /// id appears in more than one list, the first list wins. Returns null if CurActivityId is in
    /// none of them.
    /// </summary>
    public ActivityConfigData getCurActivityConfig() {
        foreach (var item in GetCurServerRecentActivityConfigs()) {
            if (item.ActivityId==this.CurActivityId) {
                return item;
            }
        }
        foreach (var item in GetCurServerDailyActivityConfigs()) {
            if (item.ActivityId == this.CurActivityId) {
                return item;
            }
        }
        foreach (var item in GetCurServerGameAnnounceActivityConfigs()) {
            if (item.ActivityId == this.CurActivityId) {
                return item;
            }
        }
        return null;
    }

    public MatchConfigData getCurMatchConfig() {
        foreach (var item in GetCurServerMatchConifgs()) {
            if (item.MatchId==this.CurMatchId) {
                return item;
            }
        }
        return null;
    }

    /// <summary>
    /// Each of the four sections is optional. Special entries are stored by name, while the three
    /// lists keep whatever earlier calls added.
    /// </summary>
    public void DeserializeActivityConfig(JsonData data) {
        Debug.Log("DeserializeActivityConfig");
        if (data.Keys.Contains("special")) {
            foreach (string item in data["special"].Keys) {
                this.SpecialActivityConfigDatas[item] = new SpecialActivityConfigData(data["special"][item]);
            }
        }

        if (data.Keys.Contains("recentActivity")) {
            for (int i = 0; i < data["recentActivity"].Count;i++ ) {
                this.RecentActivityConfigDatas.Add(new ActivityConfigData(data["recentActivity"][i]));
            }
        }
        Debug.Log("RecentActivityConfigDatas Count is " + this.RecentActivityConfigDatas.Count);
        if (data.Keys.Contains("dailyActivity")) {
            for (int i = 0; i < data["dailyActivity"].Count; i++) {
                this.DailyActivityConfigDatas.Add(new ActivityConfigData(data["dailyActivity"][i]));
            }
        }
        Debug.Log("DailyActivityConfigDatas Count is " + this.DailyActivityConfigDatas.Count);
        if (data.Keys.Contains("gameAnnounce")) {
            for (int i = 0; i < data["gameAnnounce"].Count; i++) {
                this.GameAnnounceConfigDatas.Add(new ActivityConfigData(data["gameAnnounce"][i]));
            }
            Debug.Log("GameAnnounceConfigDatas Count is " + this.GameAnnounceConfigDatas.Count);
        }
    }

    /// <summary>
    /// Requires a "matches" array. Dictionary.Add throws ArgumentException on an id already
    /// present, so a repeated id, or a second call with the same data, stops the loop there.
    /// </summary>
    public void DeserializeMatchConfig(JsonData data) {
        for ( int i=0; i<data["matches"].Count; i++) {
            this.MatchConfigDatas.Add((int)data["matches"][i]["id"], new MatchConfigData(data["matches"][i]));
        }
    }

    public void DeserializeSailConfig(JsonData data) {

    }

    /// <summary>
    /// Builds a new list on each call, in the dictionary's enumeration order, holding the configs
    /// whose IsInThisServer is true.
    /// </summary>
    public List<MatchConfigData> GetCurServerMatchConifgs() {
        List<MatchConfigData> list = new List<MatchConfigData>();
        Debug.Log("MatchConfigDatas.Count = " + this.MatchConfigDatas.Count);
        Debug.Log("Cur server is " + GameManager.Instance.Http.HttpServerType);
        foreach (var item in this.MatchConfigDatas) {
            if (item.Value.IsInThisServer()) {
                list.Add(item.Value);
            }
        }
        return list;
    }

    /// <summary>
    /// Applies the same filter to each of the three activity lists; the returned lists are new, so
    /// changing them leaves the stored lists untouched.
    /// </summary>
    public List<ActivityConfigData> GetCurServerRecentActivityConfigs() {
        List<ActivityConfigData> list = new List<ActivityConfigData>();
        foreach (ActivityConfigData data in this.RecentActivityConfigDatas) {
            if (data.IsInThisServer()) {
                list.Add(data);
            }
        }
        return list;
    }

    public List<ActivityConfigData> GetCurServerDailyActivityConfigs() {
        List<ActivityConfigData> list = new List<ActivityConfigData>();
        foreach (ActivityConfigData data in this.DailyActivityConfigDatas) {
            if (data.IsInThisServer()) {
                list.Add(data);
            }
        }
        return list;
    }

    public List<ActivityConfigData> GetCurServerGameAnnounceActivityConfigs() {
        List<ActivityConfigData> list = new List<ActivityConfigData>();
        foreach (ActivityConfigData data in this.GameAnnounceConfigDatas) {
            if (data.IsInThisServer()) {
                list.Add(data);
            }
        }
        return list;
    }

    /// <summary>
    /// Only current-server matches are considered, so a match of this activity on another server is
    /// left out.
    /// </summary>
    public List<MatchConfigData> GetMatchConfigsOfOneActivity(int activityId) {
        List<MatchConfigData> list = new List<MatchConfigData>();
        List<MatchConfigData> matches = GetCurServerMatchConifgs();
        foreach (MatchConfigData match in matches) {
            if (match.ActivityId == activityId) {
                list.Add(match);
            }
        }
        return list;
    }

    /// <summary>
    /// True when at least one current-server match of the activity needs entry, is still in the
    /// Before state and has not closed its entry. result is never changed, so every other case
    /// returns false.
    /// </summary>
    public bool ContainsNeedEntryInBeforeStartMatchesInOneActivity(int activityId) {
         bool result = false;
        List<MatchConfigData> list = GetMatchConfigsOfOneActivity(  activityId);
        foreach (MatchConfigData item in list) {
            if (item.NeedEntry && item.GetMatchState() == MatchConfigData.MatchState.Before &&!item.GetIsEntryEnd()) {
                return true;
            }
        }
        return result;
    }

    public bool IsActivityNew(int activityId) {
        if (this.ReadedActivityIds.Contains(activityId)) {
            return false;
        }
        return true;
    }

    /// <summary>
    /// Skipping an id already present keeps each id in the list at most once.
    /// </summary>
    public void UpdateReadedActivityIds(int activityId) {
        if (this.ReadedActivityIds.Contains(activityId)) {
            return;
        }
        this.ReadedActivityIds.Add(activityId);

    }

    /// <summary>
    /// The match id comes from the reply's "index". An existing entry is kept and only its RankList
    /// cleared, so the UserRank set by DeserializeIndivRegularSelfRank stays unless Deserialize
    /// changes it. A failure only logs and leaves the entry as it was.
    /// </summary>
    public void DeserializeIndivRegularRankList(JsonData data) {
        if ((int)data["status"] == 0) {
            int matchId = (int)data["index"];
            if (this.IndivRegularRankList.ContainsKey(matchId)) {
                this.IndivRegularRankList[matchId].RankList.Clear();
            } else {
                this.IndivRegularRankList[matchId] = new MatchRankListData();
            }
            this.IndivRegularRankList[matchId].Deserialize(data);
        } else {
            Debug.Log("获取IndivRegular排行榜失败");
        }
    }
    /// <summary>
    /// Stores the player's rank index, or -1 when the status is not 0, creating the match entry if
    /// needed.
    /// </summary>
    public void DeserializeIndivRegularSelfRank(JsonData data,int matchId)
    {
        int rank = 0;
        if ((int)data["status"] == 0)
        {
            //更新自己的排名
            rank = (int)data["rank"];
        }
        else
        {
            rank = -1;
        }

        if (!this.IndivRegularRankList.ContainsKey(matchId)) {
            this.IndivRegularRankList[matchId] = new MatchRankListData();
        }
        this.IndivRegularRankList[matchId].UserRank.RankIndex = rank;

        // The reward manager is told through GameManager.ExecuteOnMainThread, so its update runs
        // when that queue is processed rather than during this call.
        GameManager.ExecuteOnMainThread.Enqueue(() => {
            GameManager.Instance.RewardManager.onUpdateUserRankNubmer(matchId);
        });
    }
    public void DeserializeGuildRegularRankList(JsonData data) {

    }

    /// <summary>
    /// Creating the entry first means IndivTournamentRankList[matchId] exists even after a failed
    /// reply, so GetUserTournamentPromotion and the reward manager can index it. On failure,
    /// UserRank keeps its previous value.
    /// </summary>
    public void DeserializeIndivTournamentSelfRank(JsonData data,int matchId) {       
        if (!this.IndivTournamentRankList.ContainsKey(matchId)) {
            this.IndivTournamentRankList[matchId] = new MatchRankListData();
        }
        if ((int)data["status"] == 0)
        {
            MatchRankData rankData = new MatchRankData();
            rankData.Id = (int)data["match"]["playerID"];
            rankData.MatchID = (int)data["match"]["index"];
            // The player's tournament score is the reply's "count"; GetUserTournamentPromotion
            // reads it back as Score.
            rankData.Score = (int)data["match"]["count"];
            rankData.Success = (int)data["match"]["success"];
            this.IndivTournamentRankList[matchId].UserRank = rankData;
        }
        else
        {
            Debug.Log("获得个人排位赛自己的分数失败");
        }
        // Unlike in DeserializeIndivRegularSelfRank, the reward manager is called directly within
        // this call, on success and failure alike.
        GameManager.Instance.RewardManager.onUpdateUserRankNubmer(matchId);
    }

    /// <summary>
    /// Follows the same clear-or-create pattern as DeserializeIndivRegularRankList, for the overall
    /// tournament board.
    /// </summary>
    public void DeserializeIndivTotalTournamnetRankList(JsonData data)
    {
        if ((int)data["status"] == 0)
        {
            int matchId = (int)data["index"];
            if (this.IndivTournamentTotalRankList.ContainsKey(matchId)) {
                this.IndivTournamentTotalRankList[matchId].RankList.Clear();
            } else {
                this.IndivTournamentTotalRankList[matchId] = new MatchRankListData();
            }
            this.IndivTournamentTotalRankList[matchId].Deserialize(data);
        }
        else
        {
            Debug.Log("获取排位赛总排行榜失败");
        }
    }

    public void DeserializeIndivTournamentRankList(JsonData data) {
        if ((int)data["status"] == 0) {
            int matchId = (int)data["index"];
            if (this.IndivTournamentRankList.ContainsKey(matchId)) {
                this.IndivTournamentRankList[matchId].RankList.Clear();
            }else {
                this.IndivTournamentRankList[matchId] = new MatchRankListData();
            }
            this.IndivTournamentRankList[matchId].Deserialize(data);
        } else {
            Debug.Log("获取排位赛周排行榜失败");
        }
    }

    public void DeserializeGuildTournamentRankList(JsonData data) {

    }

    /// <summary>
    /// An empty rankInfos broadcasts -1 in place of an id, whatever the type; the reward manager's own
    /// ask skips the match instead.
    /// </summary>
    public void DeserializeGuildRegularRankList(Packet.S2CGuildBossRank packet) {
        if (packet.rankInfos.Count == 0) {
            if (GameManager.Instance.RewardManager.IsGettingGuildRank && GameManager.Instance.RewardManager.CurGetRewardMatchConfig.MatchId == packet.warID) GameManager.Instance.RewardManager.onUserNotInGuild(); else
            Messenger.Broadcast  ("GetRankList", -1);
        } else {
            int id = packet.warID;
            // Type 1 carries guild standings, and type 2 the members attached to the player's
            // guild entry; any other type is ignored.
            if (packet.type == 1) {
                // 学团战排行榜数据，不含单人排名
                Debug.Log("学团的排名");
                if (GuildRegularRankList.ContainsKey(id)) {
                    // Resetting the flag along with the list keeps the previous list's value from
                    // carrying over.
                    GuildRegularRankList[id].RankListContainsUser = false;
                    GuildRegularRankList[id].RankList.Clear();
                } else {
                    GuildRegularRankList[id] = new MatchGuildRankListData();
                }
                Debug.Log("Start Deserialize guilds");
                GuildRegularRankList[id].Deserialize(ref packet.rankInfos);
                if (!(GameManager.Instance.RewardManager.IsGettingGuildRank && GameManager.Instance.RewardManager.CurGetRewardMatchConfig.MatchId == id)) Messenger.Broadcast("GetRankList", id);   // not for the reward manager's own ask

                // Called whenever the reward manager is asking, even when its current match is a
                // different war id.
                if (GameManager.Instance.RewardManager.IsGettingGuildRank) {
                    GameManager.Instance.RewardManager.onGetUserGuildRankNumberSuccess(id);
                }
            } else if (packet.type == 2) {
                Debug.Log("学团内部成员的排名");
                // 学团内部成员排行榜数据
                List<MatchRankData> members = new List<MatchRankData>();
                foreach (Def.GuildRankInfo item in packet.rankInfos) {
                    MatchRankData rankdata = new MatchRankData();
                    rankdata.Deserialize(item);
                    members.Add(rankdata);
                }
                Debug.Log("members count = " + members.Count);
                MatchGuildRankData groupData = new MatchGuildRankData();

                // Members attach to the entry flagged IsPlayer in the type 1 list for the same war
                // id; without that list, nothing is broadcast. If no entry is flagged, groupData
                // stays a new object that is broadcast with the members but not stored.
                if (GuildRegularRankList.ContainsKey(id)) {
                    for (int i = 0; i < GuildRegularRankList[id].RankList.Count; i++) {
                        var guildRankData = GuildRegularRankList[id].RankList[i];
                        if (guildRankData.IsPlayer) {
                            groupData = guildRankData;
                            break;
                        }
                    }
                    // When an entry was found, this replaces the members inside the stored list
                    // itself.
                    groupData.MemberRankList.Clear();
                    groupData.MemberRankList.AddRange(members);
                    Messenger.Broadcast("GetGuildMemberRankList", groupData);
                }
            }
        }
    }
    
     //offline award item
    public int TotalPage { get; private set; }
    /// <summary>
    /// Award items keyed by the page number passed to DeserializeOfflineAward; each call replaces
    /// only that page.
    /// </summary>
    public Dictionary<int, List<OfflineAwardItem>> OfflineAwardItems = new Dictionary<int, List<OfflineAwardItem>>();
    public void DeserializeOfflineAward(JsonData data, int page) {
        if (!this.OfflineAwardItems.ContainsKey(page)) {
            this.OfflineAwardItems[page] = new List<OfflineAwardItem>();
        } else {
            this.OfflineAwardItems[page].Clear();
        }
        //total page
        TotalPage = 0;
        // Pages of 10, rounded up, with a minimum of 1. Total 25 gives 2, then 3 for the
        // remainder; total 30 gives 3; total 0 gives 0, raised to 1, so an empty award list still
        // has one page.
        TotalPage += (int)data["total"] / 10;
        if ((int)data["total"] % 10 != 0) {
            TotalPage++;
        }
        //没有获得奖品时
        TotalPage = TotalPage > 0 ? TotalPage : 1;

        // Every page load also replaces GameManager.Instance.Http.HttpItemAddress with the reply's
        // "checkHttp".
        GameManager.Instance.Http.HttpItemAddress = (string)data["checkHttp"];
        JsonData itemData = data["items"];
        for (int i = 0; i < itemData.Count; i++) {
            OfflineAwardItem item = new OfflineAwardItem(itemData[i]);
            this.OfflineAwardItems[page].Add(item);
        }
        Debug.Log("DeserializeOfflineAward");
        // Listeners get only the page number and read the items from OfflineAwardItems.
        Messenger.Broadcast("OnUpdateAwardItem", page);
    }
}

/// <summary>
/// The field names are the JSON keys of the promotion file. PrevScore is the score whose rank title
/// later scores are compared with.
/// </summary>
public class TourUserPromotion
{
    public int MatchId;
    public bool Promote;
    public int PrevScore;
    public TourUserPromotion()
    {
    }
    public TourUserPromotion(int id, bool promote, int score)
    {
        this.MatchId = id;
        this.Promote = promote;
        this.PrevScore = score;
    }
}
