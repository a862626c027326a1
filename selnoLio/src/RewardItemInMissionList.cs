/*
 * Sets up one reward icon in a mission list in one of three ways. It shows either an online image
 * with no count, a coin or diamond sprite with a count, or the activity sprite with a count.
 */
using UnityEngine;
using UnityEngine.UI;

public class RewardItemInMissionList : MonoBehaviour {
    public OnlinePicture OnlineImage;
    public Image AppImage;
    public Text AppRewardCount;
    
    public void InitRewardItemInMissionList(string imageUrl)
    {
        OnlineImage.InitOnlinePicture(imageUrl);
        // Picture rewards show no count, so the count text is hidden.
        AppRewardCount.gameObject.SetActive(false);
    }

    /// <summary>
    /// Types other than Coin and Diamond keep whatever sprite AppImage already had, but the count
    /// is still shown.
    /// </summary>
    public void InitRewardItemInMissionList(RewardItemType itemType, int itemCount)
    {
        switch (itemType)
        { 
            case RewardItemType.Coin:
                AppImage.sprite = Resources.Load<Sprite>("Common/icon_gold");
                break;
            case RewardItemType.Diamond:
                 AppImage.sprite = Resources.Load<Sprite>("Common/icon_diamond");
                break;
            default:
                break;
        }
        AppRewardCount.text = itemCount.ToString();
        AppRewardCount.gameObject.SetActive(true);
    }

    public void InitRewardItemInMissionListAsActivity(int activityCount)
    {
        AppImage.sprite = Resources.Load<Sprite>("Mission/activity");
        AppRewardCount.text = activityCount.ToString();
        AppRewardCount.gameObject.SetActive(true);
    }

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
