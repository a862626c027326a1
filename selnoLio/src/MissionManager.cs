/*
 * Tracks the player's daily missions, daily and weekly activity milestones, and the activity
 * points that unlock those milestones, and pays out their rewards. DeserializeMissionConfig builds
 * every dictionary from the server config and must run first, because the progress and Read
 * methods index those dictionaries directly and throw KeyNotFoundException on an ID that was never
 * loaded. Game events such as JoinUsualMatch or CorrectQuestion raise a mission's FinishedNum,
 * capped at its RequireNum, and then save progress through GameManager.Instance.Http. Claiming a
 * mission adds its activity to the day and week totals, sends currency through the socket, and
 * sends item rewards as one HTTP request.
 */
using System;
using System.Collections.Generic;
using LitJson;
using UnityEngine;

/// <summary>
/// Mission IDs select a store by range: below 30 are the usual daily missions in DailyMissionDatas,
/// 30 to 49 are challenge missions, 50 to 99 are activity missions in DailyActivityMissionDatas,
/// and the lookup methods do nothing for 100 or more.
/// </summary>
public class MissionManager {
	public enum GrowMissionType {
		FillInInfo, // (完善资料）完善头像、花名、生日
		TenGames, //（十局达人）答题比赛达到 10 场
		OneHundredGames, //（百局达人）答题比赛达到 100 场
		FiveHundredGames, //（五百局达人）答题比赛达到 500 场
		OneThousandGames, //（千局达人）答题比赛达到 1000 场
		EightyQuestions, //（八十题达人）答对 80 道
		EightHundredQuestions, //（八百题达人）答对 800 道
		TwoThousandQuestions, //（两千题达人）答对 2000 道
		EightThousandQuestions, //（八千题达人）答对 8000 道
		LevelTwo, //（二级达人）答题等级达到 2 级
		LevelFive, // （五级达人）答题等级达到 5 级
		LevelTen, // （十级达人）答题等级达到 10 级
		LevelTwenty, //（二十级达人）答题等级达到 20 级
		CostTwoHundredCoins, //（破费大师）消费 200 金币
		CostTwoThousandCoins, //（大笔一挥）消费 2000 金币
		CostTenThousandCoins, // （金币狙击手）消费 10000 金币
		CostThirtyThousandCoins, //（挥金如土）消费 30000 金币
		GrowMissionTypeCount
	};

	/// <summary>
	/// The enum values 0 to 13 double as mission IDs, so the MissionData constructor can cast an ID
	/// below 30 straight to this type.
	/// </summary>
	public enum UsualDailyMissionType {
		LoginGame, //(今日新人）登录游戏:1/1
		OnceUsualMatch, //（抢到超人）参加一次常规赛比赛:0/1
		OnceRankMatch, //（排位高手）参加一次排位赛比赛:0/1
		OnceGuildMatch, //（上苍之战）参加一次上苍战比赛:0/1
		ThreeTimesRankMatch,
		SixTimesMatch, //（六耳猕猴）参与六次比赛:0/6
		GuildContribution, //（团队精神）当日学团贡献度达到 100 点:0/100
		UseFiveTools, //（法海不懂爱）比赛中共使用 5 次道具:0/5
		CorrectThirtyQuestions, //（三十题达人）答对30道题:0/30
		OnceLottery, //（转盘高手）进行一次抽奖:0/1
		ReservedMission1, // 预留任务
		ReservedMission2, // 预留任务
		ReservedMission3, // 预留任务
		ReservedMission4, // 预留任务
		UsualDailyMissionTypeCount
	}

	/// <summary>
	/// Challenge mission IDs map onto these values as missionID % 30, so IDs 30, 31 and 32 give the
	/// three members in order.
	/// </summary>
	public enum ChallengeDailyMissionType {
		ContinuousCorrectSix, //（六六大顺）连续答对6道题
		ContinuousWinRankMatchTowice, //（双赢高手）排位赛获得两连胜
		ContinuousWinUsualMatchThreeTimes, //（三连战神）常规赛获得三连胜
		ChallengeDailyMissionTypeCount
	};

	/// <summary>
	/// The value is the daily activity ID, and DailyActivityData turns it into a required point
	/// count: Twenty (0) needs 20 points and OneHundred (4) needs 100.
	/// </summary>
	public enum DailyActivityType {
		Twenty, // （20个日常活跃度）
		Forty, // （40个日常活跃度）
		Sixty, // （60个日常活跃度）
		Eighty, // （80个日常活跃度）
		OneHundred // （100个日常活跃度）
	};

	/// <summary>
	/// The value is the weekly activity ID: 0 needs 300 points and 1 needs 600.
	/// </summary>
	public enum WeekActivityType {
		ThreeHundred, // （300个每周活跃度）
		SixHundred // （600个每周活跃度）
	};

	/// <summary>
	/// One reward entry. Either a currency amount that is sent at once over the socket, or an item
	/// ID that is sent with the other items in one HTTP request.
	/// </summary>
	public class MissionReward {
		public enum RewardType {
			BiBiuReward,
			OfflineReward,
			/// <summary>
			/// Item is an alias with the same value as BiBiuReward, so the reward loops treat it as
			/// a currency reward.
			/// </summary>
			Item = BiBiuReward
		}

		public int MissionID;
		public RewardType ItemRewardType;
		public RewardItemType RewardItemType;
		public int RewardCount;
		public int ItemID;
		public string ImageUrl;

		/// <summary>
		/// ItemRewardType is left at its zero value, BiBiuReward, and RewardItemType is left at its
		/// default.
		/// </summary>
		public MissionReward(int missionID, int rewardCount) {
			MissionID = missionID;
			RewardCount = rewardCount;
		}

		/// <summary>
		/// Used for config prizes of type 1. A prize id of 1 gives Coin and an id of 2 gives
		/// Diamond.
		/// </summary>
		public MissionReward(int missionID, RewardItemType rewardItemType, int rewardCount) {
			MissionID = missionID;
			ItemRewardType = RewardType.BiBiuReward;
			this.RewardItemType = rewardItemType;
			RewardCount = rewardCount;
		}

		/// <summary>
		/// Used for config prizes of type 2. RewardCount stays 0, because only ItemID is sent when
		/// the reward is claimed.
		/// </summary>
		public MissionReward(int missionID, int itemID, string imageUrl) {
			MissionID = missionID;
			ItemRewardType = RewardType.OfflineReward;
			ItemID = itemID;
			ImageUrl = imageUrl;
		}
	}

	/// <summary>
	/// Progress and reward state for one mission. The mission counts as finished once FinishedNum
	/// reaches RequireNum.
	/// </summary>
	public class MissionData {
		public int MissionID;
		public List<MissionReward> MissionRewards;
		/// <summary>
		/// Read together with the finished test, this flag decides whether the mission appears in
		/// GetFinishedDailyMissions or in GetRewardedDailyMissions.
		/// </summary>
		public bool HasGetReward;
		public int RequireNum;
		public int FinishedNum;
		public string DescString;
		/// <summary>
		/// Match IDs that count toward this activity mission. JoinActivityMatch adds one progress
		/// point for each listed match that the player joins.
		/// </summary>
		public List<int> ActivityMatchIDs;
		/// <summary>
		/// Activity points that GetRewardOfMission adds to both TodayActivity and TswkActivity when
		/// this mission is claimed.
		/// </summary>
		public int RewardActivity;

		/// <summary>
		/// Used for activeMission config entries, where the title, target count and match list come
		/// from the server rather than from built-in tables.
		/// </summary>
		public MissionData(int missionID, List<MissionReward> missionRewards, int requireNum, string descString,
			List<int> matchIds, int activityValue) {
			MissionID = missionID;
			ActivityMatchIDs = matchIds;
			DescString = descString;
			RequireNum = requireNum;
			MissionRewards = missionRewards;
			RewardActivity = activityValue;
		}

		/// <summary>
		/// Used for the "mission" config section. Text, target and default activity come from the
		/// built-in tables below, keyed by ID. IDs of 50 or more skip the tables, so they keep a
		/// null DescString and a RequireNum of 0.
		/// </summary>
		public MissionData(int missionID, List<MissionReward> missionRewards, int activityValue) {
			MissionID = missionID;
			MissionRewards = missionRewards;
			// IDs from 30 to 49 take the challenge branch. Every challenge mission there needs
			// just one completion and gives 20 activity.
			if (missionID < 50) {
				if (missionID < 30)
					switch ((UsualDailyMissionType) missionID) {
						case UsualDailyMissionType.LoginGame:
							DescString = "登录游戏";
							RequireNum = 1;
							FinishedNum = 1;
							RewardActivity = 5;
							break;
						case UsualDailyMissionType.OnceUsualMatch:
							DescString = "参加一次常规赛比赛";
							RequireNum = 1;
							FinishedNum = 0;
							RewardActivity = 5;
							break;
						case UsualDailyMissionType.OnceRankMatch:
							DescString = "参加一次排位赛比赛";
							RequireNum = 1;
							FinishedNum = 0;
							RewardActivity = 5;
							break;
						case UsualDailyMissionType.OnceGuildMatch:
							DescString = "参加一次学团战";
							RequireNum = 1;
							FinishedNum = 0;
							RewardActivity = 5;
							break;
						case UsualDailyMissionType.ThreeTimesRankMatch:
							DescString = "赢得三场排位比赛";
							RequireNum = 3;
							FinishedNum = 0;
							RewardActivity = 20;
							break;
						case UsualDailyMissionType.SixTimesMatch:
							DescString = "参与六次比赛";
							RequireNum = 6;
							FinishedNum = 0;
							RewardActivity = 10;
							break;
						case UsualDailyMissionType.GuildContribution:
							DescString = "当日学团贡献度达到100点";
							RequireNum = 100;
							FinishedNum = 0;
							RewardActivity = 20;
							break;
						case UsualDailyMissionType.UseFiveTools:
							DescString = "比赛中共使用五次道具";
							RequireNum = 5;
							FinishedNum = 0;
							RewardActivity = 10;
							break;
						case UsualDailyMissionType.CorrectThirtyQuestions:
							DescString = "答对30道题";
							RequireNum = 30;
							FinishedNum = 0;
							RewardActivity = 20;
							break;
						case UsualDailyMissionType.OnceLottery:
							DescString = "进行一次抽奖";
							RequireNum = 1;
							FinishedNum = 0;
							RewardActivity = 5;
							break;
						// The reserved missions never set RewardActivity, so they give 0 activity
						// unless the config supplies a nonzero activeValue.
						case UsualDailyMissionType.ReservedMission1:
							DescString = "预留任务1";
							RequireNum = 3;
							FinishedNum = 0;
							break;
						case UsualDailyMissionType.ReservedMission2:
							DescString = "预留任务2";
							RequireNum = 3;
							FinishedNum = 0;
							break;
						case UsualDailyMissionType.ReservedMission3:
							DescString = "预留任务3";
							RequireNum = 3;
							FinishedNum = 0;
							break;
						case UsualDailyMissionType.ReservedMission4:
							DescString = "预留任务4";
							RequireNum = 3;
							FinishedNum = 0;
							break;
						// Reached for negative IDs, because every usual ID from 0 to 13 has its
						// own case.
						default:
							DescString = "还没添加此任务";
							RequireNum = 5;
							FinishedNum = 0;
							Debug.Log("还没添加此任务， missionID is" + missionID);
							break;
					}
				else //挑战任务
					switch ((ChallengeDailyMissionType) (missionID % 30)) {
						case ChallengeDailyMissionType.ContinuousCorrectSix:
							DescString = "连续答对6道题";
							RequireNum = 1;
							FinishedNum = 0;
							RewardActivity = 20;
							break;
						case ChallengeDailyMissionType.ContinuousWinRankMatchTowice:
							DescString = "排位赛获得2连胜";
							RequireNum = 1;
							FinishedNum = 0;
							RewardActivity = 20;
							break;
						case ChallengeDailyMissionType.ContinuousWinUsualMatchThreeTimes:
							DescString = "常规赛获得3连胜";
							RequireNum = 1;
							FinishedNum = 0;
							RewardActivity = 20;
							break;
						// DescString stays null and RequireNum stays 0 here.
						default:
							Debug.Log("还没添加此任务");
							break;
					}
			}

			// A nonzero config value replaces the built-in activity. LoginGame has a built-in 5,
			// so an activeValue of 8 gives 8, while an activeValue of 0 keeps the 5.
			if (activityValue != 0)
				RewardActivity = activityValue;
		}
	}

	/// <summary>
	/// A weekly activity milestone, claimable once TswkActivity reaches RequireActivityCount.
	/// </summary>
	public class WeekActivityData {
		public int WeekActivityID;
		public WeekActivityType ActivityType;
		public int RequireActivityCount;
		public List<MissionReward> ActivityRewards = new List<MissionReward>();
		public bool HasGetReward;

		public WeekActivityData(int weekActivityID, List<MissionReward> activityRewards) {
			WeekActivityID = weekActivityID;
			// An ID other than 0 or 1 matches no case, so RequireActivityCount stays 0.
			ActivityType = (WeekActivityType) weekActivityID;
			ActivityRewards = activityRewards;
			switch (ActivityType) {
				case WeekActivityType.ThreeHundred:
					RequireActivityCount = 300;
					break;
				case WeekActivityType.SixHundred:
					RequireActivityCount = 600;
					break;
			}
		}
	}

	/// <summary>
	/// A daily activity milestone, claimable once TodayActivity reaches RequireActivityCount.
	/// </summary>
	public class DailyActivityData {
		public int DailyActivityID;
		public DailyActivityType ActivityType;
		public int RequireActivityCount;
		public List<MissionReward> ActivityRewards = new List<MissionReward>();
		public bool HasGetReward;

		/// <summary>
		/// An ID outside 0 to 4 matches no case and leaves RequireActivityCount at 0.
		/// </summary>
		public DailyActivityData(int dailyActivityID, List<MissionReward> activityRewards) {
			DailyActivityID = dailyActivityID;
			ActivityType = (DailyActivityType) dailyActivityID;
			switch (ActivityType) {
				case DailyActivityType.Twenty:
					RequireActivityCount = 20;
					break;
				case DailyActivityType.Forty:
					RequireActivityCount = 40;
					break;
				case DailyActivityType.Sixty:
					RequireActivityCount = 60;
					break;
				case DailyActivityType.Eighty:
					RequireActivityCount = 80;
					break;
				case DailyActivityType.OneHundred:
					RequireActivityCount = 100;
					break;
			}
			ActivityRewards = activityRewards;
		}
	}

	/// <summary>
	/// Usual daily missions, with IDs below 30, built from the "mission" config section.
	/// </summary>
	public Dictionary<int, MissionData> DailyMissionDatas = new Dictionary<int, MissionData>();
	/// <summary>
	/// Activity missions, with IDs from 50 to 99, built from the "activeMission" config section.
	/// </summary>
	public Dictionary<int, MissionData> DailyActivityMissionDatas = new Dictionary<int, MissionData>();
	/// <summary>
	/// The lookup and progress methods never read this dictionary. It is only cleared.
	/// </summary>
	public Dictionary<int, MissionData> DailyChallengeMissionDatas = new Dictionary<int, MissionData>();

	/// <summary>
	/// Keyed by daily activity ID from 0 to 4, as read from "activeDay".
	/// </summary>
	public Dictionary<int, DailyActivityData> DailyActivityDatas = new Dictionary<int, DailyActivityData>();
	public Dictionary<int, WeekActivityData> WeekActivityDatas = new Dictionary<int, WeekActivityData>();
	/// <summary>
	/// Today's activity points. They rise with each claimed mission and are saved and loaded
	/// through the daily activity calls.
	/// </summary>
	public int TodayActivity;
	/// <summary>
	/// This week's activity points, raised together with TodayActivity and saved separately with
	/// the weekly data.
	/// </summary>
	public int TswkActivity;

	/// <summary>
	/// Only the daily-mission and activity-mission ranges are written. IDs from 30 to 49 and IDs of
	/// 100 or more are ignored without error.
	/// </summary>
	public void SetHasGetRewardOfMission(int missionID, bool hasGetReward) {
		if (missionID < 50) {
			if (missionID < 30) {
				var md = DailyMissionDatas[missionID];
				md.HasGetReward = hasGetReward;
			}
		} else if (missionID < 100) {
			var md = DailyActivityMissionDatas[missionID];
			md.HasGetReward = hasGetReward;
		}
	}

	/// <summary>
	/// Adds to the count and caps it at RequireNum, so a finished mission never shows more progress
	/// than its target. For example, GuildContribution at 90 of 100 plus 25 gives 115, which is
	/// stored as 100 and returns true. The result is true on every call once the target is met, not
	/// only on the call that crosses it.
	/// </summary>
	public bool AddFinishedNumOfMissionAndCheckProgress(int missionID, int addFinishedNum) {
		var isFinished = false;
		if (missionID < 50) {
			if (missionID < 30) {
				var md = DailyMissionDatas[missionID];
				md.FinishedNum += addFinishedNum;
				// A negative addFinishedNum can lower the count. Only the upper bound is enforced.
				if (md.FinishedNum >= md.RequireNum) {
					md.FinishedNum = md.RequireNum;
					isFinished = true;
				}
			}
		} else if (missionID < 100) {
			var md = DailyActivityMissionDatas[missionID];
			md.FinishedNum += addFinishedNum;
			if (md.FinishedNum >= md.RequireNum) {
				md.FinishedNum = md.RequireNum;
				isFinished = true;
			}
		}

		return isFinished;
	}

	/// <summary>
	/// Overwrites progress rather than adding to it. ReadDailyMissionData uses it to restore saved
	/// values, still capping them at the target.
	/// </summary>
	public bool SetFinishedNumOfMissionAndCheckProgress(int missionID, int finishedNum) {
		var isFinished = false;
		if (missionID < 50) {
			if (missionID < 30) {
				var md = DailyMissionDatas[missionID];
				md.FinishedNum = finishedNum;
				if (md.FinishedNum >= md.RequireNum) {
					md.FinishedNum = md.RequireNum;
					isFinished = true;
				}
			}
		} else if (missionID < 100) {
			var md = DailyActivityMissionDatas[missionID];
			md.FinishedNum = finishedNum;
			if (md.FinishedNum >= md.RequireNum) {
				md.FinishedNum = md.RequireNum;
				isFinished = true;
			}
		}

		return isFinished;
	}

	/// <summary>
	/// Returns 0 for IDs outside the two stored ranges, so a 0 does not prove that the mission
	/// exists.
	/// </summary>
	public int GetFinishedNumOfMission(int missionID) {
		var res = 0;
		if (missionID < 50) {
			if (missionID < 30) {
				var md = DailyMissionDatas[missionID];
				res = md.FinishedNum;
			}
		} else if (missionID < 100) {
			var md = DailyActivityMissionDatas[missionID];
			res = md.FinishedNum;
		}

		return res;
	}

	/// <summary>
	/// As with GetFinishedNumOfMission, an unstored ID yields 0.
	/// </summary>
	public int GetRequireNumOfMission(int missionID) {
		var res = 0;
		if (missionID < 50) {
			if (missionID < 30) {
				var md = DailyMissionDatas[missionID];
				res = md.RequireNum;
			}
		} else if (missionID < 100) {
			var md = DailyActivityMissionDatas[missionID];
			res = md.RequireNum;
		}

		return res;
	}

	/// <summary>
	/// Claims a mission. Activity points are credited first, then each reward is paid out, then the
	/// flag is set and all three saved states are written, because the claim changes mission state
	/// and both activity totals. The method does not check whether the mission is finished or
	/// already claimed, so callers must check first.
	/// </summary>
	public void GetRewardOfMission(MissionData md) {
		TodayActivity += md.RewardActivity;
		TswkActivity += md.RewardActivity;
		var offlineRewardsStr = string.Empty;
		var offlineRewardsIndex = 0;
		// Coin and diamond rewards each send their own sync packet. Every other reward only adds
		// its ItemID to a comma-separated list.
		foreach (var cr in md.MissionRewards) {
			if (cr.ItemRewardType == MissionReward.RewardType.BiBiuReward) {
				switch (cr.RewardItemType) {
					case RewardItemType.Coin:
						var ps = new Packet.PacketSyncPlayer();
						ps.SetAttr((int)Packet.PacketSyncPlayer.Attrs.ATTR_GOLD, cr.RewardCount);
						GameManager.Instance.Socket.SendUserAttr(ps);
						break;
					case RewardItemType.Diamond:
						var psm = new Packet.PacketSyncMoney();
						psm.SetAttr((int)Packet.PacketSyncMoney.MoneyType.MoneyType_Diamond, cr.RewardCount);
						GameManager.Instance.Socket.SendMoneyAttr(psm);
						break;
				}
			} else {
				// The counter keeps a comma off the front of the list. Items 12 and 7 give "12,7".
				if (offlineRewardsIndex == 0) {
					offlineRewardsStr += cr.ItemID.ToString();
				} else {
					offlineRewardsStr = offlineRewardsStr + "," + cr.ItemID;
				}
				offlineRewardsIndex++;
			}
		}

		// The HTTP request is sent only when at least one item reward exists, so a mission that
		// pays only currency makes no HTTP call.
		if (offlineRewardsStr != string.Empty) {
			var reward = new JsonData();
			reward["pid"] = GameManager.Instance.Data.UserData.ID.ToString();
			reward["pname"] = GameManager.Instance.Data.UserData.UserName;
			reward["head"] = GameManager.Instance.Data.UserData.HeadURL;
			reward["item_id"] = offlineRewardsStr;
			// Mission rewards send the plain mission ID as match_id. Daily and weekly activity
			// rewards add 200 and 300, which keeps the three kinds apart.
			reward["match_id"] = md.MissionID.ToString();
			reward["match_name"] = "任务奖励";
			reward["server"] = GameManager.Instance.Http.HttpServerType;
			GameManager.Instance.Http.GetOfflineRewardsInMission(reward);
		}
		// The flag is set after the payout requests are issued, whatever their outcome.
		md.HasGetReward = true;
		SaveDailyMissionData();
		SaveWeekActivityData();
		SaveDailyActivityData();
	}

	/// <summary>
	/// Pays a daily milestone the same way as GetRewardOfMission, but adds no activity and saves
	/// only the daily activity state. It does not check TodayActivity against RequireActivityCount.
	/// </summary>
	public void GetRewardOfDailyActivity(DailyActivityData ad) {
		var offlineRewardsStr = string.Empty;
		var offlineRewardsIndex = 0;
		foreach (var cr in ad.ActivityRewards) {
			if (cr.ItemRewardType == MissionReward.RewardType.BiBiuReward) {
				switch (cr.RewardItemType) {
					case RewardItemType.Coin:
						var ps = new Packet.PacketSyncPlayer();
						ps.SetAttr((int)Packet.PacketSyncPlayer.Attrs.ATTR_GOLD, cr.RewardCount);
						GameManager.Instance.Socket.SendUserAttr(ps);
						break;
					case RewardItemType.Diamond:
						var psm = new Packet.PacketSyncMoney();
						psm.SetAttr((int)Packet.PacketSyncMoney.MoneyType.MoneyType_Diamond, cr.RewardCount);
						GameManager.Instance.Socket.SendMoneyAttr(psm);
						break;
				}
			} else {
				if (offlineRewardsIndex == 0) {
					offlineRewardsStr += cr.ItemID.ToString();
				} else {
					offlineRewardsStr = offlineRewardsStr + "," + cr.ItemID;
				}
				offlineRewardsIndex++;
			}
		}

		if (offlineRewardsStr != string.Empty) {
			var reward = new JsonData();
			reward["pid"] = GameManager.Instance.Data.UserData.ID.ToString();
			reward["pname"] = GameManager.Instance.Data.UserData.UserName;
			reward["head"] = GameManager.Instance.Data.UserData.HeadURL;
			reward["item_id"] = offlineRewardsStr;
			// For example, daily activity ID 2 is sent as match_id "202".
			reward["match_id"] = (200 + ad.DailyActivityID).ToString();
			reward["match_name"] = "日常活跃度";
			reward["server"] = GameManager.Instance.Http.HttpServerType;
			GameManager.Instance.Http.GetOfflineRewardsInMission(reward);
		}

		ad.HasGetReward = true;
		SaveDailyActivityData();
	}

	/// <summary>
	/// The weekly counterpart of GetRewardOfDailyActivity. It saves only the weekly activity state
	/// and does not check TswkActivity.
	/// </summary>
	public void GetRewardOfWeekActivity(WeekActivityData ad) {
		var offlineRewardsStr = string.Empty;
		var offlineRewardsIndex = 0;
		foreach (var cr in ad.ActivityRewards) {
			if (cr.ItemRewardType == MissionReward.RewardType.BiBiuReward) {
				switch (cr.RewardItemType) {
					case RewardItemType.Coin:
						var ps = new Packet.PacketSyncPlayer();
						ps.SetAttr((int)Packet.PacketSyncPlayer.Attrs.ATTR_GOLD, cr.RewardCount);
						GameManager.Instance.Socket.SendUserAttr(ps);
						break;
					case RewardItemType.Diamond:
						var psm = new Packet.PacketSyncMoney();
						psm.SetAttr((int)Packet.PacketSyncMoney.MoneyType.MoneyType_Diamond, cr.RewardCount);
						GameManager.Instance.Socket.SendMoneyAttr(psm);
						break;
				}
			} else {
				if (offlineRewardsIndex == 0) {
					offlineRewardsStr += cr.ItemID.ToString();
				} else {
					offlineRewardsStr = offlineRewardsStr + "," + cr.ItemID;
				}
				offlineRewardsIndex++;
			}
		}

		if (offlineRewardsStr != string.Empty) {
			var reward = new JsonData();
			reward["pid"] = GameManager.Instance.Data.UserData.ID.ToString();
			reward["pname"] = GameManager.Instance.Data.UserData.UserName;
			reward["head"] = GameManager.Instance.Data.UserData.HeadURL;
			reward["item_id"] = offlineRewardsStr;
			// For example, weekly activity ID 1 is sent as "301".
			reward["match_id"] = (300 + ad.WeekActivityID).ToString();
			reward["match_name"] = "每周活跃度";
			reward["server"] = GameManager.Instance.Http.HttpServerType;
			GameManager.Instance.Http.GetOfflineRewardsInMission(reward);
		}

		ad.HasGetReward = true;
		SaveWeekActivityData();
	}

	/// <summary>
	/// Missions that are finished but not yet claimed, from both stores, usual missions first.
	/// Challenge missions are never included.
	/// </summary>
	public List<MissionData> GetFinishedDailyMissions() {
		var res = new List<MissionData>();
		foreach (var md in DailyMissionDatas.Values) {
			if (md.FinishedNum >= md.RequireNum && !md.HasGetReward) res.Add(md);
		}
		foreach (var md in DailyActivityMissionDatas.Values) {
			if (md.FinishedNum >= md.RequireNum && !md.HasGetReward) res.Add(md);
		}

		Debug.Log("GetFinishedDailyMissions Count is " + res.Count);
		return res;
	}

	/// <summary>
	/// Finished and claimed missions from both stores.
	/// </summary>
	public List<MissionData> GetRewardedDailyMissions() {
		var res = new List<MissionData>();
		foreach (var md in DailyMissionDatas.Values) {
			if (md.FinishedNum >= md.RequireNum && md.HasGetReward) res.Add(md);
		}
		foreach (var md in DailyActivityMissionDatas.Values) {
			if (md.FinishedNum >= md.RequireNum && md.HasGetReward) res.Add(md);
		}

		Debug.Log("GetRewardedDailyMissions Count is " + res.Count);
		return res;
	}

	/// <summary>
	/// Missions below their target, whether claimed or not.
	/// </summary>
	public List<MissionData> GetUnFinishedDailyMissions() {
		var res = new List<MissionData>();
		foreach (var md in DailyMissionDatas.Values) {
			if (md.FinishedNum < md.RequireNum) res.Add(md);
		}
		foreach (var md in DailyActivityMissionDatas.Values) {
			if (md.FinishedNum < md.RequireNum) res.Add(md);
		}

		Debug.Log("GetUnFinishedDailyMissions Count is " + res.Count);
		return res;
	}

	/// <summary>
	/// Empties every store but leaves TodayActivity and TswkActivity unchanged.
	/// </summary>
	public void ClearDatas() {
		DailyMissionDatas.Clear();
		DailyActivityMissionDatas.Clear();
		DailyChallengeMissionDatas.Clear();
		DailyActivityDatas.Clear();
		WeekActivityDatas.Clear();
	}

	/// <summary>
	/// Rebuilds all stores from the server config, which has sections "mission",
	/// "challengeMission", "activeMission", "activeDay" and "activeWeek". Each section is a JSON
	/// object keyed by numeric ID strings. A repeated key would make Dictionary.Add throw, and a
	/// key that is not a number makes Int32.Parse throw.
	/// </summary>
	public void DeserializeMissionConfig(JsonData data) {
		// Clearing first lets this run again on a fresh config. It also wipes any progress, so
		// saved state must be read back afterwards.
		ClearDatas();
		Debug.Log("Start Deserialize MissionConfig");
		Debug.Log("Start Deserialize mission");
		var ms = data["mission"];
		foreach (var missionKey in ms.Keys) {
			var rewards = ms[missionKey]["prize"];
			var missionID = Int32.Parse(missionKey);
			var rewardData = new List<MissionReward>();
			// The same prize decoding is used in all four sections: type 1 is currency chosen by
			// id (1 for coin, 2 for diamond) with a count, and type 2 is an item with an id and an
			// image URL.
			for (var i = 0; i < rewards.Count; i++) {
				var prize = rewards[i];
				var type = (int) prize["type"];
				MissionReward reward = null;
				if (type == 1) {
					if ((int) prize["id"] == 1) {
						reward = new MissionReward(missionID, RewardItemType.Coin, (int) prize["count"]);
					} else if ((int) prize["id"] == 2) {
						reward = new MissionReward(missionID, RewardItemType.Diamond, (int) prize["count"]);
					}
				} else if (type == 2) {
					reward = new MissionReward(missionID, (int) prize["id"], (string) prize["img"]);
				}

				rewardData.Add(reward);
			}

			// Passed on to the constructor, where a nonzero value overrides the built-in activity
			// for that ID.
			var activityValue = (int)ms[missionKey]["activeValue"];
			DailyMissionDatas.Add(missionID, new MissionData(missionID, rewardData, activityValue));
		}

		Debug.Log("Start Deserialize chellengeMission");
		var ccs = data["challengeMission"];
		foreach (var challengeMissionKey in ccs.Keys) {
		}

		Debug.Log("Start Deserialize activeMission");
		var acs = data["activeMission"];
		foreach (var activeMissionKey in acs.Keys) {
			var rewards = acs[activeMissionKey]["prize"];
			var missionID = Int32.Parse(activeMissionKey);
			var rewardData = new List<MissionReward>();
			for (var i = 0; i < rewards.Count; i++) {
				var prize = rewards[i];
				var type = (int) prize["type"];
				MissionReward reward = null;
				if (type == 1) {
					if ((int) prize["id"] == 1) {
						reward = new MissionReward(missionID, RewardItemType.Coin, (int) prize["count"]);
					} else if ((int) prize["id"] == 2) {
						reward = new MissionReward(missionID, RewardItemType.Diamond, (int) prize["count"]);
					}
				} else if (type == 2) {
					reward = new MissionReward(missionID, (int) prize["id"], (string) prize["img"]);
				}

				rewardData.Add(reward);
			}

			// Activity missions take their target and title from config. FinishedNum starts at 0
			// and HasGetReward at false.
			var requireNum = (int) acs[activeMissionKey]["times"];
			var descString = (string) acs[activeMissionKey]["title"];
			var matchIds = new List<int>();
			// Copies the config's matchIds array into the list that JoinActivityMatch searches.
			for (var i = 0; i < acs[activeMissionKey]["matchIds"].Count; i++)
				matchIds.Add((int) acs[activeMissionKey]["matchIds"][i]);
			var activityValue = (int) acs[activeMissionKey]["activeValue"];
			DailyActivityMissionDatas.Add(missionID, new MissionData(missionID, rewardData, requireNum, descString,
				matchIds, activityValue));
		}

		Debug.Log("Start Deserialize activeDay");
		var das = data["activeDay"];
		foreach (var dailyActivityKey in das.Keys) {
			var rewards = das[dailyActivityKey]["prize"];
			var missionID = Int32.Parse(dailyActivityKey);
			var rewardData = new List<MissionReward>();
			for (var i = 0; i < rewards.Count; i++) {
				var prize = rewards[i];
				var type = (int) prize["type"];
				MissionReward reward = null;
				if (type == 1) {
					if ((int) prize["id"] == 1) {
						reward = new MissionReward(missionID, RewardItemType.Coin, (int) prize["count"]);
					} else if ((int) prize["id"] == 2) {
						reward = new MissionReward(missionID, RewardItemType.Diamond, (int) prize["count"]);
					}
				} else if (type == 2) {
					reward = new MissionReward(missionID, (int) prize["id"], (string) prize["img"]);
				}

				rewardData.Add(reward);
			}

			// The key is both the dictionary key and the milestone's enum value, so "0" to "4"
			// must line up with the 20 to 100 point tiers.
			DailyActivityDatas.Add(missionID, new DailyActivityData(missionID, rewardData));
		}

		Debug.Log("Start Deserialize activeWeek");
		var awks = data["activeWeek"];
		foreach (var weekActivityKey in awks.Keys) {
			var rewards = awks[weekActivityKey]["prize"];
			var missionID = Int32.Parse(weekActivityKey);
			var rewardData = new List<MissionReward>();
			for (var i = 0; i < rewards.Count; i++) {
				var prize = rewards[i];
				var type = (int) prize["type"];
				MissionReward reward = null;
				if (type == 1) {
					if ((int) prize["id"] == 1) {
						reward = new MissionReward(missionID, RewardItemType.Coin, (int) prize["count"]);
					} else if ((int) prize["id"] == 2) {
						reward = new MissionReward(missionID, RewardItemType.Diamond, (int) prize["count"]);
					}
				} else if (type == 2) {
					reward = new MissionReward(missionID, (int) prize["id"], (string) prize["img"]);
				}

				rewardData.Add(reward);
			}

			// Keys "0" and "1" map to the 300 and 600 point tiers.
			WeekActivityDatas.Add(missionID, new WeekActivityData(missionID, rewardData));
		}
	}

	public void InitRandomChallenge() {
	}

	/// <summary>
	/// Restores saved progress from a response shaped as data.content, keyed by mission ID. This
	/// must follow DeserializeMissionConfig, or the dictionary lookups throw for missing IDs.
	/// </summary>
	public void ReadDailyMissionData(JsonData missionData) {
		var content = missionData["data"]["content"];
		Debug.Log("ReadDailyMissionData str is :" + content.ToJson());
		foreach (var missionID in content.Keys) {
			var mt = Int32.Parse(missionID);
			// Each entry goes through the set method, so a stored count above the current target
			// is capped again.
			SetFinishedNumOfMissionAndCheckProgress(mt, (int) content[missionID]["FinishedNum"]);
			SetHasGetRewardOfMission(mt, (bool) content[missionID]["HasGetReward"]);
		}

		// Listeners are notified only after every entry has been applied. An exception thrown by a
		// listener is logged and not passed on.
		try {
			Messenger.Broadcast("onGetMissionDataFromHttp");
		} catch (Exception e) {
			Debug.Log("In ReadDailyMissionData Error is " + e.Message);
		}
	}

	/// <summary>
	/// Writes both mission stores into one JSON object, for example
	/// {"1":{"HasGetReward":false,"FinishedNum":0}}, which is the shape ReadDailyMissionData reads
	/// back. If an ID were in both stores, the activity-mission entry would overwrite the other.
	/// </summary>
	public void SaveDailyMissionData() {
		var json = new JsonData();
		foreach (var missionID in DailyMissionDatas.Keys) {
			var md = DailyMissionDatas[missionID];
			// Each entry is replaced as a whole, so only the two fields written here are saved.
			json[missionID.ToString()] = new JsonData();
			json[missionID.ToString()]["HasGetReward"] = md.HasGetReward;
			json[missionID.ToString()]["FinishedNum"] = md.FinishedNum;
		}

		foreach (var missionID in DailyActivityMissionDatas.Keys) {
			var md = DailyActivityMissionDatas[missionID];
			json[missionID.ToString()] = new JsonData();
			json[missionID.ToString()]["HasGetReward"] = md.HasGetReward;
			json[missionID.ToString()]["FinishedNum"] = md.FinishedNum;
		}

		var missionStr = json.ToJson();
		GameManager.Instance.Http.SaveDailyMissionData(missionStr);
	}

	/// <summary>
	/// Restores TodayActivity and the claimed flags from data.content. Every ID under HasGetReward
	/// must already exist in DailyActivityDatas.
	/// </summary>
	public void ReadDailyActivityData(JsonData activityData) {
		var content = activityData["data"]["content"];
		// A required field: the JsonData lookup fails if it is absent.
		TodayActivity = (int) content["TodayActivity"];
		foreach (var activityID in content["HasGetReward"].Keys) {
			var dai = Int32.Parse(activityID);
			DailyActivityDatas[dai].HasGetReward = (bool) content["HasGetReward"][activityID];
		}
	}

	/// <summary>
	/// Writes {"HasGetReward":{id:bool,...},"TodayActivity":n}, the shape ReadDailyActivityData
	/// expects.
	/// </summary>
	public void SaveDailyActivityData() {
		var json = new JsonData();
		json["HasGetReward"] = new JsonData();
		foreach (var activityID in DailyActivityDatas.Keys) {
			var da = DailyActivityDatas[activityID];
			json["HasGetReward"][activityID.ToString()] = da.HasGetReward;
		}

		json["TodayActivity"] = TodayActivity;
		var activityStr = json.ToJson();
		GameManager.Instance.Http.SaveDailyActivity(activityStr);
	}

	/// <summary>
	/// The weekly counterpart of ReadDailyActivityData. It uses TswkActivity and WeekActivityDatas.
	/// </summary>
	public void ReadWeekActivityData(JsonData activityData) {
		var content = activityData["data"]["content"];
		TswkActivity = (int) content["TswkActivity"];
		foreach (var activityID in content["HasGetReward"].Keys) {
			var wai = Int32.Parse(activityID);
			WeekActivityDatas[wai].HasGetReward = (bool) content["HasGetReward"][activityID];
		}
	}

	/// <summary>
	/// Writes {"HasGetReward":{...},"TswkActivity":n} for ReadWeekActivityData.
	/// </summary>
	public void SaveWeekActivityData() {
		var json = new JsonData();
		json["HasGetReward"] = new JsonData();
		foreach (var activityID in WeekActivityDatas.Keys) {
			var wa = WeekActivityDatas[activityID];
			json["HasGetReward"][activityID.ToString()] = wa.HasGetReward;
		}

		json["TswkActivity"] = TswkActivity;
		var activityStr = json.ToJson();
		GameManager.Instance.Http.SaveWeekActivity(activityStr);
	}

	/// <summary>
	/// One joined match adds one point to every activity mission that lists it, and then saves once
	/// for all of them.
	/// </summary>
	public void JoinActivityMatch(int matchID) {
		foreach (var mdi in DailyActivityMissionDatas.Values) {
			if (mdi.ActivityMatchIDs.Contains(matchID))
				AddFinishedNumOfMissionAndCheckProgress(mdi.MissionID, 1);
		}

		SaveDailyMissionData();
	}

	/// <summary>
	/// Each join counts both toward its own one-time mission and toward the shared six-match
	/// mission. The rank and guild variants below follow the same pattern.
	/// </summary>
	public void JoinUsualMatch() {
		// 参加一次常规赛比赛
		AddFinishedNumOfMissionAndCheckProgress((int) MissionManager.UsualDailyMissionType.OnceUsualMatch, 1);
		// 参与六次比赛
		AddFinishedNumOfMissionAndCheckProgress((int) MissionManager.UsualDailyMissionType.SixTimesMatch, 1);
		SaveDailyMissionData();
	}

	public void JoinRankMatch() {
		// 参加一次排位赛比赛
		AddFinishedNumOfMissionAndCheckProgress((int) MissionManager.UsualDailyMissionType.OnceRankMatch, 1);
		// 参与六次比赛
		AddFinishedNumOfMissionAndCheckProgress((int) MissionManager.UsualDailyMissionType.SixTimesMatch, 1);
		SaveDailyMissionData();
	}

	public void JoinGuildMatch() {
		// 参加一次学团战
		AddFinishedNumOfMissionAndCheckProgress((int) MissionManager.UsualDailyMissionType.OnceGuildMatch, 1);
		// 参与六次比赛
		AddFinishedNumOfMissionAndCheckProgress((int) MissionManager.UsualDailyMissionType.SixTimesMatch, 1);
		SaveDailyMissionData();
	}

	/// <summary>
	/// Counts toward the three-rank-win mission. Progress past the target is capped at 3.
	/// </summary>
	public void WinRankMatch() {
		AddFinishedNumOfMissionAndCheckProgress((int) MissionManager.UsualDailyMissionType.ThreeTimesRankMatch,
			1);
		SaveDailyMissionData();
	}

	/// <summary>
	/// Adds the whole contribution at once. For example, 40 and then 70 reach 110, which is stored
	/// as 100.
	/// </summary>
	public void AddGuildContribution(int contributionNum) {
		AddFinishedNumOfMissionAndCheckProgress((int) MissionManager.UsualDailyMissionType.GuildContribution,
			contributionNum);
		SaveDailyMissionData();
	}

	public void UseTools() {
		AddFinishedNumOfMissionAndCheckProgress((int) MissionManager.UsualDailyMissionType.UseFiveTools, 1);
		SaveDailyMissionData();
	}

	/// <summary>
	/// Adds the number answered correctly in one go, capped at 30.
	/// </summary>
	public void CorrectQuestion(int correctNum) {
		AddFinishedNumOfMissionAndCheckProgress((int) MissionManager.UsualDailyMissionType.CorrectThirtyQuestions,
			correctNum);
		SaveDailyMissionData();
	}

	public void Lottery() {
		AddFinishedNumOfMissionAndCheckProgress((int) MissionManager.UsualDailyMissionType.OnceLottery, 1);
		SaveDailyMissionData();
	}

	private void Start() {
	}

	private void Update() {
	}
}
