/*
 * Shows either a match's reward table or its ranking list, and toggles between them.
 * Show(MatchConfigData) stores the config and renders the current state. ChangeState flips the
 * state and re-renders. Rank views dispatch on the match type and read the matching dictionary in
 * GameManager.Instance.OnlineGame, keyed by MatchId. Each view instantiates one cell prefab per
 * row into its grid, after destroying the grid's previous children. On the user's own guild row, a
 * click asks the socket for that guild's member ranking. Show(MatchGuildRankData) renders such a
 * member list. The config must be set first, because every view reads matchConfig.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class MatchRankListWidget : MonoBehaviour {

	public enum State {Reward, Rank}

	/// <summary>
	/// Which panel show() renders. ChangeState flips it and ClearList resets it to Reward.
	/// </summary>
	public State CurState;
	public Button BtnRewardOrRank;
	public Text TextRewardOrRank;
	public Text TextTitle;
	
	public GameObject Reward;
	public RectTransform RewardGrid;
	
	public GameObject Rank;
	public RectTransform RankGrid;
	public Text TitleName;
	public Text TitleScore;
	public Text TitleRank;
	public Text TextFront;
	public Text TextBack;

	public GameObject ListRewardCell;
	public GameObject ListRankCell;

	public GameObject WaitIcon;

	/// <summary>
	/// Set only by Show(MatchConfigData). ChangeState and the guild-member view both dereference
	/// it, so that call must come first.
	/// </summary>
	MatchConfigData matchConfig;

	void Start () {
		Reward.gameObject.SetActive(true);
		Rank.gameObject.SetActive(false);
		WaitIcon.gameObject.SetActive(false);
	}
	public void ChangeState()
	{
		if (CurState == State.Reward)
		{
			CurState = State.Rank;
		}
		else if (CurState == State.Rank)
		{
			CurState = State.Reward;
		}
		// Re-renders from the stored config, so toggling needs no new data.
		show();
	}
	public void Show(MatchConfigData data)
	{
		matchConfig = data;
		show();
	}
	/// <summary>
	/// Renders member rows directly, whatever CurState holds, and leaves CurState unchanged.
	/// </summary>
	public void Show(MatchGuildRankData data)
	{
		showGuildMemberRankList(data);
	}
	void show()
	{
		if (CurState == State.Reward)
		{
			showReward();
		}
		else if (CurState == State.Rank)
		{
			// A GuildTournament config shows no rank rows in this branch.
			if (matchConfig.Type == MatchConfigData.MatchType.IndivRegular)
			{
				showIndivRegularRankList();
			}
			else if(matchConfig.Type == MatchConfigData.MatchType.GuildRegular)
			{
				showGuildRegularRankList();
			}
			else if (matchConfig.Type == MatchConfigData.MatchType.IndivTournament)
			{
				showIndivTournamentRankList();
			}
			else if (matchConfig.Type == MatchConfigData.MatchType.GuildTournament)
			{
				
			}
		}
	}
	
	void showReward()
	{
		ClearRewardList();
		Rank.gameObject.SetActive(false);
		Reward.gameObject.SetActive(true);
		TextRewardOrRank.text = "排行榜";
		
		// Passed to every reward cell. It is 0 by default and stays 0 when a guild regular match
		// has no data. It is -1 when the user has no entry or no data exists for an individual
		// match. Otherwise it is the user's or guild's rank, for example 5.
		int rankIndex = 0;
		if (matchConfig.Type == MatchConfigData.MatchType.IndivRegular)
		{
			TextTitle.text = "竞赛奖励";
			if (GameManager.Instance.OnlineGame.IndivRegularRankList.ContainsKey(matchConfig.MatchId))
			{
				MatchRankListData rankListData = GameManager.Instance.OnlineGame.IndivRegularRankList[matchConfig.MatchId];
				if (rankListData.UserInMatch)
				{
					MatchRankData data = rankListData.UserRank;
					rankIndex = data.RankIndex;
					// UserInMatch with RankListContainsUser false means the user has a score but
					// is outside the listed ranks, so only the score is shown.
					TextFront.text = rankListData.RankListContainsUser ? "您的排名: " + rankListData.UserRank.RankIndex : "您的排名: 未上榜";
					TextBack.text = "您的积分: " + rankListData.UserRank.Score;
				}
				else
				{
					rankIndex = -1;
					TextFront.text = "您的排名: 未上榜";
					TextBack.text = "您的积分: 0";
				}
			}
			else
			{
				rankIndex = -1;
				TextFront.text = "您的排名: 未上榜";
				TextBack.text = "您的积分: 0";
			}
		}
		else if(matchConfig.Type == MatchConfigData.MatchType.GuildRegular)
		{
			TextTitle.text = "竞赛奖励";
			if (GameManager.Instance.OnlineGame.GuildRegularRankList.ContainsKey(matchConfig.MatchId))
			{
				MatchGuildRankListData rankListData = GameManager.Instance.OnlineGame.GuildRegularRankList[matchConfig.MatchId];
				rankIndex = rankListData.UserGuildRankIndex;
				TextFront.text = rankListData.RankListContainsUser ? "您的学团排名: " + rankListData.UserGuildRankIndex : "您的学团排名: 未上榜";
				TextBack.text = string.Empty;
			}
			else
			{
				TextFront.text = "没有学团参赛";
			}
		}
		else if (matchConfig.Type == MatchConfigData.MatchType.IndivTournament)
		{
			TextTitle.text = "本周竞赛奖励";
			if (GameManager.Instance.OnlineGame.IndivTournamentRankList.ContainsKey(matchConfig.MatchId))
			{
				MatchRankListData rankListData = GameManager.Instance.OnlineGame.IndivTournamentRankList[matchConfig.MatchId];
				if (rankListData.UserInMatch)
				{
					MatchRankData data = rankListData.UserRank;
					rankIndex = data.RankIndex;
					TextFront.text = rankListData.RankListContainsUser ? "您的排名: " + rankListData.UserRank.RankIndex : "您的排名: 未上榜";
					TextBack.text = "您的积分: " + rankListData.UserRank.Score;
				}
				else
				{
					rankIndex = -1;
					TextFront.text = "您的排名: 未上榜";
					TextBack.text = "您的积分: 0";
				}
			}
			else
			{
				rankIndex = -1;
				TextFront.text = "您的排名: 未上榜";
				TextBack.text = "您的积分: 0";
			}
		}
		else if (matchConfig.Type == MatchConfigData.MatchType.GuildTournament)
		{
			TextTitle.text = "本周竞赛奖励";
		}

		// Builds one cell per reward row. For each row, both reward lookups use the row's Index as
		// the column id.
		foreach(MatchRewardRow row in matchConfig.RewardRowList)
		{
			GameObject go = Instantiate(ListRewardCell, Vector3.zero, Quaternion.identity) as GameObject;
			go.transform.SetParent(RewardGrid.transform, false);
			Debug.Log("rankIndex = " + rankIndex);
			
			go.GetComponent<ListRewardCell>().Show(rankIndex, row, matchConfig.GetMelmelinRewardsByColumnId(row.Index), matchConfig.GetOfflineRewardsByColumnId(row.Index));
		}
	}
	
	/// <summary>
	/// The dictionaries are passed by ref, so the OnlineGame members given here must be fields, not
	/// properties. A MatchId with no entry adds no rows and leaves TextFront and TextBack as they
	/// were.
	/// </summary>
	void showRankList(ref Dictionary<int, MatchGuildRankListData> dict)
	{
		Debug.Log("showRankList MatchGuildRankListData");
		MatchGuildRankListData rankListData;
		if (dict.TryGetValue(matchConfig.MatchId, out rankListData))
		{
			Debug.Log("RankListContainsUser = " + rankListData.RankListContainsUser);
			TextFront.text = rankListData.RankListContainsUser ? "您的学团排名: " + rankListData.UserGuildRankIndex : "您的学团排名: 未上榜";
			TextBack.text = string.Empty;
			
			Debug.Log("rankListData.RankList.Count = " + rankListData.RankList.Count);
			for(int i = 0; i < rankListData.RankList.Count; i++)
			{
				GameObject go = Instantiate(ListRankCell, Vector3.zero, Quaternion.identity) as GameObject;
				go.transform.SetParent(RankGrid.transform, false);
				go.GetComponent<ListRankCell>().Show(rankListData.RankList[i], matchConfig.Type);

				// A GuildID of 0 or less never matches, so users without a guild get no clickable
				// row.
				if (GameManager.Instance.Data.UserData.GuildID > 0 && 
				    GameManager.Instance.Data.UserData.GuildID == rankListData.RankList[i].Id)
				{
					Debug.Log("用户的学团，为学团按钮添加事件");
					// The listeners are cleared first so that the prefab's own handlers do not
					// also fire alongside ShowUserGuildMembers.
					go.transform.GetComponent<Button>().onClick.RemoveAllListeners();
					go.transform.GetComponent<Button>().onClick.AddListener(()=>{ShowUserGuildMembers();});
				}
			
			}
		}
	}

	/// <summary>
	/// Renders member rows only and leaves the header texts untouched.
	/// </summary>
	void showRankList(MatchGuildRankData data)
	{
		for(int i = 0; i < data.MemberRankList.Count; i++)
		{
			GameObject go = Instantiate(ListRankCell, Vector3.zero, Quaternion.identity) as GameObject;
			go.transform.SetParent(RankGrid.transform, false);
			go.GetComponent<ListRankCell>().Show(data.MemberRankList[i], matchConfig.Type);
		}
	}
	
	void showRankList(ref Dictionary<int, MatchRankListData> dict)
	{
		MatchRankListData rankListData;
		if (dict.TryGetValue(matchConfig.MatchId, out rankListData))
		{
			if (rankListData.UserInMatch)
			{
				TextFront.text = rankListData.RankListContainsUser ? "您的排名: " + rankListData.UserRank.RankIndex : "您的排名: 未上榜";
				TextBack.text = "您的积分: " + rankListData.UserRank.Score;

				Debug.Log("rankListData.RankList.Count = " + rankListData.RankList.Count);
				for(int i = 0; i < rankListData.RankList.Count; i++)
				{
					GameObject go = Instantiate(ListRankCell, Vector3.zero, Quaternion.identity) as GameObject;
					go.transform.SetParent(RankGrid.transform, false);
					go.GetComponent<ListRankCell>().Show(rankListData.RankList[i], matchConfig.Type);
				}
				
				
				// When the user has a score but is outside the list, their own row is added at the
				// end. For example, a top 10 plus a row for rank 37.
				if (!rankListData.RankListContainsUser)
				{
					GameObject go = Instantiate(ListRankCell, Vector3.zero, Quaternion.identity) as GameObject;
					go.transform.SetParent(RankGrid.transform, false);
					go.GetComponent<ListRankCell>().Show(rankListData.UserRank, matchConfig.Type);
				}

			}
			else
			{
				Debug.Log(string.Empty);
				TextFront.text = "您未参加比赛";
				TextBack.text = string.Empty;
				
				Debug.Log("rankListData.RankList.Count = " + rankListData.RankList.Count);
				for(int i = 0; i < rankListData.RankList.Count; i++)
				{
					GameObject go = Instantiate(ListRankCell, Vector3.zero, Quaternion.identity) as GameObject;
					go.transform.SetParent(RankGrid.transform, false);
					go.GetComponent<ListRankCell>().Show(rankListData.RankList[i], matchConfig.Type);
				}
			}
		}
	}
	
	/// <summary>
	/// Unlike the regular views, this one leaves TitleRank and TitleName as they are.
	/// </summary>
	void showIndivTournamentRankList() {
		ClearRankList();
		Rank.gameObject.SetActive(true);
		Reward.gameObject.SetActive(false);
		TextRewardOrRank.text = "奖励";		
		WaitIcon.gameObject.SetActive(false);
		TextTitle.text = "本周竞赛排行榜";

		showRankList(ref GameManager.Instance.OnlineGame.IndivTournamentRankList);
	}
	
	void showIndivRegularRankList() 
	{
		ClearRankList();
		Rank.gameObject.SetActive(true);
		Reward.gameObject.SetActive(false);
		TextRewardOrRank.text = "奖励";		
		WaitIcon.gameObject.SetActive(false);
		TextTitle.text = "竞赛排行榜";
		// The rank column header is hidden here. The individual tournament view does not re-enable
		// it.
		TitleRank.gameObject.SetActive(false);

		showRankList(ref GameManager.Instance.OnlineGame.IndivRegularRankList);
	}
	
	void showGuildRegularRankList()
	{
		Debug.Log("showGuildRegularRankList");
		ClearRankList();
		Rank.gameObject.SetActive(true);
		Reward.gameObject.SetActive(false);
		TextRewardOrRank.text = "奖励";		
		WaitIcon.gameObject.SetActive(false);
		TextTitle.text = "竞赛排行榜";
		TitleRank.gameObject.SetActive(false);
		TitleName.text = "学团名称";
		// Lists guilds. Clicking the user's own guild row leads to ShowUserGuildMembers.
		showRankList(ref GameManager.Instance.OnlineGame.GuildRegularRankList);
	}
	
	void showGuildMemberRankList(MatchGuildRankData data)
	{
		Debug.Log("showGuildMemberRankList");
		ClearRankList();
		Rank.gameObject.SetActive(true);
		Reward.gameObject.SetActive(false);
		Rank.gameObject.SetActive(true);
		Reward.gameObject.SetActive(false);
		TextRewardOrRank.text = "奖励";		
		WaitIcon.gameObject.SetActive(false);
		TextTitle.text = "竞赛排行榜";
		TitleRank.gameObject.SetActive(false);
		TitleName.text = "学团成员";

		
		showRankList(data);
	}
	
	/// <summary>
	/// Resets to the reward state and empties both grids without re-rendering. A Show call is
	/// needed to display anything again.
	/// </summary>
	public void ClearList()
	{
		CurState = State.Reward;
		ClearRewardList();
		ClearRankList();
	}

	public void ClearRewardList()
	{
		// Destroy takes effect at the end of the frame, so the old children still sit in the grid
		// during the current frame.
		foreach(Transform child in RewardGrid)
		{
			Destroy(child.gameObject);
		}
	}
	public void ClearRankList() 
	{
		foreach(Transform child in RankGrid)
		{
			Destroy(child.gameObject);
		}
	}
	
	/// <summary>
	/// Only sends the request. The member list appears when Show(MatchGuildRankData) is later
	/// called with the result.
	/// </summary>
	public void ShowUserGuildMembers()
	{
		Debug.Log("ShowUserGuildMembers");
		GameManager.Instance.Socket.GetGuildRegularMemberRankList(matchConfig.MatchId);
	}
}
