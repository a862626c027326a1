/*
 * Displays one offline award with its icon and a used or not-used state, and broadcasts the award
 * as "SelectOfflineAwardItem" when clicked.
 */
using UnityEngine;

public class AwardItem : MonoBehaviour {

	public OfflineAwardItem OfflineAward;

	public OnlinePicture AwardIcon;
	public GameObject NotUsed;
	public GameObject Used;

	public void InitAwardItem(OfflineAwardItem awardItem)
	{
		OfflineAward = awardItem;
		// After this call, exactly one of the two state markers is active.
		if (awardItem.IsUsed)			//已使用
		{
			Used.gameObject.SetActive(true);
			NotUsed.gameObject.SetActive(false);
		}
		else
		{
			NotUsed.gameObject.SetActive(true);
			Used.gameObject.SetActive(false);
		}
		AwardIcon.InitOnlinePicture(awardItem.IconUrl);
	}

	public void SelectItem()
	{
		Messenger.Broadcast<OfflineAwardItem>("SelectOfflineAwardItem", OfflineAward);
	}

	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
