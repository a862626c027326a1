/*
 * Shows one entry of the announcement list and keeps its highlight in step with the shared
 * "SelectAnnounceItem" message. A click broadcasts the item's own config. Each item subscribed in
 * Start compares that config with its own, so the matching item shows its highlight and marks the
 * activity as read.
 */
using UnityEngine;
using UnityEngine.UI;

public class AnnounceItem : MonoBehaviour {


	public Text ItemTitle;
	public Image IsSelectImage;
	public OnlinePicture TagIcon;

	public ActivityConfigData ActivityConfig;


	public void initAnnouceItem(ActivityConfigData activityConfigData)
	{
		ActivityConfig = activityConfigData;
		ItemTitle.text = activityConfigData.ActivityName;
		if (activityConfigData.TagIconUrl == string.Empty)
		{
			TagIcon.gameObject.SetActive(false);
		}
		else
		{
			TagIcon.InitOnlinePicture(activityConfigData.TagIconUrl);
		}
	}

	public void SelectItem()
	{
		AudioManager.Instance.PlaySfx(AudioManager.Instance.SelectSfx);
		Messenger.Broadcast<ActivityConfigData>("SelectAnnounceItem", ActivityConfig);
	}

	public void onSelect(ActivityConfigData activityConfigData)
	{
		if (activityConfigData == ActivityConfig)
		{
			IsSelectImage.gameObject.SetActive(true);
			GameManager.Instance.OnlineGame.UpdateReadedActivityIds(ActivityConfig.ActivityId);
		}
		else 
		{
			IsSelectImage.gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// Call this before destroying the item; otherwise the handler added in Start stays registered
	/// with the messenger.
	/// </summary>
	public void RemoveListener()
	{
		Messenger.RemoveListener<ActivityConfigData>("SelectAnnounceItem", onSelect);
	}

	// Use this for initialization
	void Start () {
		Messenger.AddListener<ActivityConfigData>("SelectAnnounceItem", onSelect);
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
