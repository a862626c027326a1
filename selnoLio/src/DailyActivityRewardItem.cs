/*
 * Shows one daily-activity reward tier and keeps it in step with today's activity total.
 * InitDailyActivityRewardItem stores the tier's data and sets the visuals once. Update then
 * reapplies the same three-way state every frame, so a change to TodayActivity or HasGetReward
 * appears without re-initialising. The claim button broadcasts the tier's id through Messenger,
 * and the two flash objects spin while both are active.
 */
using UnityEngine;
using UnityEngine.UI;

public class DailyActivityRewardItem : MonoBehaviour {

    public MissionManager.DailyActivityData ActivityData;

    public GameObject FrontFlash;//顶层旋转光芒
    public GameObject BackFlash;//底层旋转光芒
    public GameObject HasGet;
    public Button GetRewardButton;

    /// <summary>
    /// There are three states. If the requirement is reached and the reward is unclaimed, the
    /// flashes light and the button is enabled. If activity is below the requirement, nothing is
    /// shown and the button is disabled. If it is reached and claimed, HasGet is shown. The last
    /// test is always true when reached, since the first two branches cover every other case.
    /// </summary>
    public void InitDailyActivityRewardItem(MissionManager.DailyActivityData activityData)
    {
        ActivityData = activityData;
        if (GameManager.Instance.MissionManager.TodayActivity >= ActivityData.RequireActivityCount && !ActivityData.HasGetReward)
        {           
            FrontFlash.SetActive(true);
            BackFlash.SetActive(true);
            HasGet.SetActive(false);
            GetRewardButton.interactable = true;
        }
        else if (GameManager.Instance.MissionManager.TodayActivity < ActivityData.RequireActivityCount)
        {
            FrontFlash.SetActive(false);
            BackFlash.SetActive(false);
            HasGet.SetActive(false);
            GetRewardButton.interactable = false;
        }
        else if (ActivityData.HasGetReward)
        {
            FrontFlash.SetActive(false);
            BackFlash.SetActive(false);
            HasGet.SetActive(true);
            GetRewardButton.interactable = false;
        }
    }

    public void onTouchGetRewardButton()
    {
        // Needs ActivityData to have been set by InitDailyActivityRewardItem first.
        Messenger.Broadcast<int>("onTouchGetRewardButtonInDailyActivity",ActivityData.DailyActivityID);
    }

    void Start () {
	
	}
	
	void Update () {
        // Skipped until InitDailyActivityRewardItem has supplied data.
        if (ActivityData != null)
        {
            if (GameManager.Instance.MissionManager.TodayActivity >= ActivityData.RequireActivityCount && !ActivityData.HasGetReward)
            {
                FrontFlash.SetActive(true);
                BackFlash.SetActive(true);
                HasGet.SetActive(false);
                GetRewardButton.interactable = true;
            }
            else if (GameManager.Instance.MissionManager.TodayActivity < ActivityData.RequireActivityCount)
            {
                FrontFlash.SetActive(false);
                BackFlash.SetActive(false);
                HasGet.SetActive(false);
                GetRewardButton.interactable = false;
            }
            else if (ActivityData.HasGetReward)
            {
                FrontFlash.SetActive(false);
                BackFlash.SetActive(false);
                HasGet.SetActive(true);
                GetRewardButton.interactable = false;
            }
        }
        // activeInHierarchy also requires every parent to be active. The 0.06-degree turns are
        // applied per frame, not per second, and in opposite directions, so the two layers
        // counter-rotate.
        if (FrontFlash.activeInHierarchy&&BackFlash.activeInHierarchy)
        {
            FrontFlash.transform.Rotate(0f, 0f, -0.06f);
            BackFlash.transform.Rotate(0f, 0f, 0.06f);
        }
        
    }
}
