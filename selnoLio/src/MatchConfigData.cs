using UnityEngine;
using LitJson;
using System.Collections.Generic;

/// <summary>
/// Holds one match's configuration parsed from a server JSON object. Its schedule helpers compare
/// the stored start, end and entry-deadline fields with GameManager's current day of year and
/// minute of day to produce states and countdown text.
/// </summary>
public class MatchConfigData {
	public enum MatchState
	{
		Before=0,
		Start=1,
		End=2
	}
	public enum MatchType
	{
		IndivRegular=1,
		GuildRegular=2,
		IndivTournament=3,
		GuildTournament=4
	}

	public enum MatchOpenState
	{
		Close=0,
		Open=1,
	}

	/// <summary>
	/// Filled by casting the raw rank_type integer, so a value outside the listed members is kept
	/// as that number rather than rejected.
	/// </summary>
	public enum RankListSortType
	{
		SortByScore=0,
		SortBySuccess=1,
	}

	public enum MatchQuestionType
	{
		Choice=1,
		FindSomething=2,
		DoTeacher=3,
		Judge=4
	}
	public int MatchId
	{
		get;
		private set;
	}


	public int ActivityId
	{
		get;
		private set;
	}
	public string MatchName
	{
		get;
		private set;
	}
	public RankListSortType RankType
	{
		get;
		private set;
	}
	public string RankText
	{
		get;
		private set;
	}
	public int VigorCost
	{
		get;
		private set;
	}
	public MatchType Type
	{
		get;
		private set;
	}

	/// <summary>
	/// Start and end days are compared with GameManager.GetDayOfYear, and the times with
	/// GetMinuteOfDay, so times count minutes from midnight; for example 600 is divided by 60 into
	/// 10 hours.
	/// </summary>
	public int StartDay {
		get;
		private set;
	}
	public int StartTime {
		get;
		private set;
	}
	public int EndDay{get;
		private set;
	}
	public int EndTime{
		get;
		private set;
	}
	public string RuleUrl
	{
		get;
		private set;
	}
	public bool NeedEntry
	{
		get;
		private set;
	}
	/// <summary>
	/// Set only when need_entry is non-zero; otherwise this and EntryEndTime stay 0.
	/// </summary>
	public int EntryEndDay
	{
		get;
		private set;
	}
	public int EntryEndTime
	{
		get;
		private set;
	}
	/// <summary>
	/// Set to -1 when the key is missing or holds an empty string. A numeric string is parsed with
	/// int.Parse, which throws on other text. A value that is neither string nor int leaves the
	/// default 0.
	/// </summary>
	public int Location
	{
		get;
		private set;
	}
	public string Tips
	{
		get;
		private set;
	}
	public string IconUrl
	{
		get;
		private set;
	}
	public string FlagIconUrl
	{
		get;
		private set;
	}
	public string DuelUrl
	{
		get;
		private set;
	}
	public int QuestionNum
	{
		get;
		private set;
	}
	public MatchQuestionType QuestionType
	{
		get;
		private set;
	}

	public MatchQuestionData CurMatchQuestionData;
	public List<MatchQuestionData> QuestionBankList=new List<MatchQuestionData> ();
	public List<MatchRewardRow> RewardRowList =new List<MatchRewardRow>();
	public List<Organize> OrganizeList =new List<Organize>();

	public List<OnlineReward> OnlineRewardList = new List<OnlineReward>();
	public List<OfflineReward> OfflineRewardList = new List<OfflineReward> ();
	public BossInfo BossInfo;
	public List<BossCost> BossCostList=new List<BossCost>();
	/// <summary>
	/// An empty list means the match is shown on every server; see IsInThisServer.
	/// </summary>
	public List<int> ServerTypes = new List<int>();
	public MatchConfigData () {
	}
	/// <summary>
	/// Keys that are guarded with Keys.Contains are optional and get defaults. Every other key is
	/// read directly and cast, so a missing or differently typed required field makes construction
	/// fail partway through.
	/// </summary>
	public MatchConfigData(JsonData data)
	{
		
		MatchId=(int)data["id"];
		Debug.Log("MatchConfigData matchId = "+MatchId);
		MatchName=(string)data["name"];
		if(data.Keys.Contains("flagIconUrl"))
		{
			FlagIconUrl=(string)data["flagIconUrl"];
		}
		if (data.Keys.Contains ("servers")) {
			for(int i=0;i<data["servers"].Count;i++)
			{
				ServerTypes.Add((int)data["servers"][i]);
			}
		}
		else
		{
			ServerTypes.Clear();
		}

		if (data.Keys.Contains ("activityId")) {

			ActivityId=(int)data["activityId"];
		} else {
			ActivityId=0;
		}
		RankType=(RankListSortType)(int)data["rank_type"];

		RankText=(string)data["rank_text"];
		Type=(MatchType)(int)data["type"];
		VigorCost=(int)data["hp_cost"];


		if (data.Keys.Contains ("location")) {
			

			if (data ["location"].IsString) {
				if ((string)data ["location"] == string.Empty){
					Location = -1;
				}else{
					Location=int.Parse((string)data["location"]);
				}
			}else if (data["location"].IsInt)
			{
				
				Location=(int)data["location"];
			}
		} else {
			Location=-1;
		}
		StartDay=(int)data["start_day"];
		StartTime=(int)data["start_time"];
		EndDay=(int)data["end_day"];
		EndTime=(int)data["end_time"];
		// Entry deadline fields are read only when need_entry is non-zero, so they are required in
		// that case alone.
		if(data.Keys.Contains("need_entry")){
			if((int)data["need_entry"]!=0)
			{
				NeedEntry=true;
				EntryEndDay=(int)data["entry_end_day"];
				EntryEndTime=(int)data["entry_end_time"];
			}
			else
			{
				NeedEntry=false;
			}
		}
		else{
			NeedEntry=false;
		}
		if(data.Keys.Contains("rule_url")){
			RuleUrl=(string)data["rule_url"];
		}
		 Tips=(string)data["tips"];
		IconUrl=(string)data["icon"];
		if (data.Keys.Contains ("duel_icon")) {
			
			DuelUrl=(string)data["duel_icon"];
		} else {
			DuelUrl=string.Empty;
		}
		QuestionNum=(int)data["question_count"];
		QuestionType=(MatchQuestionType)(int)data["question_type"];
		JsonData questions=data["questions"];
		// Questions keep their JSON order, which GetQuestion relies on when it returns the first
		// match for a course.
		for (int i=0; i<questions.Count; i++) {
			MatchQuestionData question=new MatchQuestionData(questions[i]);
			QuestionBankList.Add(question);
		}
		JsonData rewardRows=data["reward_columns"];
		for (int i=0; i<rewardRows.Count; i++) {
			// The row's position in reward_columns becomes its Index, not a value from the JSON.
			MatchRewardRow rewardRow=new MatchRewardRow(rewardRows[i],i);
			RewardRowList.Add(rewardRow);
		}

		JsonData offlineRewards = data ["offline_rewards"];
		for (int i=0; i<offlineRewards.Count; i++) {
			OfflineReward reward=new OfflineReward(offlineRewards[i]);
			OfflineRewardList.Add(reward);
		}
		// Entries under melmelin_rewards are stored as OnlineReward objects.
		JsonData melmelinRewards = data ["melmelin_rewards"];
		for (int i=0; i<melmelinRewards.Count; i++) {
			OnlineReward reward=new OnlineReward(melmelinRewards[i]);
			OnlineRewardList.Add(reward);
		}
		JsonData organs=data["organs"];
		for (int i=0; i<organs.Count; i++) {
			// The organizer id is its position in organs. GetMatchOrganizeByOrganId looks ids up
			// against these positions.
			Organize organize=new Organize(organs[i],i);
			OrganizeList.Add(organize);
		}
		// BossInfo stays null when boss_info is absent, so callers must check it before use.
		if(data.Keys.Contains("boss_info")){
			JsonData bossInfo = data ["boss_info"];
			BossInfo = new BossInfo(bossInfo);
		}
		if (data.Keys.Contains ("boss_cost")) {
			for(int i=0;i<data["boss_cost"].Count;i++)
			{
				BossCost bossCost=new BossCost(data["boss_cost"][i]);
				BossCostList.Add(bossCost);
			}
		}
	}




	/// <summary>
	/// Collects the distinct courses of the question bank in first-seen order. List.Contains makes
	/// each check linear, and an empty bank returns an empty list.
	/// </summary>
	public List<Course> GetCoursList()
	{
		List<Course> list=new List<Course>();
		for (int i = 0; i < QuestionBankList.Count; i++) {
			
			if(!list.Contains(QuestionBankList[i].QuestionCourse))
			{
				list.Add(QuestionBankList[i].QuestionCourse);
			}
		}
		return list;
	}
	/// <summary>
	/// Same de-duplication as GetCoursList, but over the course name strings taken from
	/// MatchQuestionData.CourseStr.
	/// </summary>
	public List<string> GetCourseStrList()
	{
		List<string> strList=new List<string>();
		for (int i = 0; i < QuestionBankList.Count; i++) {
			
			if(!strList.Contains(QuestionBankList[i].QuestionCourseStr))
			{
				strList.Add(QuestionBankList[i].QuestionCourseStr);
			}
		}
		return strList;
	}

	/// <summary>
	/// Returns the first cost whose BossIndex matches. Otherwise it falls back to the last entry in
	/// list order; for indices [1,2,3] and a request for 5, the entry for 3 comes back. An empty
	/// BossCostList makes the fallback index -1, which throws.
	/// </summary>
	public BossCost GetCurBossCost(int bossIndex)
	{
		for (int i = 0; i < BossCostList.Count; i++) {
			BossCost cost=BossCostList[i];
			if(cost.BossIndex==bossIndex)
			{
				return cost;
			}
		}
		return BossCostList[BossCostList.Count-1];
	}

	//判断该赛事所选服是否为本服
	public bool IsInThisServer()
	{
		//如果serverList 为空则显示两服
		if (ServerTypes.Count == 0) {
			return true;
		}
		//匹配是否是本服
		for (int i=0;i<ServerTypes.Count ; i++) {
			
			// Server ids are compared as strings with HttpServerType, and an entry of 0 matches
			// any server. For example, ServerTypes [2] with HttpServerType "2" returns true.
			if (ServerTypes[i].ToString() == GameManager.Instance.Http.HttpServerType||ServerTypes[i]==0) {
				
				return true;
			}
		}
		return false;
	}
	/// <summary>
	/// Builds a countdown to the entry deadline as days, hours and minutes followed by the closing
	/// text. It returns an empty string when entry is not needed or the deadline has passed.
	/// </summary>
	public string GetEntryStateString()
	{
		int dayGap=0;
		int hourGap=0;
		int minuteGap=0;
		string dayString=string.Empty;
		string hourString=string.Empty;
		string minuteString=string.Empty;
		int curDayOfYear=GameManager.Instance.GetDayOfYear();
		int curMinute=GameManager.Instance.GetMinuteOfDay();
		if (NeedEntry) {
			// Worked example: current day 100 at minute 600, deadline day 102 at minute 540. Since
			// 600 > 540, one day is borrowed: dayGap = 102-1-100 = 1 and hourGap =
			// (540+1440-600)/60 = 23, giving 1 day 23 hours.
			if (curDayOfYear < EntryEndDay) {
				if(curMinute<=EntryEndTime)
				{
					dayGap=	EntryEndDay - curDayOfYear;
					hourGap=(EntryEndTime - curMinute)/ 60;
				}
				else
				{
					dayGap=	EntryEndDay -1 - curDayOfYear;
					hourGap=(EntryEndTime + 24*60 - curMinute)/ 60;
				}
				// Adding 1440 does not change the remainder mod 60, because 1440 is a multiple of
				// 60. It keeps the left operand non-negative, so C#'s % never yields a negative
				// minute count in either branch.
				minuteGap = (EntryEndTime + 24*60 -curMinute) % 60;
				
				// Zero parts are left out. If every part is zero, only the suffix text remains.
				if(dayGap>0)
				{
					dayString=dayGap+"天";
				}
				if(hourGap>0)
				{
					hourString = hourGap+"小时";
				}
				if(minuteGap>0)
				{
					minuteString=minuteGap+"分钟";
				}
				return dayString+hourString+minuteString+"后\n结束报名";
			}else if(curDayOfYear==EntryEndDay &&curMinute<EntryEndTime)
			{
				hourGap = (EntryEndTime - curMinute)/ 60;
				minuteGap = (EntryEndTime - curMinute) % 60;

				if(hourGap>0)
				{
					hourString = hourGap+"小时";
				}
				if(minuteGap>0)
				{
					minuteString =minuteGap+"分钟";
				}
				return hourString+minuteString+"后\n结束报名";
			}
		}
		return string.Empty;
	}

	/// <summary>
	/// Picks a status line by which part of the schedule today falls in. The daily window StartTime
	/// to EndTime repeats on each match day. Outside the window, the text counts down to the next
	/// opening or closing; after the final window it reports that the match is over.
	/// </summary>
	public string GetStateString()
	{
		int dayGap=0;
		int hourGap=0;
		int minuteGap=0;
		string dayString=string.Empty;
		string hourString=string.Empty;
		string minuteString=string.Empty;
		int curDayOfYear=GameManager.Instance.GetDayOfYear();
		int curMinute=GameManager.Instance.GetMinuteOfDay();
		// Before the start day, the countdown borrows a day in the same way as
		// GetEntryStateString.
		if (curDayOfYear < StartDay) {
			if(curMinute<=StartTime)
			{
				dayGap=	StartDay - curDayOfYear;
				hourGap=(StartTime - curMinute)/ 60;
			}
			else
			{
				dayGap=	StartDay -1 - curDayOfYear;
				hourGap=(StartTime + 24*60 - curMinute)/ 60;
			}
			minuteGap = (StartTime + 24*60 -curMinute) % 60;
			
			if(dayGap>0)
			{
				dayString=dayGap+"天";
			}
			if(hourGap>0)
			{
				hourString = hourGap+"小时";
			}
			if(minuteGap>0)
			{
				minuteString=minuteGap+"分钟";
			}
			return dayString+hourString+minuteString+"后开始";
		}else if(curDayOfYear==StartDay && StartDay!=EndDay)
		{
			if(curMinute<StartTime)
			{
				hourGap = (StartTime - curMinute)/ 60;
				minuteGap = (StartTime - curMinute) % 60;
				
				if(hourGap>0)
				{
					hourString = hourGap+"小时";
				}
				if(minuteGap>0)
				{
					minuteString =minuteGap+"分钟";
				}
				return hourString+minuteString+"后开始";
			}
			if(curMinute<EndTime)
			{
				hourGap = (EndTime - curMinute)/ 60;
				minuteGap = (EndTime - curMinute) % 60;
				
				if(hourGap>0)
				{
					hourString = hourGap+"小时";
				}
				if(minuteGap>0)
				{
					minuteString =minuteGap+"分钟";
				}
				return hourString+minuteString+"后\n关闭赛场";
			}
			// After today's window, the count runs to StartTime tomorrow. For example, StartTime
			// 600 at minute 1200 gives 840 minutes, which is 14 hours. The >= 24 check turns a
			// full 1440-minute gap, reached when curMinute equals StartTime, into 0 hours.
			hourGap = (StartTime + 24*60 -curMinute)/ 60;
			minuteGap = (StartTime + 24*60 -curMinute) % 60;
			if(hourGap>=24)
			{
				hourGap-=24;
			}
			if(hourGap>0)
			{
				hourString = hourGap+"小时";
			}
			if(minuteGap>0)
			{
				minuteString =minuteGap+"分钟";
			}
			return hourString+minuteString+"后\n再次开启赛场";

		}
		else if (curDayOfYear == EndDay && curDayOfYear==StartDay) {
			if(curMinute<StartTime)
			{
				hourGap = (StartTime - curMinute)/ 60;
				minuteGap = (StartTime - curMinute) % 60;
				
				if(hourGap>0)
				{
					hourString = hourGap+"小时";
				}
				if(minuteGap>0)
				{
					minuteString =minuteGap+"分钟";
				}
				return hourString+minuteString+"后开始";
			}
			if(curMinute<EndTime)
			{
				hourGap = (EndTime - curMinute)/ 60;
				minuteGap = (EndTime - curMinute) % 60;
				
				if(hourGap>0)
				{
					hourString = hourGap+"小时";
				}
				if(minuteGap>0)
				{
					minuteString =minuteGap+"分钟";
				}
				return hourString+minuteString+"后结束";
			}
			return  "已结束";
		} 
		else if (curDayOfYear>StartDay && curDayOfYear<EndDay) {
			if(curMinute<StartTime)
			{
				hourGap = (StartTime - curMinute)/ 60;
				minuteGap = (StartTime - curMinute) % 60;
				
				if(hourGap>0)
				{
					hourString = hourGap+"小时";
				}
				if(minuteGap>0)
				{
					minuteString =minuteGap+"分钟";
				}
				return hourString+minuteString+"后\n开启赛场";
			}else if(curMinute<EndTime)
			{
				hourGap = (EndTime - curMinute)/ 60;
				// The +1440 here leaves the remainder unchanged, since EndTime is already greater
				// than curMinute in this branch.
				minuteGap = (EndTime + 24*60 -curMinute) % 60;
				if(hourGap>0)
				{
					hourString = hourGap+"小时";
				}
				if(minuteGap>0)
				{
					minuteString =minuteGap+"分钟";
				}
				return hourString+minuteString+"后\n关闭赛场";
			}
			hourGap = (StartTime + 24*60 -curMinute)/ 60;
			minuteGap = (StartTime + 24*60 -curMinute) % 60;
			if(hourGap>=24)
			{
				hourGap-=24;
			}
			if(hourGap>0)
			{
				hourString = hourGap+"小时";
			}
			if(minuteGap>0)
			{
				minuteString =minuteGap+"分钟";
			}
			return hourString+minuteString+"后\n再次开启赛场";
		}
		
		else if(curDayOfYear==EndDay)
		{
			if(curMinute<StartTime)
			{
				hourGap = (StartTime - curMinute)/ 60;
				minuteGap = (StartTime - curMinute) % 60;
				
				if(hourGap>0)
				{
					hourString = hourGap+"小时";
				}
				if(minuteGap>0)
				{
					minuteString =minuteGap+"分钟";
				}
				return hourString+minuteString+"后\n开启赛场";
			}else if(curMinute<EndTime)
			{
				hourGap = (EndTime - curMinute)/ 60;
				minuteGap = (EndTime + 24*60 -curMinute) % 60;
				if(hourGap>0)
				{
					hourString = hourGap+"小时";
				}
				if(minuteGap>0)
				{
					minuteString =minuteGap+"分钟";
				}
				return hourString+minuteString+"后结束";
			}
			return  "已结束";
		}
		// Reached only when today is after EndDay.
		return "已结束";
	}

	/// <summary>
	/// True from EntryEndTime on EntryEndDay onward. It does not look at NeedEntry, so when entry
	/// is not needed it compares against the default 0 day and minute.
	/// </summary>
	public bool GetIsEntryEnd()
	{
		bool isEntryEnd=false;
		int curDayOfYear=GameManager.Instance.GetDayOfYear();
		int curMinute=GameManager.Instance.GetMinuteOfDay();
		if (curDayOfYear > EntryEndDay) {
			isEntryEnd=true;
		}
		else if(curDayOfYear==EntryEndDay)
		{
			if(curMinute>=EntryEndTime)
			{
				isEntryEnd=true;
			}
			else
			{
				isEntryEnd=false;
			}
		}
		else
		{
			isEntryEnd=false;
		}
		return isEntryEnd;
	}

	/// <summary>
	/// Gives the state over the whole match period, unlike GetMatchOpenState, which looks only at
	/// today's window. In a single-day match, minute EndTime still counts as Start because the
	/// &lt;= EndTime test comes first.
	/// </summary>
	public MatchState GetMatchState()
	{
		int curDayOfYear=GameManager.Instance.GetDayOfYear();
		int curMinute=GameManager.Instance.GetMinuteOfDay();
		MatchState curState= MatchState.Before;
		if(curDayOfYear>StartDay && curDayOfYear<EndDay){
			curState=MatchState.Start;
		}
		else if(curDayOfYear==StartDay && curDayOfYear==EndDay)
		{
			if(curMinute<StartTime)
			{
				curState=MatchState.Before;
			}
			else if(curMinute>=StartTime && curMinute<=EndTime)
			{
				curState=MatchState.Start;
			}
			else if(curMinute>=EndTime)
			{
				curState=MatchState.End;
			}
			else
			{
				Debug.Log("Wrong MatchState");
			}
		}else if((curDayOfYear==StartDay && curMinute>=StartTime)||curDayOfYear==EndDay && curMinute<=EndTime){
			if(curDayOfYear==EndDay && curMinute>=EndTime)
			{
				curState=MatchState.End;
			}
			else
			{
				curState=MatchState.Start;
			}
		}
		else if((curDayOfYear==EndDay && curMinute>=EndTime) ||curDayOfYear>EndDay)
		{
			curState=MatchState.End;
		}else
		{
			curState=MatchState.Before;
		}

		return curState;
	}

	/// <summary>
	/// Uses only the minute of day over the half-open window [StartTime, EndTime), ignoring the
	/// day. If EndTime &lt;= StartTime, it always returns Close.
	/// </summary>
	public MatchOpenState GetMatchOpenState()
	{
		MatchOpenState curState=MatchOpenState.Close;
		int curMinute=GameManager.Instance.GetMinuteOfDay();
		if (curMinute >= StartTime && curMinute < EndTime) {
			curState = MatchOpenState.Open;
		} else {
			curState = MatchOpenState.Close;
		}
		return curState;
	}

	/// <summary>
	/// Returns a new list of the online rewards whose ColumnId equals columnId. The list is empty
	/// when none match.
	/// </summary>
	public List<OnlineReward> GetMelmelinRewardsByColumnId(int columnId)
	{
		List<OnlineReward> list=new List<OnlineReward>();
		for(int i=0;i<OnlineRewardList.Count;i++)
		{
			if(OnlineRewardList[i].ColumnId==columnId)
			{
				list.Add(OnlineRewardList[i]);
			}
		}
		return list;
	}
	/// <summary>
	/// Same filtering as GetMelmelinRewardsByColumnId, applied to offline rewards.
	/// </summary>
	public List<OfflineReward> GetOfflineRewardsByColumnId(int columnId)
	{
		List<OfflineReward> list=new List<OfflineReward>();
		for(int i=0;i<OfflineRewardList.Count;i++)
		{
			if(OfflineRewardList[i].ColumnId==columnId)
			{
				list.Add(OfflineRewardList[i]);
			}
		}
		return list;
	}

	/// <summary>
	/// organId is the organizer's position in the JSON organs array. Returns null when no organizer
	/// has it.
	/// </summary>
	public Organize GetMatchOrganizeByOrganId(int organId)
	{
		for (int i = 0; i < OrganizeList.Count; i++) {
			if(OrganizeList[i].OrganizeId==organId)
			{
				return OrganizeList[i];
			}
		}
		return null;
	}

	/// <summary>
	/// A new Random is created on each call. With an empty bank, Next(0,0) returns 0 and the
	/// indexing that follows throws.
	/// </summary>
	public MatchQuestionData GetRandomQuestion()
	{
		System.Random random=new System.Random();
		int randomIndex=random.Next(0,QuestionBankList.Count);
		return QuestionBankList[randomIndex];
	}

	/// <summary>
	/// Returns the first question with the given course, or null.
	/// </summary>
	public MatchQuestionData GetQuestion(Course courseId)
	{
		for (int i = 0; i < QuestionBankList.Count; i++) {
			if(QuestionBankList[i].QuestionCourse==courseId)
			{
				return QuestionBankList[i];
			}
		}
		return null;
	}
}

/// <summary>
/// An organizer entry whose id is its position in the match's organs array.
/// </summary>
public class Organize{
	public int OrganizeId
	{
		get;
		private set;
	}
	public string OrganizeName
	{
		get;
		private set;
	}
	public string OrganizeDesc
	{
		get;
		private set;
	}
	public string OrganizeAddr
	{
		get;
		private set;
	}

	public Organize(JsonData data,int organId)
	{
		OrganizeId=organId;
		OrganizeName = (string)data ["organ_name"];
		OrganizeDesc = (string)data ["organ_desc"];
		OrganizeAddr = (string)data ["organ_addr"];
	}
}

/// <summary>
/// Boss settings from boss_info. Hp and Index have public setters and are not set by the
/// constructor, so they start at 0 for other code to fill in.
/// </summary>
public class BossInfo
{
	public int Hp
	{
		get;
		set;
	}
	public int Index
	{
		get;
		set;
	}
	public int TotalHp
	{
		get;
		private set;
	}
	public int OneGameHp
	{
		get;
		private set;
	}
	public int BaseDamage
	{
		get;
		private set;
	}
	public int DamageProbability
	{
		get;
		private set;
	}
	public float AttackFrequency
	{
		get;
		private set;
	}
	public double AddFrequency
	{
		get;
		private set;
	}
	public float MaxAttackFrequency
	{
		get;
		private set;
	}
	public BossInfo(JsonData data)
	{
		OneGameHp = (int)data ["oneGameHp"];
		BaseDamage=(int) data["baseDamage"];
		// attackFrequency must be an integer in the JSON; it is widened to float.
		AttackFrequency=(int)data["attackFrequency"];
		DamageProbability=(int)data["damageProbability"];
		// addFrequency is read as a double, unlike the integer fields around it.
		AddFrequency=(double)data["addFrequency"];
		TotalHp=(int)data["totalHp"];
	}
}

/// <summary>
/// The cost list for one boss index, used by GetCurBossCost. Its key is boss_Index with a capital
/// I.
/// </summary>
public class BossCost{
	public int BossIndex
	{
		get;
		private set;
	}
	public List<CostItem> CostItemList=new List<CostItem>();
	public BossCost(JsonData data){
		BossIndex = (int)data ["boss_Index"];
		for (int i = 0; i < data["cost"].Count; i++) {
			CostItem item=new CostItem(data["cost"][i]);
			CostItemList.Add(item);
		}
	}
}

public class CostItem{
	public RewardItemType ItemType
	{
		get;
		private set;
	}
	public int ItemValue
	{
		get;
		private set;
	}
	public CostItem(JsonData data)
	{
		ItemType = (RewardItemType)(int)data ["item_type"];
		ItemValue = (int)data ["item_value"];
	}
}

/// <summary>
/// Guild ranking for a match, with the player's own guild found by comparing each useID with
/// UserData.GuildID.
/// </summary>
public class MatchGuildRankListData{
	public int MatchId;
	public bool RankListContainsUser;
	public long UserGuildScore;
	/// <summary>
	/// Stays -1 when the player's guild is not in the list.
	/// </summary>
	public int UserGuildRankIndex=-1;
	public List<MatchGuildRankData> RankList=new List<MatchGuildRankData>();


	/// <summary>
	/// Appends to RankList without clearing it, so a second call adds duplicates. If several
	/// entries match the guild id, the last one's score and rank win.
	/// </summary>
	public void Deserialize(ref List<Def.GuildRankInfo> infos)
	{
		foreach (Def.GuildRankInfo gri in infos) {
			MatchGuildRankData guildRank=new MatchGuildRankData();
			guildRank.Deserialize(gri);
			Debug.Log("gri useid = "+gri.useID);
			Debug.Log("user guild id = "+ GameManager.Instance.Data.UserData.GuildID);
			if(gri.useID == GameManager.Instance.Data.UserData.GuildID)
			{
				Debug.Log("MatchGuildRankListData contains userguild");
				RankListContainsUser=true;
				guildRank.IsPlayer=true;
				UserGuildScore=guildRank.Score;
				Debug.Log("UserGuildScore = "+UserGuildScore);
				UserGuildRankIndex=guildRank.RankIndex;
				Debug.Log("UserGuildScore = "+UserGuildRankIndex);
			}else{
				Debug.Log("MatchGuildRankListData not contains userguild");
			}
			RankList.Add (guildRank);
		}

	}
}

/// <summary>
/// Personal ranking for a match. UserRank holds the player's own row, and RankList holds the
/// searched range.
/// </summary>
public class MatchRankListData{
	public int MatchId;
	public bool RankListContainsUser;
	public bool UserInMatch;
	public MatchRankData UserRank=new MatchRankData();
	public List<MatchRankData> RankList=new List<MatchRankData>();

	/// <summary>
	/// ranklist holds the player's own entry. If it is absent or its text form is empty,
	/// UserInMatch is false and UserRank keeps its defaults, including Id 0.
	/// </summary>
	public void Deserialize(JsonData data)
	{
		MatchId=(int)data["index"];

		Debug.Log("matchid = "+MatchId);
		if(data.Keys.Contains("ranklist")) Debug.Log("ranklist = "+data["ranklist"].ToString());
		if(data.Keys.Contains("ranklist") && data["ranklist"].ToString()!=string.Empty){
			UserInMatch=true;
			Debug.Log("UserInMatch = true;");
			UserRank.Deserialize(data["ranklist"]);
		}else{
			Debug.Log("UserInMatch = false;");
			UserInMatch=false;
		}

		// An entry counts as the player's when its Id equals UserRank.Id. When the player has no
		// entry, that compares against the default 0.
		for(int i=0;i<data["search_range"].Count;i++)
		{
			MatchRankData data1=new MatchRankData();
			data1.Deserialize(data["search_range"][i]);
			if(data1.Id==UserRank.Id)
			{
				Debug.Log("contain");
				RankListContainsUser=true;
			}
			RankList.Add(data1);
		}
	}
	/// <summary>
	/// Sets RankListContainsUser for any non-empty list, whatever the ids; an empty list leaves it
	/// unchanged.
	/// </summary>
	public void Deserialize(ref List<Def.GuildRankInfo> infos)
	{
		foreach (Def.GuildRankInfo gri in infos) {
			MatchRankData guildRank=new MatchRankData();
			guildRank.Deserialize(gri);
			RankListContainsUser=true;
			RankList.Add (guildRank);
		}
	}
}



/// <summary>
/// One guild's row in the guild ranking, filled from a GuildRankInfo.
/// </summary>
public class MatchGuildRankData{
	public int Id;
	public int RankIndex;
	public long Score;
	public string Name;
	public string Icon;
	public bool IsPlayer;
	public List<MatchRankData> MemberRankList=new List<MatchRankData>();

	public void Deserialize(Def.GuildRankInfo data)
	{
		Id = data.useID;
		Debug.Log("Id = "+Id);
		RankIndex = data.rankID;
		Debug.Log("RankIndex = "+RankIndex);

		Score = data.score;
		Debug.Log("Score = "+Score);
		Name = data.nickname;
		Debug.Log("Name = "+Name);
		Icon = data.headurl;
		Debug.Log("Icon = "+Icon);
	}
}



/// <summary>
/// One row of the personal ranking. IsPlayer is stored as an int flag, 1 for the current user.
/// </summary>
public class MatchRankData{
	public int MatchID;
	/// <summary>
	/// Stays -1 when the JSON has no ranking key.
	/// </summary>
	public int RankIndex=-1;
	public long Score;
	public int Success;
	public string Name;
	public int Id;
	public string Icon;
	public int IsPlayer;


	/// <summary>
	/// A null argument leaves every field at its default and only logs.
	/// </summary>
	public void Deserialize(JsonData data)
	{
		if (data != null) {

		
			MatchID = (int)data ["index"];
			if (data.Keys.Contains ("ranking")) {
				RankIndex = (int)data ["ranking"];
			}
			// count is read as an int and widened into the long Score.
			Score = (int)data ["count"];
			Success = (int)data ["success"];
			Name = (string)data ["name"];
			Id = (int)data ["id"];
			Icon = (string)data ["headurl"];
			IsPlayer = (int)data ["isplayer"];
		
		}
			else {
			Debug.Log ("数据是空");
	}

	}
	/// <summary>
	/// IsPlayer is derived by comparing useID with the current user's ID instead of being read from
	/// the data.
	/// </summary>
	public void Deserialize(Def.GuildRankInfo data)
	{
		Id = data.useID;
		if (GameManager.Instance.Data.UserData.ID == Id) {

			IsPlayer = 1;
		} else {
			IsPlayer = 0;
		}
		Debug.Log("Id = "+Id);
		RankIndex = data.rankID;
		Debug.Log("RankIndex = "+RankIndex);
		
		Score = data.score;
		Debug.Log("Score = "+Score);
		Name = data.nickname;
		Debug.Log("Name = "+Name);
		Icon = data.headurl;
		Debug.Log("Icon = "+Icon);
	}
}

//校内赛题目的数据结构
public class MatchQuestionData{
	/// <summary>
	/// Indexed by the numeric question_course value; slot 0 is an empty string, so course 1 maps to
	/// the second entry.
	/// </summary>
	public string[] CourseStr=new string[]{string.Empty,"chemistry",
		"biological",
		"geography",
		"physical",
		"chinese",
		"math",
		"history",
		"tech",
		"comic",
		"animal",
		"astronomy",
		"energy",
		"machine",
		"matter",
		"mechanics",
		"medical",
		"plant",
		"power",
		"techmath",
		"techchemistry",
		"techgeography",
		"english",
		"noc",
		"military",
		"safe",
		"teenPainting",
		"kidPainting",
		"babyPainting"
	};
	public string QuestionCourseStr
	{
		get;
		private set;
	}
	public string QuestionGradeStr
	{
		get;
		private set;
	}
	public string QuestionTermStr
	{
		get;
		private set;
	}

	public Course QuestionCourse
	{
		get;
		private set;
	}
	public Grade QuestionGrade
	{
		get;
		private set;
	}
	public Term QuestionTerm
	{
		get;
		private set;
	}
	public string BankUrl
	{
		get;
		private set;
	}
	public MatchQuestionData(JsonData data)
	{
		// question_bank must split on underscores into at least three parts, with the second and
		// third numeric. For example, "bank_3_1" gives grade "3" and term "1", cast to Grade 3 and
		// Term 1. Fewer parts throw, and non-numeric parts make int.Parse throw.
		BankUrl = (string)data ["question_bank"];
		string[] grade = BankUrl.Split ('_');
		QuestionGradeStr = grade [1];
		QuestionTermStr = grade [2];

		QuestionCourse = (Course)(int)data ["question_course"];
		// A course number past the end of CourseStr throws here.
		QuestionCourseStr= CourseStr[(int)data["question_course"]];
		QuestionGrade= (Grade)(int.Parse(QuestionGradeStr));
		QuestionTerm=(Term)(int.Parse(QuestionTermStr));
	}
}

/// <summary>
/// One reward tier covering ranks RankStart to RankEnd. Its Index is its position in
/// reward_columns.
/// </summary>
public class MatchRewardRow{
	public int  Index
	{
		get;
		private set;
	}
	public string Desc
	{
		get;
		private set;
	}
	public int RankStart
	{
		get;
		private set;
	}
	public int RankEnd
	{
		get;
		private set;
	}
	public MatchRewardRow(JsonData data,int index)
	{
		Index = index;
		Desc = (string)data ["column_desc"];
		RankStart = (int)data ["rank_start"];
		RankEnd = (int)data ["rank_end"];
	}
}

/// <summary>
/// One online reward item, tied to a reward column by ColumnId.
/// </summary>
public class OnlineReward{
	public int ColumnId
	{
		get;
		private set;
	}
	public RewardItemType ItemType
	{
		get;
		private set;
	}
	public int ItemValue
	{
		get;
		private set;
	}
	public OnlineReward(JsonData data)
	{
		ColumnId = (int)data ["reward_column"];
		ItemType = (RewardItemType)(int)data ["item_type"];
		ItemValue = (int)data ["item_value"];
	}
}

/// <summary>
/// One offline prize, tied to a reward column and an organizer. ItemUrl is empty when the JSON has
/// no url.
/// </summary>
public class OfflineReward{
	public int ItemId{
		get;
		private set;
	}
	public int ColumnId
	{
		get;
		private set;
	}
	public int OrganId
	{
		get;
		private set;
	}
	public string ItemName
	{
		get;
		private set;
	}
	public string ItemIconUrl
	{
		get;
		private set;
	}
	public string ItemType
	{
		get;
		private set;
	}
	public string ItemDesc
	{
		get;
		private set;
	}
	public string ItemGetWay
	{
		get;
		private set;
	}
	public string ItemGetTime
	{
		get;
		private set;
	}
	public string ItemGrade
	{
		get;
		private set;
	}
	public string ItemUrl
	{
		get;
		private set;
	}
	public OfflineReward(JsonData data)
	{
		ItemId = (int)data ["item_id"];
		ColumnId = (int)data ["reward_column"];
		OrganId = (int)data ["reward_organ"];
		ItemIconUrl = (string)data ["item_icon"];
		ItemName = (string)data ["item_name"];
		ItemGetWay = (string)data ["item_getway"];
		ItemGetTime = (string)data ["item_gettime"];
		ItemType = (string)data ["item_type"];
		ItemDesc = (string)data ["item_desc"];
		ItemGrade = (string)data ["item_grade"];
		if (data.Keys.Contains("url")) {
			ItemUrl = (string)data ["url"];
		}else{
			ItemUrl=string.Empty;
		}
	}
}

/// <summary>
/// A prize redemption record. Its info lines are kept privately and exposed only through
/// GetInfoString.
/// </summary>
public class OfflineAwardItem{
	private List<string> InfoList=new List<string>();
	public enum RewardType
	{
		Offline1=1,
		Offline2=2,
		BiuCoin=3
	}


	public string Code 
	{
		get;
		private set;
	}
	public bool IsUsed
	{
		get;
		private set;
	}
	public string MatchName
	{
		get;
		private set;
	}
	public string ItemName
	{
		get;
		private set;
	}
	public string IconUrl
	{
		get;
		private set;
	}
	public RewardType ItemType
	{
		get;
		private set;
	}
	public int InfoLines
	{
		get;
		private set;
	}
	public int ExpireTime{
		get;
		private set;
	}
	public string ItemUrl
	{
		get;
		private set;
	}
	public OfflineAwardItem(JsonData data)
	{
		Code = (string)data ["code"];
		// Any non-zero used value counts as used.
		if ((int)data ["used"] == 0) {
			IsUsed=false;
		} else {
			IsUsed=true;
		}
		MatchName = (string)data ["match_name"];
		ItemName = (string)data ["name"];
		ItemType = (RewardType)(int)data ["type"];
		JsonData strs = data ["info"];
		for (int i=0; i<strs.Count; i++) {
			InfoList.Add((string)strs[i]);
		}
		IconUrl = (string)data ["img"];
		ExpireTime = (int)data["expire"];
		// InfoLines is read from lineNum and is not derived from the size of InfoList.
		InfoLines = (int)data ["lineNum"];
		// The link combines the item address with the user ID, the code and the server type as
		// query parameters, concatenated as they are.
		ItemUrl = GameManager.Instance.Http.HttpItemAddress+"?bid="+GameManager.Instance.Data.UserData.ID+"&code="+Code+"&server="+GameManager.Instance.Http.HttpServerType;
	}
	/// <summary>
	/// Ends every line with a newline, so ["a","b"] gives "a\nb\n" and an empty list gives an empty
	/// string.
	/// </summary>
	public string GetInfoString()
	{
		string infoString=string.Empty;
		foreach (string info in InfoList) {
			infoString+=info+"\n";
		}
		return infoString;
	}
}
