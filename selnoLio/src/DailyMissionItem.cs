/*
 * Renders one daily mission row. InitMissionRewardItem fills the reward strip with prefab
 * instances, sets the description and progress, and picks one of three visual states. Update
 * recomputes the progress text and state every frame from the same MissionData object, so later
 * changes to its counts show up. Created reward objects are tracked in Rewards so that
 * ClearRewards can destroy them, and the claim button broadcasts the mission id.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
public class DailyMissionItem : MonoBehaviour {

    public MissionManager.MissionData MissionData;

    public GameObject RewardList;
    public GameObject UnActive;
    public Text DescText;
    public Text ProgressText;
    public GameObject HasFinished;
    public GameObject GetRewardButton;

    public List<GameObject> Rewards = new List<GameObject>();

    /// <summary>
    /// Destroys every instance created by InitMissionRewardItem and empties the list, so the row
    /// can be filled again.
    /// </summary>
    public void ClearRewards()
    {
        foreach (var item in Rewards)
        {
            Destroy(item);
        }
        Rewards.Clear();
    }

    /// <summary>
    /// Appends to Rewards and RewardList without clearing them, so a reused row keeps its earlier
    /// items unless ClearRewards runs first.
    /// </summary>
    public void InitMissionRewardItem(MissionManager.MissionData md)
    {
        MissionData = md;
        foreach(MissionManager.MissionReward item in md.MissionRewards)
        {
            GameObject tmp = Instantiate(Resources.Load("Mission/RewardItemInMissionList") as GameObject);
            // Offline rewards are shown from an image URL; every other reward type is shown from
            // its item type and count.
            if(item.ItemRewardType == MissionManager.MissionReward.RewardType.OfflineReward)
                tmp.GetComponent<RewardItemInMissionList>().InitRewardItemInMissionList(item.ImageUrl);
            else
                tmp.GetComponent<RewardItemInMissionList>().InitRewardItemInMissionList(item.RewardItemType, item.RewardCount);
            Rewards.Add(tmp);
            tmp.transform.SetParent(RewardList.transform);
            // SetParent keeps the world transform by default, which can leave an unexpected local
            // scale under a scaled canvas. Resetting the scale to 1 keeps the prefab's own size.
            tmp.transform.localScale = new Vector3(1f, 1f, 1f);
        }
        // Activity points get one extra item after the listed rewards, and only when the value is
        // positive.
        if (md.RewardActivity > 0)
        {
            GameObject tmp = Instantiate(Resources.Load("Mission/RewardItemInMissionList") as GameObject);
            tmp.GetComponent<RewardItemInMissionList>().InitRewardItemInMissionListAsActivity(md.RewardActivity);
            Rewards.Add(tmp);
            tmp.transform.SetParent(RewardList.transform);
            tmp.transform.localScale = new Vector3(1f, 1f, 1f);
        }

        DescText.text= md.DescString;
        // With FinishedNum 3 and RequireNum 5, the label ends in 3/5 and the row falls into the
        // unfinished branch below.
        ProgressText.text = "进度 "+md.FinishedNum.ToString()+"/"+md.RequireNum.ToString();

        // Finished and claimed greys the row out and shows HasFinished. Finished but unclaimed
        // shows the claim button. Unfinished shows only the progress.
        if (md.FinishedNum >=md.RequireNum)
        {
            if (md.HasGetReward)
            {
                UnActive.SetActive(true);
                ProgressText.gameObject.SetActive(false);
                GetRewardButton.SetActive(false);
                HasFinished.SetActive(true);
            }
            else
            {
                UnActive.SetActive(false);
                ProgressText.gameObject.SetActive(true);
                GetRewardButton.SetActive(true);
                HasFinished.SetActive(false);
            }           
        }
        else
        {
            UnActive.SetActive(false);
            ProgressText.gameObject.SetActive(true);
            GetRewardButton.SetActive(false);
            HasFinished.SetActive(false);           
        }       
    }

    public void onTouchGetRewardButton()
    {
        Messenger.Broadcast<int>("onTouchGetRewardButtonInDailyMission",MissionData.MissionID);
    }

    void Start () {
	
	}
	
	void Update () {
        if (MissionData != null)
        {
            ProgressText.text = "进度 " + MissionData.FinishedNum.ToString() + "/" + MissionData.RequireNum.ToString();
            if (MissionData.FinishedNum >= MissionData.RequireNum)
            {
                if (MissionData.HasGetReward)
                {
                    UnActive.SetActive(true);
                    ProgressText.gameObject.SetActive(false);
                    GetRewardButton.SetActive(false);
                    HasFinished.SetActive(true);
                }
                else
                {
                    UnActive.SetActive(false);
                    ProgressText.gameObject.SetActive(true);
                    GetRewardButton.SetActive(true);
                    HasFinished.SetActive(false);
                }
            }
            else
            {
                UnActive.SetActive(false);
                ProgressText.gameObject.SetActive(true);
                GetRewardButton.SetActive(false);
                HasFinished.SetActive(false);
            }
        }
        
    }
}
