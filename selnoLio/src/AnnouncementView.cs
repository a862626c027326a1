/*
 * Shows announcements in three tabs. Choosing a tab rebuilds the list of AnnounceItem objects from
 * the current server's configs and shows the first entry's image and enter button. Item clicks and
 * the auto-rotation both go through the "SelectAnnounceItem" broadcast; onSelectAnnounceItem
 * handles it by swapping the content and resetting the rotation timer. InitActivityList must run
 * before StartAutoSelectAnnounceItem or SelectNextAnnounceItem, because both read activityConfigs.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

public class AnnouncementView : MonoBehaviour {

	public ActivityConfigData CurActivityConfig;

	public OnlinePicture AnnounceImage;
	public GameObject EnterButton;
	public Text EnterButtonText;

	public GameObject AnnounceItemsList;//列表本身///
	public List<GameObject> AnnounceItems = new List<GameObject>();//列表的Items///

	public GameObject RecentActivitySelected;
	public GameObject DailyActivitySelected;
	public GameObject GameAnnounceSelected;

	public GameObject RecentActivityHasNew;
	public GameObject DailyActivityHasNew;
	public GameObject GameAnnounceHasNew;

	/// <summary>
	/// Configs of the current tab, in the order the items were built; SelectNextAnnounceItem walks
	/// this list.
	/// </summary>
	private List<ActivityConfigData> activityConfigs;

	public enum AnnounceType
	{
		RecentActivity = 0,
		DailyActivity = 1,
		GameAnnounce = 2,
	}

	public AnnounceType CurAnnounceType;
	/// <summary>
	/// Seconds since the last selection; OnAutoSelectAnnounceItem counts it up and
	/// onSelectAnnounceItem sets it back to 0.
	/// </summary>
	public int WaitSeconds;

	public void CloseAnnouncement()
	{
		AudioManager.Instance.PlaySfx(AudioManager.Instance.SelectSfx);
		GameManager.Instance.OnlineGame.CurActivityId = 0;
		gameObject.SetActive(false);
		StopAutoSelectAnnounceItem();
	}

	public void ChangeToRecentActivity()
	{
		RecentActivitySelected.gameObject.SetActive(true);
		DailyActivitySelected.gameObject.SetActive(false);
		GameAnnounceSelected.gameObject.SetActive(false);
		CurAnnounceType = AnnounceType.RecentActivity;
		InitActivityList();
	}

	public void ChangeToDailyActivity()
	{
		RecentActivitySelected.gameObject.SetActive(false);
		DailyActivitySelected.gameObject.SetActive(true);
		GameAnnounceSelected.gameObject.SetActive(false);
		GameAnnounceSelected.gameObject.SetActive(false);
		CurAnnounceType = AnnounceType.DailyActivity;
		InitActivityList();
	}

	public void ChangeToGameAnnounce()
	{
		RecentActivitySelected.gameObject.SetActive(false);
		DailyActivitySelected.gameObject.SetActive(false);
		GameAnnounceSelected.gameObject.SetActive(true);
		CurAnnounceType = AnnounceType.GameAnnounce;
		InitActivityList();
	}


	/// <summary>
	/// Destroys the old items, then loads the tab's configs. Only the first item starts
	/// highlighted, and its content is shown and marked read. An empty tab hides the image and
	/// button. An unknown tab value leaves activityConfigs as it was.
	/// </summary>
	public void InitActivityList()
	{
		ClearActivityItems();
		switch (CurAnnounceType)
		{
			case AnnounceType.RecentActivity:
				activityConfigs = GameManager.Instance.OnlineGame.GetCurServerRecentActivityConfigs();
				break;
			case AnnounceType.DailyActivity:
				activityConfigs = GameManager.Instance.OnlineGame.GetCurServerDailyActivityConfigs();
				break;
			case AnnounceType.GameAnnounce:
				activityConfigs = GameManager.Instance.OnlineGame.GetCurServerGameAnnounceActivityConfigs();
				break;
			default:
				break;
		}
		Debug.Log("InitActivityList activityConfigs'Count is " + activityConfigs.Count);
		for (int i = 0; i < activityConfigs.Count; ++i)
		{
			GameObject itemGameObject = Instantiate<GameObject>(Resources.Load<GameObject>("Announcement/AnnounceItem"));
			itemGameObject.transform.SetParent(AnnounceItemsList.transform);
			itemGameObject.transform.localScale = new Vector3(1, 1, 1);
			if (i == 0)
			{
				itemGameObject.GetComponent<AnnounceItem>().IsSelectImage.gameObject.SetActive(true);
			}
			else
			{
				itemGameObject.GetComponent<AnnounceItem>().IsSelectImage.gameObject.SetActive(false);
			}
			itemGameObject.GetComponent<AnnounceItem>().initAnnouceItem(activityConfigs[i]);
			itemGameObject.SetActive(true);
			AnnounceItems.Add(itemGameObject);
		}
		if (activityConfigs.Count > 0)
		{
			InitActivityContent(activityConfigs[0]);
			GameManager.Instance.OnlineGame.UpdateReadedActivityIds(activityConfigs[0].ActivityId);
		}
		else
		{
			InitEmptyActivityContent();
		}
	}

	/// <summary>
	/// Each item's listener is removed before the item is destroyed, so later broadcasts no longer
	/// reach it.
	/// </summary>
	public void ClearActivityItems()
	{
		Debug.Log("Clear activity Items ");
		foreach (GameObject ob in AnnounceItems)
		{
			ob.GetComponent<AnnounceItem>().RemoveListener();
			Destroy(ob);
		}
		AnnounceItems.Clear();
	}


	public void InitActivityContent(ActivityConfigData activityConfig)
	{
		CurActivityConfig = activityConfig;
		AnnounceImage.InitOnlinePicture(activityConfig.InfoImageUrl);
		AnnounceImage.gameObject.SetActive(true);
		// The enter button is hidden for show-only entries and for match entries that have no
		// match configs.
		if (activityConfig.JumpType == ActivityConfigData.ActivityJumpType.JustShow 
			|| (activityConfig.JumpType == ActivityConfigData.ActivityJumpType.Match && GameManager.Instance.OnlineGame.GetMatchConfigsOfOneActivity(activityConfig.ActivityId).Count == 0))
		{
			EnterButton.gameObject.SetActive(false);
		}
		else {
			EnterButtonText.text = activityConfig.EnterButtonText;
			EnterButton.gameObject.SetActive(true);
		}
	}
	public void InitEmptyActivityContent()
	{
		AnnounceImage.gameObject.SetActive(false);
		EnterButton.gameObject.SetActive(false);
	}

	/// <summary>
	/// With zero or one entry there is nothing to rotate to, so no coroutine starts.
	/// </summary>
	public void StartAutoSelectAnnounceItem()
	{
		if (activityConfigs.Count > 1)
		{
			StartCoroutine(OnAutoSelectAnnounceItem());
		}
	}

	public void StopAutoSelectAnnounceItem()
	{
		StopAllCoroutines();
	}

	/// <summary>
	/// Each pass waits one second, counts it, and advances once the count reaches 3. It then starts
	/// a new copy of itself, so the loop runs until StopAllCoroutines. Advancing broadcasts a
	/// selection that resets WaitSeconds to 0, so entries change every three seconds, and a manual
	/// click restarts the count.
	/// </summary>
	public IEnumerator OnAutoSelectAnnounceItem()
	{
		yield return new WaitForSeconds(1);
		Debug.Log("OnAutoSelectAnnounceItem");
		WaitSeconds++;
		if (WaitSeconds >= 3)
		{
			SelectNextAnnounceItem();
		}
		StartCoroutine(OnAutoSelectAnnounceItem());
	}

	public void SelectNextAnnounceItem()
	{
		// An empty tab has nothing to rotate to; the routine goes on for the next tab.
		if (activityConfigs.Count == 0) return;
		// IndexOf gives -1 when the shown config is not in the list, so idx + 1 picks entry 0.
		// With 3 entries, idx 2 wraps to entry 0 and idx 0 moves to entry 1.
		int idx = activityConfigs.IndexOf(CurActivityConfig);
		if (idx == activityConfigs.Count - 1)
		{
			Messenger.Broadcast<ActivityConfigData>("SelectAnnounceItem", activityConfigs[0]);
		}
		else
		{
			Messenger.Broadcast<ActivityConfigData>("SelectAnnounceItem", activityConfigs[idx + 1]);
		}
	}

	public void onSelectAnnounceItem(ActivityConfigData activityConfig)
	{
		WaitSeconds = 0;
		InitActivityContent(activityConfig);
	}
	/// <summary>
	/// Only browser-jump and match entries do anything. A browser jump opens the web view with the
	/// jump URL. A match entry records the activity id, asks for the activity screen and hides this
	/// view.
	/// </summary>
	public void onEnterActivity()
	{
		AudioManager.Instance.PlaySfx(AudioManager.Instance.SelectSfx);
		switch (CurActivityConfig.JumpType)
		{
			case ActivityConfigData.ActivityJumpType.JumpBrowser:
				Messenger.Broadcast<string, string>("ShowWebView", CurActivityConfig.JumpUrl, "活动详情");
				break;
			case ActivityConfigData.ActivityJumpType.Match:
				GameManager.Instance.OnlineGame.CurActivityId = CurActivityConfig.ActivityId;
				Messenger.Broadcast<int>("EnterSpecialActivity", CurActivityConfig.ActivityId);
				gameObject.SetActive(false);
				break;
			default:
				break;
		}
	}
	// Use this for initialization
	void Start () {
		Messenger.AddListener<ActivityConfigData>("SelectAnnounceItem", onSelectAnnounceItem);
	}
	
	// Update is called once per frame
	void Update () {
	}
}
