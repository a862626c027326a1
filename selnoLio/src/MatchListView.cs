/*
 * Shows the current activity's matches as cards, one page at a time: not yet started, running, or
 * ended. InitMatchList destroys the old cards, sorts the activity's configs into three lists by
 * their current state, and instantiates a card for each config on the active page. Every frame,
 * Update checks each cached config against the list it sits in and rebuilds when one has changed
 * state, so a match moves to another page without user action. The page stays empty until
 * ChangeMatchStateList or InitMatchList runs, because CheckOrder passes when the lists are empty.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using UnityEngine.UI;

public class MatchListView : MonoBehaviour
{
	/// <summary>
	/// BeforeStart and End are the paging bounds that the left and right buttons check against.
	/// </summary>
	public enum MatchListState
	{
		BeforeStart = 0,
		Start = 1,
		End = 2
	}
	public Transform MatchCardList;
	
	public Text MatchListStateText;

	public List<GameObject> MatchCards = new List<GameObject>();
	private List<MatchConfigData> StartMatchConfigs = new List<MatchConfigData>();
	private List<MatchConfigData> BeforeStartMatchConfigs = new List<MatchConfigData>();
	private List<MatchConfigData> EndMatchConfigs = new List<MatchConfigData>();

	/// <summary>
	/// Starts on the running page. The paging buttons move it one step at a time between
	/// BeforeStart and End.
	/// </summary>
	MatchListState CurMatchListState = MatchListState.Start;
	
	public void onTouchRightChangeMatchListStateButton()
	{
		AudioManager.Instance.PlaySfx(AudioManager.Instance.SelectSfx);

		// Enum arithmetic steps to the next value; at End a tap only plays the sound.
		if (CurMatchListState < MatchListState.End)
		{
			
			ChangeMatchStateList(CurMatchListState + 1);
		}
		
	}

	public void onTouchLeftChangeMatchListStateButton()
	{
		AudioManager.Instance.PlaySfx(AudioManager.Instance.SelectSfx);

		if (CurMatchListState > MatchListState.BeforeStart)
		{
			ChangeMatchStateList(CurMatchListState - 1);
		}
	}
	
	public void ChangeMatchStateList(MatchListState matchListState)
	{
		CurMatchListState = matchListState;
		switch (CurMatchListState)
		{
			case MatchListState.BeforeStart:
				MatchListStateText.text = "即将开始";
				break;
			case MatchListState.Start:
				MatchListStateText.text = "正在进行";
				break;
			case MatchListState.End:
				MatchListStateText.text = "已结束";
				break;
			default:
				break;
		}
		
		InitMatchList();
	}
	
	/// <summary>
	/// True when every cached config is still in the state of the list that holds it; the first
	/// mismatch returns false. When all lists are empty it returns true.
	/// </summary>
	public bool CheckOrder()
	{
		foreach (MatchConfigData mc in StartMatchConfigs)
		{
			if (mc.GetMatchState() != MatchConfigData.MatchState.Start)
			{
				return false;
			}
		}
		
		foreach(MatchConfigData mc in BeforeStartMatchConfigs)
		{
			if(mc.GetMatchState()!= MatchConfigData.MatchState.Before)
			{
				return false;
			}
		}
		
		foreach (MatchConfigData mc in EndMatchConfigs)
		{
			if (mc.GetMatchState() != MatchConfigData.MatchState.End)
			{
				return false;
			}
		}
		
		return true;
	}

	public void GetOrderMatchConfigs()
	{
		StartMatchConfigs.Clear();
		BeforeStartMatchConfigs.Clear();
		EndMatchConfigs.Clear();
		
		// GetMatchState is read again in each branch, so a config whose state changes between
		// these calls, or is none of the three, goes into no list.
		List<MatchConfigData> configs = GameManager.Instance.OnlineGame.GetMatchConfigsOfOneActivity(GameManager.Instance.OnlineGame.CurActivityId);
		foreach (MatchConfigData mc in configs)
		{
			if (mc.GetMatchState() == MatchConfigData.MatchState.Before)
			{
				BeforeStartMatchConfigs.Add(mc);
			}
			else if (mc.GetMatchState() == MatchConfigData.MatchState.Start)
			{
				StartMatchConfigs.Add(mc);
			}
			else if (mc.GetMatchState() == MatchConfigData.MatchState.End)
			{
				EndMatchConfigs.Add(mc);
			}
		}
	}

	public void InitMatchList()
	{
		ClearMatchCard();
		GetOrderMatchConfigs();


		List<MatchConfigData> configs = null;
		
		switch (CurMatchListState)
		{
			case MatchListState.BeforeStart:
				configs = BeforeStartMatchConfigs;
				break;
			case MatchListState.Start:
				configs = StartMatchConfigs;
				break;
			case MatchListState.End:
				configs = EndMatchConfigs;
				break;
			default:
				break;
		}
		
		foreach (MatchConfigData mc in configs)
		{
			GameObject matchCard = UnityEngine.Object.Instantiate(Resources.Load<GameObject>("ArenaMatch/MatchCard")) as GameObject;
			matchCard.GetComponent<MatchCard>().InitMatchCard(mc);
			matchCard.transform.SetParent(MatchCardList);
            
            // SetParent keeps the world transform by default, which can change local scale under a
            // scaled parent, so the scale is reset to 1.
            matchCard.transform.localScale = new Vector3(1, 1, 1);

			MatchCards.Add(matchCard);		
		}
	}
	
	public void ClearMatchCard()
	{
		foreach (GameObject card in MatchCards)
		{
			// Destroy only takes effect at the end of the frame, but the list is cleared at once
			// so that it tracks only the new cards.
			UnityEngine.Object.Destroy(card);
		}
		MatchCards.Clear();
	}
	
	// Use this for initialization
	void Start ()
	{	
	}

	// Update is called once per frame
	void Update () {
		if (!CheckOrder())
		{
			InitMatchList();
		}	
	}
}
