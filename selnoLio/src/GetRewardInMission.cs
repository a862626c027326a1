/*
 * Fills a reward panel with the rewards of one mission, daily activity or weekly activity, then
 * claims them when its button is tapped. Each of the three InitGetRewardInMission overloads stores
 * its source in one of the three data fields and sets the other two to null, so after any Init
 * call exactly one is non-null. Each overload then lays out up to three RewardItemInMissionList
 * slots by reward count. It hands each slot either an item type with a count or an image URL.
 * onTouchGetRewardButtonInGetRewardPanel reads whichever field is set, asks the MissionManager to
 * grant that reward, broadcasts a message and hides the panel, so an Init call must come before
 * each tap.
 */
using static Def;
using System;
using UnityEngine;
using UnityEngine.UI;

public class GetRewardInMission : MonoBehaviour {
    /// <summary>
    /// The three source fields are mutually exclusive: each Init overload sets one and nulls the
    /// others, and the claim handler checks them in the order mission, daily, weekly.
    /// </summary>
    public MissionManager.MissionData MissionData;
    public MissionManager.DailyActivityData DailyActivityData;
    public MissionManager.WeekActivityData WeekActivityData;

    /// <summary>
    /// Three fixed slots. Only reward counts of one to three are laid out, and only as many slots
    /// as there are rewards are activated and positioned.
    /// </summary>
    public RewardItemInMissionList RewardItem1;
    public RewardItemInMissionList RewardItem2;
    public RewardItemInMissionList RewardItem3;

    /// <summary>
    /// Shows a mission's rewards. The slot layout depends only on MissionRewards.Count. A count of
    /// zero or above three hits the default case and leaves all three slots as they were, yet
    /// MissionData is still set, so the button can still claim.
    /// </summary>
    public void InitGetRewardInMission(MissionManager.MissionData missionData) {
        DailyActivityData = null;
        WeekActivityData = null;
        MissionData = missionData;
        switch (missionData.MissionRewards.Count) {
            case 1:
                // A single reward is centred at x = 0. Every layout uses y = -35 in the parent's
                // local space.
                RewardItem1.gameObject.transform.localPosition = new Vector3(0, -35, 0);
                RewardItem1.gameObject.SetActive(true);
                RewardItem2.gameObject.SetActive(false);
                RewardItem3.gameObject.SetActive(false);
                // Item rewards show an icon chosen by item type plus a count. OfflineReward shows
                // a picture taken from ImageUrl. Any other reward type leaves the slot's previous
                // contents in place.
                var data11 = missionData.MissionRewards[0];
                if (data11.ItemRewardType == MissionManager.MissionReward.RewardType.Item) {
                    RewardItem1.InitRewardItemInMissionList(data11.RewardItemType, data11.RewardCount);
                } else if (data11.ItemRewardType == MissionManager.MissionReward.RewardType.OfflineReward) {
                    RewardItem1.InitRewardItemInMissionList(data11.ImageUrl);
                }
                break;
            case 2:
                // Two rewards sit symmetrically at x = -125 and x = 125, 250 units apart.
                RewardItem1.gameObject.transform.localPosition = new Vector3(-125, -35, 0);
                RewardItem2.gameObject.transform.localPosition = new Vector3(125, -35, 0);
                RewardItem1.gameObject.SetActive(true);
                RewardItem2.gameObject.SetActive(true);
                // The third slot is hidden so that a reward left over from an earlier, longer list
                // does not stay visible.
                RewardItem3.gameObject.SetActive(false);
                var data21 = missionData.MissionRewards[0];
                if (data21.ItemRewardType == MissionManager.MissionReward.RewardType.Item) {
                    RewardItem1.InitRewardItemInMissionList(data21.RewardItemType, data21.RewardCount);
                } else if (data21.ItemRewardType == MissionManager.MissionReward.RewardType.OfflineReward) {
                    RewardItem1.InitRewardItemInMissionList(data21.ImageUrl);
                }
                var data22 = missionData.MissionRewards[1];
                if (data22.ItemRewardType == MissionManager.MissionReward.RewardType.Item) {
                    RewardItem2.InitRewardItemInMissionList(data22.RewardItemType, data22.RewardCount);
                } else if (data22.ItemRewardType == MissionManager.MissionReward.RewardType.OfflineReward) {
                    RewardItem2.InitRewardItemInMissionList(data22.ImageUrl);
                }
                break;
            case 3:
                // Three rewards spread to x = -185, 0 and 185, so neighbouring slots are 185 units
                // apart.
                RewardItem1.gameObject.transform.localPosition = new Vector3(-185, -35, 0);
                RewardItem2.gameObject.transform.localPosition = new Vector3(0, -35, 0);
                RewardItem3.gameObject.transform.localPosition = new Vector3(185, -35, 0);
                RewardItem1.gameObject.SetActive(true);
                RewardItem2.gameObject.SetActive(true);
                RewardItem3.gameObject.SetActive(true);
                // Reward i goes to slot i in list order, so the first reward is always the
                // leftmost.
                var data31 = missionData.MissionRewards[0];
                if (data31.ItemRewardType == MissionManager.MissionReward.RewardType.Item) {
                    RewardItem1.InitRewardItemInMissionList(data31.RewardItemType, data31.RewardCount);
                } else if (data31.ItemRewardType == MissionManager.MissionReward.RewardType.OfflineReward) {
                    RewardItem1.InitRewardItemInMissionList(data31.ImageUrl);
                }
                var data32 = missionData.MissionRewards[1];
                if (data32.ItemRewardType == MissionManager.MissionReward.RewardType.Item) {
                    RewardItem2.InitRewardItemInMissionList(data32.RewardItemType, data32.RewardCount);
                } else if (data32.ItemRewardType == MissionManager.MissionReward.RewardType.OfflineReward) {
                    RewardItem2.InitRewardItemInMissionList(data32.ImageUrl);
                }
                var data33 = missionData.MissionRewards[2];
                if (data33.ItemRewardType == MissionManager.MissionReward.RewardType.Item) {
                    RewardItem3.InitRewardItemInMissionList(data33.RewardItemType, data33.RewardCount);
                } else if (data33.ItemRewardType == MissionManager.MissionReward.RewardType.OfflineReward) {
                    RewardItem3.InitRewardItemInMissionList(data33.ImageUrl);
                }
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Same layout as the mission overload, but it reads ActivityRewards and records the data in
    /// DailyActivityData. The claim handler checks that field after MissionData, which this method
    /// has just set to null.
    /// </summary>
    public void InitGetRewardInMission(MissionManager.DailyActivityData activityData) {
        MissionData = null;
        WeekActivityData = null;
        DailyActivityData = activityData;
        // An empty list or more than three rewards leaves the slots untouched, while the daily
        // data is still kept for the claim.
        switch (activityData.ActivityRewards.Count) {
            case 1:
                RewardItem1.gameObject.transform.localPosition = new Vector3(0, -35, 0);
                RewardItem1.gameObject.SetActive(true);
                RewardItem2.gameObject.SetActive(false);
                RewardItem3.gameObject.SetActive(false);
                var data11 = activityData.ActivityRewards[0];
                if (data11.ItemRewardType == MissionManager.MissionReward.RewardType.Item) {
                    RewardItem1.InitRewardItemInMissionList(data11.RewardItemType, data11.RewardCount);
                } else if (data11.ItemRewardType == MissionManager.MissionReward.RewardType.OfflineReward) {
                    RewardItem1.InitRewardItemInMissionList(data11.ImageUrl);
                }
                break;
            case 2:
                RewardItem1.gameObject.transform.localPosition = new Vector3(-125, -35, 0);
                RewardItem2.gameObject.transform.localPosition = new Vector3(125, -35, 0);
                RewardItem1.gameObject.SetActive(true);
                RewardItem2.gameObject.SetActive(true);
                RewardItem3.gameObject.SetActive(false);
                var data21 = activityData.ActivityRewards[0];
                if (data21.ItemRewardType == MissionManager.MissionReward.RewardType.Item) {
                    RewardItem1.InitRewardItemInMissionList(data21.RewardItemType, data21.RewardCount);
                } else if (data21.ItemRewardType == MissionManager.MissionReward.RewardType.OfflineReward) {
                    RewardItem1.InitRewardItemInMissionList(data21.ImageUrl);
                }
                var data22 = activityData.ActivityRewards[1];
                if (data22.ItemRewardType == MissionManager.MissionReward.RewardType.Item) {
                    RewardItem2.InitRewardItemInMissionList(data22.RewardItemType, data22.RewardCount);
                } else if (data22.ItemRewardType == MissionManager.MissionReward.RewardType.OfflineReward) {
                    RewardItem2.InitRewardItemInMissionList(data22.ImageUrl);
                }
                break;
            case 3:
                RewardItem1.gameObject.transform.localPosition = new Vector3(-185, -35, 0);
                RewardItem2.gameObject.transform.localPosition = new Vector3(0, -35, 0);
                RewardItem3.gameObject.transform.localPosition = new Vector3(185, -35, 0);
                RewardItem1.gameObject.SetActive(true);
                RewardItem2.gameObject.SetActive(true);
                RewardItem3.gameObject.SetActive(true);
                var data31 = activityData.ActivityRewards[0];
                if (data31.ItemRewardType == MissionManager.MissionReward.RewardType.Item) {
                    RewardItem1.InitRewardItemInMissionList(data31.RewardItemType, data31.RewardCount);
                } else if (data31.ItemRewardType == MissionManager.MissionReward.RewardType.OfflineReward) {
                    RewardItem1.InitRewardItemInMissionList(data31.ImageUrl);
                }
                var data32 = activityData.ActivityRewards[1];
                if (data32.ItemRewardType == MissionManager.MissionReward.RewardType.Item) {
                    RewardItem2.InitRewardItemInMissionList(data32.RewardItemType, data32.RewardCount);
                } else if (data32.ItemRewardType == MissionManager.MissionReward.RewardType.OfflineReward) {
                    RewardItem2.InitRewardItemInMissionList(data32.ImageUrl);
                }
                var data33 = activityData.ActivityRewards[2];
                if (data33.ItemRewardType == MissionManager.MissionReward.RewardType.Item) {
                    RewardItem3.InitRewardItemInMissionList(data33.RewardItemType, data33.RewardCount);
                } else if (data33.ItemRewardType == MissionManager.MissionReward.RewardType.OfflineReward) {
                    RewardItem3.InitRewardItemInMissionList(data33.ImageUrl);
                }
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Weekly counterpart. WeekActivityData is checked last by the claim handler, so it is claimed
    /// only when the other two fields are null, which this method ensures.
    /// </summary>
    public void InitGetRewardInMission(MissionManager.WeekActivityData activityData) {
        MissionData = null;
        DailyActivityData = null;
        WeekActivityData = activityData;
        // Same layout rules as the other overloads: one reward is centred, two sit at ±125, three
        // at -185, 0 and 185, and any other count changes nothing.
        switch (activityData.ActivityRewards.Count) {
            case 1:
                RewardItem1.gameObject.transform.localPosition = new Vector3(0, -35, 0);
                RewardItem1.gameObject.SetActive(true);
                RewardItem2.gameObject.SetActive(false);
                RewardItem3.gameObject.SetActive(false);
                var data11 = activityData.ActivityRewards[0];
                if (data11.ItemRewardType == MissionManager.MissionReward.RewardType.Item) {
                    RewardItem1.InitRewardItemInMissionList(data11.RewardItemType, data11.RewardCount);
                } else if (data11.ItemRewardType == MissionManager.MissionReward.RewardType.OfflineReward) {
                    RewardItem1.InitRewardItemInMissionList(data11.ImageUrl);
                }
                break;
            case 2:
                RewardItem1.gameObject.transform.localPosition = new Vector3(-125, -35, 0);
                RewardItem2.gameObject.transform.localPosition = new Vector3(125, -35, 0);
                RewardItem1.gameObject.SetActive(true);
                RewardItem2.gameObject.SetActive(true);
                RewardItem3.gameObject.SetActive(false);
                var data21 = activityData.ActivityRewards[0];
                if (data21.ItemRewardType == MissionManager.MissionReward.RewardType.Item) {
                    RewardItem1.InitRewardItemInMissionList(data21.RewardItemType, data21.RewardCount);
                } else if (data21.ItemRewardType == MissionManager.MissionReward.RewardType.OfflineReward) {
                    RewardItem1.InitRewardItemInMissionList(data21.ImageUrl);
                }
                var data22 = activityData.ActivityRewards[1];
                if (data22.ItemRewardType == MissionManager.MissionReward.RewardType.Item) {
                    RewardItem2.InitRewardItemInMissionList(data22.RewardItemType, data22.RewardCount);
                } else if (data22.ItemRewardType == MissionManager.MissionReward.RewardType.OfflineReward) {
                    RewardItem2.InitRewardItemInMissionList(data22.ImageUrl);
                }
                break;
            case 3:
                RewardItem1.gameObject.transform.localPosition = new Vector3(-185, -35, 0);
                RewardItem2.gameObject.transform.localPosition = new Vector3(0, -35, 0);
                RewardItem3.gameObject.transform.localPosition = new Vector3(185, -35, 0);
                RewardItem1.gameObject.SetActive(true);
                RewardItem2.gameObject.SetActive(true);
                RewardItem3.gameObject.SetActive(true);
                var data31 = activityData.ActivityRewards[0];
                if (data31.ItemRewardType == MissionManager.MissionReward.RewardType.Item) {
                    RewardItem1.InitRewardItemInMissionList(data31.RewardItemType, data31.RewardCount);
                } else if (data31.ItemRewardType == MissionManager.MissionReward.RewardType.OfflineReward) {
                    RewardItem1.InitRewardItemInMissionList(data31.ImageUrl);
                }
                var data32 = activityData.ActivityRewards[1];
                if (data32.ItemRewardType == MissionManager.MissionReward.RewardType.Item) {
                    RewardItem2.InitRewardItemInMissionList(data32.RewardItemType, data32.RewardCount);
                } else if (data32.ItemRewardType == MissionManager.MissionReward.RewardType.OfflineReward) {
                    RewardItem2.InitRewardItemInMissionList(data32.ImageUrl);
                }
                var data33 = activityData.ActivityRewards[2];
                if (data33.ItemRewardType == MissionManager.MissionReward.RewardType.Item) {
                    RewardItem3.InitRewardItemInMissionList(data33.RewardItemType, data33.RewardCount);
                } else if (data33.ItemRewardType == MissionManager.MissionReward.RewardType.OfflineReward) {
                    RewardItem3.InitRewardItemInMissionList(data33.ImageUrl);
                }
                break;
            default:
                break;
        }
    }


    /// <summary>
    /// Button handler that claims the reward prepared by the last Init call. The sound plays first.
    /// If no Init has run, all three fields are null and no reward is claimed, but the broadcast
    /// and hide still happen.
    /// </summary>
    public void onTouchGetRewardButtonInGetRewardPanel() {
        AudioManager.Instance.PlaySfx(AudioManager.Instance.SelectSfx);
        if (MissionData != null) {
            GameManager.Instance.MissionManager.GetRewardOfMission(MissionData);
        } else if(DailyActivityData != null) {
            GameManager.Instance.MissionManager.GetRewardOfDailyActivity(DailyActivityData);
        } else if (WeekActivityData != null) {
            GameManager.Instance.MissionManager.GetRewardOfWeekActivity(WeekActivityData);
        }
        // The broadcast is wrapped so that an exception thrown from it is only logged and cannot
        // stop the panel from closing below.
        try {
            Messenger.Broadcast("onTouchGetRewardButtonInGetRewardPanel");
        } catch (Exception e) {
            Debug.Log("onTouchGetRewardButtonInGetRewardPanel Error is" + e.Message);
        }
        // Hiding the panel ends the flow. The data fields keep their values until the next Init
        // call replaces them.
        this.gameObject.SetActive(false);
    }

    // Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}
}
