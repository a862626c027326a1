/*
 * Claims rewards for ended matches one at a time through a chain of requests and callbacks.
 * StartGetReward loads from a local file the match IDs whose offline items were already claimed,
 * then asks the socket which activities were already rewarded. onGetRewardList queues every ended
 * match not in that reply, and the queue's head is kept in CurGetRewardMatchConfig. For each head
 * the player's rank is requested; the rank callback either skips the match or claims offline items
 * over HTTP and then currency over the socket. Each finished, failed or skipped match leaves the
 * front of the queue, and FinishGetReward ends the run.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using LitJson;
using static Packet;

public class GetRewardManager
{
	/// <summary>
	/// Match IDs whose offline items were already claimed, loaded from the local file and extended
	/// in memory after a successful claim; a match found here goes straight to the currency step.
	/// </summary>
	private List<int> OfflineRewardedMatchIdList = new List<int> ();
	/// <summary>
	/// Makes a second StartGetReward call do nothing while a run is in progress; only
	/// FinishGetReward clears it.
	/// </summary>
	private bool IsGettingReward = false;
	/// <summary>
	/// Set once an offline claim succeeds in this run, so FinishGetReward shows the notice popup;
	/// cleared at the end of every run.
	/// </summary>
	private bool HasGetNewReward = false;



	/// <summary>
	/// True only while a guild rank request is outstanding; the guild callbacks act only while it
	/// is set, and they clear it before acting.
	/// </summary>
	public bool IsGettingGuildRank = false;

	private List<int> RewardedActivityIdList;
	/// <summary>
	/// Queue of ended matches still to process; index 0 is the current match, and each step that
	/// ends a match removes index 0 before starting the next.
	/// </summary>
	private List<MatchConfigData> RewardMatchConfigs = new List<MatchConfigData> ();
	public MatchConfigData CurGetRewardMatchConfig;

	public GetRewardManager ()
	{
	}

	/// <summary>
	/// 获取玩家在该赛事中的排行
	/// </summary>
	private int GetUserRank ()
	{
		// Stays 0 for a type not handled below; callers treat -1, not 0, as having no rank in the
		// match.
		int rank = 0;
		switch (CurGetRewardMatchConfig.Type) {
		case MatchConfigData.MatchType.IndivRegular:
			// The rank lists are looked up by MatchId, so the rank must already have been fetched
			// through GetUserRankNumber.
			rank = GameManager.Instance.OnlineGame.IndivRegularRankList [CurGetRewardMatchConfig.MatchId].UserRank.RankIndex;
			break;
		case MatchConfigData.MatchType.IndivTournament:
			rank = GameManager.Instance.OnlineGame.IndivTournamentRankList [CurGetRewardMatchConfig.MatchId].UserRank.RankIndex;
			break;
		case MatchConfigData.MatchType.GuildRegular:
			rank = GameManager.Instance.OnlineGame.GuildRegularRankList [CurGetRewardMatchConfig.MatchId].UserGuildRankIndex;
			break;
		case MatchConfigData.MatchType.GuildTournament:
			rank = GameManager.Instance.OnlineGame.GuildTournamentRankList [CurGetRewardMatchConfig.MatchId].UserGuildRankIndex;
			break;
		default:
			break;
				
		}
		return rank;
	}

	/// <summary>
	/// Starts the get reward.
	/// </summary>
	public void StartGetReward ()
	{
		// Ignored while a run is in progress, so two runs never overlap.
		if (!IsGettingReward) {
			IsGettingReward = true;
			GetRewardList ();
		}
	}

	/// <summary>
	/// 获取可以领取的奖励的赛事列表
	/// 1.玩家赛事排名信息已刷新
	/// 2.游戏内领取了赛事奖励的列表已刷新
	/// 3.外部领取了赛事奖励的列表已刷新
	/// 4.还未领取奖励的赛事结束后，领取该赛事排名里的奖励
	/// 
	/// </summary>
	public void GetRewardList ()
	{
		Debug.Log ("[GetRewardManager] GetRewardList");
		// The file holds a JSON array of match IDs; an empty string leaves the list empty, so no
		// match counts as already having its offline items claimed.
		string fileString = DataManager.ReadFile (Application.persistentDataPath + "/");
		OfflineRewardedMatchIdList.Clear ();
		if (fileString != string.Empty) {
			JsonData jsonData = LitJson.JsonMapper.ToObject (fileString);
			for (int i = 0; i < jsonData.Count; i++) {
				OfflineRewardedMatchIdList.Add ((int)jsonData [i]);
			}
		}

		// The reply arrives later through onGetRewardList, which continues the chain.
		GameManager.Instance.Socket.AskRewardedActivityList ();
		Debug.Log ("[GetRewardManager] GetRewardList offlinerewardedMatchIdList's count is" + OfflineRewardedMatchIdList.Count);
	}

	/// <summary>
	/// 第二步
	/// </summary>
	public void onGetRewardList (List<int> rewardList)
	{
		Debug.Log ("[GetRewardManager] onGetRewardList");
		RewardedActivityIdList = rewardList;
		RewardMatchConfigs.Clear ();
		List<MatchConfigData> matchConfigs = GameManager.Instance.OnlineGame.GetCurServerMatchConifgs ();
		foreach (MatchConfigData matchConfig in matchConfigs) {
			// For example, with ended matches 3 and 5 and a reward list of [3], only match 5 is
			// queued.
			if (matchConfig.GetMatchState () == MatchConfigData.MatchState.End && !rewardList.Contains (matchConfig.MatchId)) {
				RewardMatchConfigs.Add (matchConfig);
			}
		}

		Debug.Log ("[GetReward]: RewardMatchConfigs.Count is " + RewardMatchConfigs.Count);
		if (RewardMatchConfigs.Count > 0) {
			Debug.Log ("[GetReward]: CurGetRewardMatchConfig's matchId is " + RewardMatchConfigs [0].MatchId);
			CurGetRewardMatchConfig = RewardMatchConfigs [0];
			GetUserRankNumber ();		
		} else {
			Debug.Log ("[GetReward]: Finish get Reward");
			FinishGetReward ();		

		}


	}

	/// <summary>
	/// 第三步
	/// </summary>
	public void GetUserRankNumber ()
	{

		// Individual ranks come over HTTP and return through onUpdateUserRankNubmer; guild ranks
		// come over the socket and return through onGetUserGuildRankNumberSuccess or
		// onUserNotInGuild.
		if (CurGetRewardMatchConfig.Type == MatchConfigData.MatchType.IndivRegular) {
			GameManager.Instance.Http.GetIndivRegularSelfRank (CurGetRewardMatchConfig.MatchId, CurGetRewardMatchConfig.RankType);
		} else if (CurGetRewardMatchConfig.Type == MatchConfigData.MatchType.IndivTournament) {
			GameManager.Instance.Http.GetIndivTournamentSelfRank (CurGetRewardMatchConfig.MatchId, GameManager.Instance.Data.UserData.ID);
		} else if (CurGetRewardMatchConfig.Type == MatchConfigData.MatchType.GuildRegular) {
			Debug.Log ("[GetRewardManager] userdata.guildID is " + GameManager.Instance.Data.UserData.GuildID);
			// A guild ID of 0 or -1 counts as no guild, so the match is dropped without a request
			// and the recursive call starts the next queued match.
			if (GameManager.Instance.Data.UserData.GuildID == 0 || GameManager.Instance.Data.UserData.GuildID == -1) {
				//不在公会里了，不应该在赛事中
				RewardMatchConfigs.RemoveAt (0);
				if(RewardMatchConfigs.Count>0){
					CurGetRewardMatchConfig = RewardMatchConfigs[0];
					GetUserRankNumber();
				}else{
					FinishGetReward();
				}

			} else {
				GameManager.Instance.Socket.GetGuildRegularRankList (CurGetRewardMatchConfig.MatchId);
				// Set after sending so the guild callbacks can tell an awaited reply from an
				// unrelated one.
				IsGettingGuildRank = true;
			}
		} else {
			// Any other type, GuildTournament included, is dropped through
			// onGetOfflineRewardFailed.
			Debug.Log ("what's the type?" + CurGetRewardMatchConfig.Type);	
			onGetOfflineRewardFailed ();
		}
	}

	/// <summary>
	/// 第四步 回调方法，成功获取玩家在赛事中排行数据，就表示玩家在本服参加该赛事
	/// </summary>
	/// <param name="matchId">Match identifier.</param>
	public void onUpdateUserRankNubmer (int matchId)
	{
		Debug.Log ("[GetRewardManager] onUpdateUserRankNubmer matchId is" + matchId);
		// Replies for any match other than the current head are ignored.
		if (matchId == CurGetRewardMatchConfig.MatchId) {
			int rank = GetUserRank ();
			// A rank of -1 means the player has no rank in this match, so it is dropped and the
			// next one started.
			if (rank == -1) {
				RewardMatchConfigs.RemoveAt (0);
				if (RewardMatchConfigs.Count > 0) {
					CurGetRewardMatchConfig = RewardMatchConfigs [0];
					GetUserRankNumber ();
				} else {
					FinishGetReward ();
				}
				return;
			}
			// A match whose offline items were claimed earlier skips the HTTP claim.
			if (OfflineRewardedMatchIdList.Contains (CurGetRewardMatchConfig.MatchId)) {
				//已经领取了离线奖励，直接领取BiuBiu奖励
				GetMelmeLinRewards ();
			} else {	
				GetOfflineRewards ();
			}
		}

	}

	/// <summary>
	/// 第四步 回调方法，公会赛事
	/// </summary>
	public void onGetUserGuildRankNumberSuccess (int matchID)
	{
		Debug.Log ("[GetRewardManager] onGetUserGuildRankNumberSuccess matchId is" + matchID);
		// A reply counts only if this manager asked for a guild rank and the ID matches the
		// current match.
		if (IsGettingGuildRank && CurGetRewardMatchConfig.MatchId == matchID) {
			IsGettingGuildRank = false;
			int rank = GetUserRank ();
			if (rank == -1) {
				RewardMatchConfigs.RemoveAt (0);
				if (RewardMatchConfigs.Count > 0) {
					CurGetRewardMatchConfig = RewardMatchConfigs [0];
					GetUserRankNumber ();
				} else {
					FinishGetReward ();
				}
				return;
			}
			if (OfflineRewardedMatchIdList.Contains (CurGetRewardMatchConfig.MatchId)) {
				//已经领取了离线奖励，直接领取BiuBiu奖励
				GetMelmeLinRewards ();
			} else {	
				GetOfflineRewards ();
			}
		}
	}

	/// <summary>
	/// Drops the current match only while a guild rank request is outstanding, then moves on like
	/// the other skip paths.
	/// </summary>
	public void onUserNotInGuild ()
	{
		if (IsGettingGuildRank) {
			IsGettingGuildRank = false;
			RewardMatchConfigs.RemoveAt (0);
			if (RewardMatchConfigs.Count > 0) {
				CurGetRewardMatchConfig = RewardMatchConfigs [0];
				GetUserRankNumber ();
			} else {
				FinishGetReward ();
			}
		}
	}

	/// <summary>
	/// 第五步
	/// </summary>
	public void GetMelmeLinRewards ()
	{
		Debug.Log ("GetMelmeLinRewards");

		int userRank = GetUserRank ();
		MatchRewardRow br;
		for (int i = 0; i < CurGetRewardMatchConfig.RewardRowList.Count; i++) {
			
			br = CurGetRewardMatchConfig.RewardRowList [i];
			// Rank ranges include both ends, e.g. rank 3 matches a row with RankStart 1 and
			// RankEnd 3; every matching row adds its rewards.
			if (userRank >= br.RankStart && userRank <= br.RankEnd) {
				foreach (OnlineReward onlineReward in CurGetRewardMatchConfig.GetMelmelinRewardsByColumnId(br.Index)) {
					Debug.Log ("br.ItemType is" + onlineReward.ItemType);
					// Only coin and diamond rewards send anything here, each as its own attribute
					// packet.
					switch (onlineReward.ItemType) {
					case RewardItemType.Boom:
                                
						break;
					case RewardItemType.Coin:
						PacketSyncPlayer packet = new PacketSyncPlayer ();
						packet.SetAttr ((int)Packet.PacketSyncPlayer.Attrs.ATTR_GOLD, onlineReward.ItemValue);
						GameManager.Instance.Socket.SendUserAttr (packet);
						break;
					case RewardItemType.Diamond:
						PacketSyncMoney packet1 = new PacketSyncMoney ();
						packet1.SetAttr ((int)Packet.PacketSyncMoney.MoneyType.MoneyType_Diamond, onlineReward.ItemValue);
						GameManager.Instance.Socket.SendMoneyAttr (packet1);
						break;
					case RewardItemType.Help:
						break;
					case RewardItemType.Search:
						
						break;
					case RewardItemType.Time:
						break;
					default:
						break;
					}
				}	
				
			}
		}		
		// Reports the claim to the server; its acknowledgement comes back through
		// onDrawedRewardOnSocket, which advances the queue.
		GameManager.Instance.Socket.DrawActivityReward (CurGetRewardMatchConfig.MatchId, GetUserRank ());
	}

	/// <summary>
	/// 第五步
	/// </summary>
	public void GetOfflineRewards ()
	{
		Debug.Log ("[GetReward]: GetOfflineRewards");
		// Request body for the offline claim: player identity, item IDs, match and server type.
		JsonData sendData = new JsonData ();
		sendData ["pid"] = GameManager.Instance.Data.UserData.ID.ToString ();
		sendData ["pname"] = GameManager.Instance.Data.UserData.UserName;
		sendData ["head"] = GameManager.Instance.Data.UserData.HeadURL;
        
		MatchRewardRow br;

		// Collects item IDs from every reward row whose inclusive rank range holds the player's
		// rank.
		List<int> offlineRewardIdList = new List<int> ();
		int userRank = GetUserRank ();
		for (int i = 0; i < CurGetRewardMatchConfig.RewardRowList.Count; i++) {
            
			br = CurGetRewardMatchConfig.RewardRowList [i];
			if (userRank >= br.RankStart && userRank <= br.RankEnd) {
				foreach (OfflineReward or in CurGetRewardMatchConfig.GetOfflineRewardsByColumnId(br.Index)) {
					offlineRewardIdList.Add (or.ItemId);
				}
			}
		}

		string idList = string.Empty;
		// Joins the IDs with commas, e.g. [12, 40, 7] becomes "12,40,7".
		for (int i = 0; i < offlineRewardIdList.Count; i++) {
			if (i == 0) {
				idList += offlineRewardIdList [i];
			} else {
				idList = idList + "," + offlineRewardIdList [i];
			}
		}
		sendData ["item_id"] = idList;
		sendData ["match_id"] = CurGetRewardMatchConfig.MatchId.ToString ();
		sendData ["match_name"] = CurGetRewardMatchConfig.MatchName;
		sendData ["server"] = GameManager.Instance.Http.HttpServerType;
		Debug.Log ("[GetReward]: GetOfflineRewards sendData is" + sendData.ToJson ());
		// With no items for this rank the HTTP call is skipped and the chain continues as if it
		// had succeeded.
		if (offlineRewardIdList.Count > 0) {
			GameManager.Instance.Http.GetOfflineRewards (sendData);
		} else {
			onGetOfflineRewardSuccess ();
		}
        
	}

	public void onGetOfflineRewardSuccess ()
	{
		// Recorded in memory only; the next GetRewardList clears the list and reloads it from the
		// file.
		OfflineRewardedMatchIdList.Add (CurGetRewardMatchConfig.MatchId);
		//获取BiuBiu奖励
		GetMelmeLinRewards ();
		HasGetNewReward = true;

	}

	/// <summary>
	/// 领取离线奖励失败，跳过该赛事，领取下一个赛事的奖励
	/// </summary>
	public void onGetOfflineRewardFailed ()
	{
		// Also reached for match types GetUserRankNumber cannot handle, not only after a failed
		// HTTP claim.
		RewardMatchConfigs.RemoveAt (0);
		if (RewardMatchConfigs.Count > 0) {
			Debug.Log ("[GetReward]: CurGetRewardMatchConfig's matchId is " + RewardMatchConfigs [0].MatchId);
			CurGetRewardMatchConfig = RewardMatchConfigs [0];
			GetUserRankNumber ();		
		} else {
			Debug.Log ("[GetReward]: Finish get Reward");
			FinishGetReward ();		
            
		}
	}

	public void onDrawedRewardOnSocket ()
	{
		// Reached once the server acknowledges DrawActivityReward, so the claimed match leaves the
		// queue.
		RewardMatchConfigs.RemoveAt (0);
		if (RewardMatchConfigs.Count > 0) {
			Debug.Log ("[GetReward]: CurGetRewardMatchConfig's matchId is " + RewardMatchConfigs [0].MatchId);
			CurGetRewardMatchConfig = RewardMatchConfigs [0];
			GetUserRankNumber ();		
		} else {
			Debug.Log ("[GetReward]: Finish get Reward");
			FinishGetReward ();		
            
		}
	}

	public void FinishGetReward ()
	{
		Debug.Log ("[GetRewardManager] FinishGetReward");
		// A failed broadcast is only logged, so the flags below are still reset.
		if (HasGetNewReward) {
			try {
				
				Messenger.Broadcast<string,string> ("ShowNoticePopup", "有新的赛事结束，Biubiu已经帮您领取好奖励啦，" +
				"金币、宝石等系统资源奖励已经直接送到您的城堡，其他奖励已经存入您的仓库~", "领取奖励");
			} catch (Messenger.BroadcastException e) {
				Debug.Log ("Exception is :" + e.Message);
			}
		}
		// Clearing both lets the next StartGetReward begin a fresh run.
		IsGettingReward = false;
		HasGetNewReward = false;
	}
}
