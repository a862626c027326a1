/*
 * Runs the mission screen, which has two tabs: daily missions with activity milestones, and weekly
 * activity rewards. InitMissionView clamps today's activity to 100 and opens the daily tab. The
 * daily tab rebuilds its five milestone items and the mission list from
 * GameManager.Instance.MissionManager. Start subscribes to Messenger events. Reward-button events
 * load the chosen data into GetRewardPanel and show it, and refresh events rebuild the daily list.
 * Update re-clamps and redraws the activity text, the progress bar and the weekly total every
 * frame.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class MissionView : MonoBehaviour {
	public Image DailyMissionButtonBg;
	public Image WeekActivityButtonBg;
	public GameObject DailyMissionPanel;
	public GameObject WeekActivityPanel;

	public Slider DailyActivityProgress;
	public GameObject DailyMissionList;

	/// <summary>
	/// Tracks every spawned mission row so that ClearItems can destroy them before a rebuild.
	/// </summary>
	public List<GameObject> DailyMissionItems = new List<GameObject>();
	public GameObject GetRewardPanel;

	public Text UserActivityText;
	
	/// <summary>
	/// These are fed DailyActivityDatas[0] through [4] in order.
	/// </summary>
	public DailyActivityRewardItem DA20;
	public DailyActivityRewardItem DA40;
	public DailyActivityRewardItem DA60;
	public DailyActivityRewardItem DA80;
	public DailyActivityRewardItem DA100;


	public WeekActivityRewardItem WA300;
	public WeekActivityRewardItem WA600;
	public Text ThisWeekActivityText;
	public void ClearItems()
	{
		foreach (GameObject item in DailyMissionItems)
		{
			Destroy(item);
		}
		// Emptying the list after destroying keeps later rebuilds from touching destroyed objects.
		DailyMissionItems.Clear();
	}

	public void ClickButton()
	{
		AudioManager.Instance.PlaySfx(AudioManager.Instance.SelectSfx);
	}
	public void ChangeToDailyMission()
	{
		//进去更改页面
		InitDailyActivity();
		// The milestone items are initialized before the list is rebuilt and the tab is shown.
		InitDailyMissionPanel();
		DailyMissionPanel.gameObject.SetActive(true);
		WeekActivityPanel.gameObject.SetActive(false);
		DailyMissionButtonBg.sprite = Resources.Load<Sprite>("Mission/Task_progress_list_item1");
		WeekActivityButtonBg.sprite = Resources.Load<Sprite>("Mission/Task_progress_list_item2");

	}
	public void ChangeToWeekActivity()
	{
		//进去更改页面
		InitWeekActivityPanel();
		WeekActivityPanel.gameObject.SetActive(true);
		DailyMissionPanel.gameObject.SetActive(false);
		WeekActivityButtonBg.sprite = Resources.Load<Sprite>("Mission/Task_progress_list_item1");
		DailyMissionButtonBg.sprite = Resources.Load<Sprite>("Mission/Task_progress_list_item2");
	}

	public void InitMissionView()
	{
		// The clamp writes back into MissionManager, so its TodayActivity never exceeds 100 after
		// this runs.
		if (GameManager.Instance.MissionManager.TodayActivity >= 100)
		{
			GameManager.Instance.MissionManager.TodayActivity = 100;
		}
		UserActivityText.text = GameManager.Instance.MissionManager.TodayActivity.ToString();
		// Progress is a fraction of 100; for example, 60 activity gives 0.6.
		DailyActivityProgress.value =  GameManager.Instance.MissionManager.TodayActivity / 100f;
		ChangeToDailyMission();
	}
	public void InitDailyActivity()
	{
		DailyActivityProgress.value =  GameManager.Instance.MissionManager.TodayActivity / 100f;
		

		// Any exception, such as fewer than five entries, is only logged. Items set before the
		// failing index stay initialized and the rest are skipped.
		try{
			
			DA20.InitDailyActivityRewardItem(GameManager.Instance.MissionManager.DailyActivityDatas[0]);
			DA40.InitDailyActivityRewardItem(GameManager.Instance.MissionManager.DailyActivityDatas[1]);
			DA60.InitDailyActivityRewardItem(GameManager.Instance.MissionManager.DailyActivityDatas[2]);
			DA80.InitDailyActivityRewardItem(GameManager.Instance.MissionManager.DailyActivityDatas[3]);
			DA100.InitDailyActivityRewardItem(GameManager.Instance.MissionManager.DailyActivityDatas[4]);
		}
		catch(System.Exception ex)
		{
			Debug.Log("!!!Error in InitDailyActivity msg is" + ex.Message);
		}
	}

	/// <summary>
	/// Rows are added in three groups: finished first, then unfinished, then rewarded. Sibling
	/// order follows, so finished missions come first in the list.
	/// </summary>
	public void InitDailyMissionPanel()
	{
		ClearItems();

		List<MissionManager.MissionData> FinishedMissionDats = GameManager.Instance.MissionManager.GetFinishedDailyMissions();
		
		foreach(MissionManager.MissionData data in FinishedMissionDats){
			
			GameObject go = GameObject.Instantiate( Resources.Load("Mission/DailyMissionItem") as GameObject);
			go.GetComponent<DailyMissionItem>().InitMissionRewardItem(data);
			go.transform.SetParent(DailyMissionList.transform);
			// SetParent keeps world transforms by default, so the scale is reset to 1 after
			// parenting.
			go.transform.localScale = new Vector3(1, 1, 1);	
			DailyMissionItems.Add(go);
			go.SetActive(true);
		}

		List<MissionManager.MissionData> UnFinishedMissionData = GameManager.Instance.MissionManager.GetUnFinishedDailyMissions();
		
		
		
		foreach(MissionManager.MissionData data in UnFinishedMissionData){
			
			GameObject go = GameObject.Instantiate( Resources.Load("Mission/DailyMissionItem") as GameObject);
			go.GetComponent<DailyMissionItem>().InitMissionRewardItem(data);
			go.transform.SetParent(DailyMissionList.transform);
			go.transform.localScale = new Vector3(1, 1, 1);	
			DailyMissionItems.Add(go);
			go.SetActive(true);
		}
		List<MissionManager.MissionData> RewardedMissionData = GameManager.Instance.MissionManager.GetRewardedDailyMissions();
		
		
		
		foreach(MissionManager.MissionData data in RewardedMissionData){
			
			GameObject go = GameObject.Instantiate( Resources.Load("Mission/DailyMissionItem") as GameObject);
			go.GetComponent<DailyMissionItem>().InitMissionRewardItem(data);
			go.transform.SetParent(DailyMissionList.transform);
			go.transform.localScale = new Vector3(1, 1, 1);
			
			DailyMissionItems.Add(go);
			go.SetActive(true);
		}
	}
	public void InitWeekActivityPanel()
	{
		
		// As in InitDailyActivity, a failure here is logged, and any item set before it keeps its
		// data.
		try
		{
			WA300.InitWeekActivityRewardItem(GameManager.Instance.MissionManager.WeekActivityDatas[0]);
			WA600.InitWeekActivityRewardItem(GameManager.Instance.MissionManager.WeekActivityDatas[1]);
		}
		catch(System.Exception ex)
		{
			Debug.Log("[InitWeekActivityPanel]Error on" + ex.Message);
		}
	}
	// Use this for initialization
	void Start () {
		// These subscriptions tie reward clicks and data refreshes from other components to this
		// view.
		Messenger.AddListener<int>("onTouchGetRewardButtonInDailyMission", onTouchGetRewardButtonInDailyMission);
		Messenger.AddListener<int>("onTouchGetRewardButtonInDailyActivity", onTouchGetRewardButtonInDailyActivity);
		Messenger.AddListener<int>("onTouchGetRewardButtonInWeekActivity", onTouchGetRewardButtonInWeekActivity);
		// Both the reward-panel button and new mission data from HTTP rebuild only the daily list.
		// They do not refresh the milestones or the weekly items.
		Messenger.AddListener("onTouchGetRewardButtonInGetRewardPanel", onUpdateUI);
		Messenger.AddListener("onGetMissionDataFromHttp", onUpdateUI);
	}
	
	// Update is called once per frame
	void Update () {
		// Repeats InitMissionView's clamp every frame, so activity changes elsewhere show up
		// without a refresh event.
		if (GameManager.Instance.MissionManager.TodayActivity >= 100)
		{
			GameManager.Instance.MissionManager.TodayActivity = 100;
		}
		UserActivityText.text = GameManager.Instance.MissionManager.TodayActivity.ToString();
		DailyActivityProgress.value =  GameManager.Instance.MissionManager.TodayActivity / 100f;

		ThisWeekActivityText.text ="本周累计活跃度 " +  GameManager.Instance.MissionManager.TswkActivity;
	}

	public void onTouchGetRewardButtonInDailyMission(int missionID)
	{
		// The three dictionaries are checked in order and the first one holding the id supplies
		// the data.
		if(GameManager.Instance.MissionManager.DailyMissionDatas.ContainsKey(missionID)){
			GetRewardPanel.GetComponent<GetRewardInMission>().InitGetRewardInMission(GameManager.Instance.MissionManager.DailyMissionDatas[missionID]);
		}
		else if (GameManager.Instance.MissionManager.DailyActivityMissionDatas.ContainsKey(missionID))
		{
			GetRewardPanel.GetComponent<GetRewardInMission>().InitGetRewardInMission(GameManager.Instance.MissionManager.DailyActivityMissionDatas[missionID]);
		}
		else if(GameManager.Instance.MissionManager.DailyChallengeMissionDatas.ContainsKey(missionID))
		{
			GetRewardPanel.GetComponent<GetRewardInMission>().InitGetRewardInMission(GameManager.Instance.MissionManager.DailyChallengeMissionDatas[missionID]);
		}

		// An id found in none of the dictionaries still opens the panel, with whatever it held
		// before.
		GetRewardPanel.SetActive(true);
	}
	public void onTouchGetRewardButtonInDailyActivity(int missionID)
	{
		// Here the id is used directly as the key into DailyActivityDatas.
		GetRewardPanel.GetComponent<GetRewardInMission>().InitGetRewardInMission(GameManager.Instance.MissionManager.DailyActivityDatas[missionID]);
		GetRewardPanel.SetActive(true);
	}
	public void onTouchGetRewardButtonInWeekActivity(int missionID)
	{
		GetRewardPanel.GetComponent<GetRewardInMission>().InitGetRewardInMission(GameManager.Instance.MissionManager.WeekActivityDatas[missionID]);
		GetRewardPanel.SetActive(true);
	}


	public void onUpdateUI()
	{
		InitDailyMissionPanel();

	}

}
