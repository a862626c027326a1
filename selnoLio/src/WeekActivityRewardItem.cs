using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One chest of the weekly activity rewards, like DailyActivityRewardItem for the day: claimable
/// with spinning flashes, not yet reached, or already claimed, by this week's activity.
/// </summary>
public class WeekActivityRewardItem : MonoBehaviour {

    public MissionManager.WeekActivityData ActivityData;

    public GameObject FrontFlash;
    public GameObject BackFlash;
    public GameObject HasGet;
    public Button GetRewardButton;

    public void InitWeekActivityRewardItem(MissionManager.WeekActivityData activityData)
    {
        ActivityData = activityData;
        ShowState();
    }

    public void onTouchGetRewardButton()
    {
        Messenger.Broadcast<int>("onTouchGetRewardButtonInWeekActivity", ActivityData.WeekActivityID);
    }

    void Update () {
        if (ActivityData != null)
        {
            ShowState();
        }
        if (FrontFlash.activeInHierarchy && BackFlash.activeInHierarchy)
        {
            FrontFlash.transform.Rotate(0f, 0f, -0.06f);
            BackFlash.transform.Rotate(0f, 0f, 0.06f);
        }
    }

    private void ShowState()
    {
        bool reached = GameManager.Instance.MissionManager.TswkActivity >= ActivityData.RequireActivityCount;
        bool claimable = reached && !ActivityData.HasGetReward;
        FrontFlash.SetActive(claimable);
        BackFlash.SetActive(claimable);
        HasGet.SetActive(reached && ActivityData.HasGetReward);
        GetRewardButton.interactable = claimable;
    }
}
