/// <summary>
/// These numbers are shared with the game server, so every entry must keep the same value on both
/// sides.
/// </summary>
public class DBdef {
	/// <summary>
	/// In every enum here, INVALID is -1 and valid entries run from 0 without gaps to COUNT - 1, so
	/// COUNT can size a per-player array; this one has 23 slots, 0 to 22.
	/// </summary>
	public enum PLAYER_ATTR : int {
		PLAYER_ATTR_INVALID = -1,	//非法对象
		PLAYER_ATTR_LEVEL = 0,	//玩家等级
		PLAYER_ATTR_HOME_LEVEL = 1,	//基地等级
		PLAYER_ATTR_RMB = 2,	//人民币
		PLAYER_ATTR_EXP = 3,	//经验
		PLAYER_ATTR_TOWER_A = 4,	//tower_a
		PLAYER_ATTR_VIP = 5,	//VIP等级
		PLAYER_ATTR_VIP_MAX = 6,	//最高VIP
		PLAYER_ATTR_VIGOR = 7,	//体力
		PLAYER_ATTR_HONOR = 8,	//荣誉
		PLAYER_ATTR_AGENCY = 9,	//代理通行证
		PLAYER_ATTR_GOLD = 10,	//金币（魔晶）
		PLAYER_ATTR_ITEM_1 = 11,	//道具-增幅剂
		PLAYER_ATTR_ITEM_2 = 12,	//道具-万能卡
		PLAYER_ATTR_ITEM_3 = 13,	//道具-进化材料
		PLAYER_ATTR_ITEM_4 = 14,	//道具-强化材料
		PLAYER_ATTR_ITEM_5 = 15,	//道具-芯片
		PLAYER_ATTR_NAME_BRAND = 16,	//专属名字
		PLAYER_ATTR_LOGIN_REWARD = 17,	//已经领取登陆奖励次数
		PLAYER_ATTR_FIRST_RECHARGE_REWARD = 18,	//首次充值奖励
		PLAYER_ATTR_LEVEL_REWARD = 19,	//玩家等级奖励
		PLAYER_ATTR_RANK = 20,	//排名信息
		PLAYER_ATTR_BEST_RANK = 21,	//最佳排名
		PLAYER_ATTR_GUILD = 22,	//gu ild
		/// <summary>
		/// COUNT is not a slot; a new entry takes its value and COUNT moves up by one.
		/// </summary>
		PLAYER_ATTR_COUNT = 23,	//数量    
	};

	/// <summary>
	/// Indices restart at 0, so this table is numbered apart from PLAYER_ATTR.
	/// </summary>
	public enum PLAYER_ATTR64 : int {
		PLAYER_ATTR64_INVALID = -1,	//非法对象
		PLAYER_ATTR64_ACHIEVEMENT = 0,	//成就点数
		PLAYER_ATTR64_CONTRIBUTION = 1,	//贡献点数
		PLAYER_ATTR64_ALL_SCORE = 2,	//总积分
		PLAYER_ATTR64_ALL_SCORE_1 = 3,	//总积分_1
		PLAYER_ATTR64_ALL_SCORE_2 = 4,	//总积分_2
		PLAYER_ATTR64_ALL_SCORE_3 = 5,	//总积分_3
		PLAYER_ATTR64_ALL_SCORE_4 = 6,	//总积分_4
		PLAYER_ATTR64_SUCCESS = 7,	//成就
		PLAYER_ATTR64_FAILURE = 8,	//失败点数
		PLAYER_ATTR64_COUNT = 9,	//数量
	};

	public enum PLAYER_ATTR_TIME : int {
		PLAYER_ATTR_TIME_INVALID = -1,	//非法对象
		PLAYER_ATTR_TIME_HOMT_TIME = 0,	//基地刷新时间
		PLAYER_ATTR_TIME_TOWER_A_TIME = 1,	//充电桩时间
		PLAYER_ATTR_TIME_LOGIN = 2,	//最后登陆时间
		PLAYER_ATTR_TIME_LOGOUT = 3,	//最后登出时间
		PLAYER_ATTR_TIME_VIGOR_TIME = 4,	//自动补充体力时间
		PLAYER_ATTR_TIME_PVP_OFFLINE_COOLDOWN = 5,	//对手离线导致不能pvp的cd时间点
		PLAYER_ATTR_TIME_PVP_CANDIDATE_COOLDOWN = 6,	//候补pvp冷却时间
		PLAYER_ATTR_TIME_COUNT = 7,	//数量
	};

	/// <summary>
	/// Only one currency is defined, so COUNT is 1.
	/// </summary>
	public enum MONEY_TYPE : int {
		MONEY_TYPE_INVALID = -1,	//非法对象
		MONEY_TYPE_DIAMOND = 0,	//钻石
		MONEY_TYPE_COUNT = 1,	//数量
	};

	public enum PLAYER_ATTR_STRING : int {
		PLAYER_ATTR_STRING_INVALID = -1,	//非法对象
		PLAYER_ATTR_STRING_ACCOUNT = 0,	//账号
		PLAYER_ATTR_STRING_NAME = 1,	//名字
		PLAYER_ATTR_STRING_QQ = 2,	//QQ号
		PLAYER_ATTR_STRING_COUNT = 3,	//数量
	};

	/// <summary>
	/// The _1_0 to _1_5 names are counters 10 to 15 by their comments; there are 15 slots, 0 to 14.
	/// </summary>
	public enum COUNTER_TYPE : int {
		COUNTER_TYPE_INVALID = -1,	//非法对象
		COUNTER_TYPE_COUNT_1 = 0,	//次数计数器1
		COUNTER_TYPE_COUNT_2 = 1,	//次数计数器2
		COUNTER_TYPE_COUNT_3 = 2,	//次数计数器3
		COUNTER_TYPE_COUNT_4 = 3,	//次数计数器4
		COUNTER_TYPE_COUNT_5 = 4,	//次数计数器5
		COUNTER_TYPE_COUNT_6 = 5,	//次数计数器6
		COUNTER_TYPE_COUNT_7 = 6,	//次数计数器7
		COUNTER_TYPE_COUNT_8 = 7,	//次数计数器8
		COUNTER_TYPE_COUNT_9 = 8,	//次数计数器9
		COUNTER_TYPE_COUNT_1_0 = 9,	//次数计数器10
		COUNTER_TYPE_COUNT_1_1 = 10,	//次数计数器11
		COUNTER_TYPE_COUNT_1_2 = 11,	//次数计数器12
		COUNTER_TYPE_COUNT_1_3 = 12,	//次数计数器13
		COUNTER_TYPE_COUNT_1_4 = 13,	//次数计数器14
		COUNTER_TYPE_COUNT_1_5 = 14,	//次数计数器15
		COUNTER_TYPE_COUNT = 15,	//数量
	};

	/// <summary>
	/// Same layout as COUNTER_TYPE: 15 slots, 0 to 14, with _1_0 to _1_5 as counters 10 to 15.
	/// </summary>
	public enum COUNTER64_TYPE : int {
		COUNTER64_TYPE_INVALID = -1,	//非法对象
		COUNTER64_TYPE_BIG_1 = 0,	//大整数次数计数器1
		COUNTER64_TYPE_BIG_2 = 1,	//大整数次数计数器2
		COUNTER64_TYPE_BIG_3 = 2,	//大整数次数计数器3
		COUNTER64_TYPE_BIG_4 = 3,	//大整数次数计数器4
		COUNTER64_TYPE_BIG_5 = 4,	//大整数次数计数器5
		COUNTER64_TYPE_BIG_6 = 5,	//大整数次数计数器6
		COUNTER64_TYPE_BIG_7 = 6,	//大整数次数计数器7
		COUNTER64_TYPE_BIG_8 = 7,	//大整数次数计数器8
		COUNTER64_TYPE_BIG_9 = 8,	//大整数次数计数器9
		COUNTER64_TYPE_BIG_1_0 = 9,	//大整数次数计数器10
		COUNTER64_TYPE_BIG_1_1 = 10,	//大整数次数计数器11
		COUNTER64_TYPE_BIG_1_2 = 11,	//大整数次数计数器12
		COUNTER64_TYPE_BIG_1_3 = 12,	//大整数次数计数器13
		COUNTER64_TYPE_BIG_1_4 = 13,	//大整数次数计数器14
		COUNTER64_TYPE_BIG_1_5 = 14,	//大整数次数计数器15
		COUNTER64_TYPE_COUNT = 15,	//数量
	};

	/// <summary>
	/// Same layout again: 15 slots, 0 to 14, with _1_0 to _1_5 as counters 10 to 15.
	/// </summary>
	public enum COUNTER_TIME_TYPE : int {
		COUNTER_TIME_TYPE_INVALID = -1,	//非法对象
		COUNTER_TIME_TYPE_TIME_1 = 0,	//时间计数器1
		COUNTER_TIME_TYPE_TIME_2 = 1,	//时间计数器2
		COUNTER_TIME_TYPE_TIME_3 = 2,	//时间计数器3
		COUNTER_TIME_TYPE_TIME_4 = 3,	//时间计数器4
		COUNTER_TIME_TYPE_TIME_5 = 4,	//时间计数器5
		COUNTER_TIME_TYPE_TIME_6 = 5,	//时间计数器6
		COUNTER_TIME_TYPE_TIME_7 = 6,	//时间计数器7
		COUNTER_TIME_TYPE_TIME_8 = 7,	//时间计数器8
		COUNTER_TIME_TYPE_TIME_9 = 8,	//时间计数器9
		COUNTER_TIME_TYPE_TIME_1_0 = 9,	//时间计数器10
		COUNTER_TIME_TYPE_TIME_1_1 = 10,	//时间计数器11
		COUNTER_TIME_TYPE_TIME_1_2 = 11,	//时间计数器12
		COUNTER_TIME_TYPE_TIME_1_3 = 12,	//时间计数器13
		COUNTER_TIME_TYPE_TIME_1_4 = 13,	//时间计数器14
		COUNTER_TIME_TYPE_TIME_1_5 = 14,	//时间计数器15
		COUNTER_TIME_TYPE_COUNT = 15,	//数量
	};

	public enum INFOS : int {
		INFOS_INVALID = -1,	//非法对象
		INFOS_INFO_1 = 0,	//日记1
		INFOS_INFO_2 = 1,	//日志2
		INFOS_INFO_3 = 2,	//日记3
		INFOS_INFO_4 = 3,	//日记4
		INFOS_INFO_5 = 4,	//日记5
		INFOS_INFO_6 = 5,	//日记6
		INFOS_INFO_7 = 6,	//日记7
		INFOS_COUNT = 7,	//数量
	};

};
