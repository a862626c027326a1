/*
 * Fills one row of a reward table for a rank range. The row's description goes in the rank text,
 * and the background is highlighted when the user's rank lies between RankStart and RankEnd, both
 * ends included. Each online and each offline reward gets its own instantiated ListRewardItem
 * prefab under the matching grid.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ListRewardCell : MonoBehaviour
{
    public Text RankText;
    public Image RankIcon;
    public Image Bg;
    public Sprite OtherBg;
    public Sprite UserBg;
    public GameObject OnlineRewardGrid;
    public List<GameObject> OnlineRewardItems;
    public GameObject OfflineRewardGrid;
    public List<GameObject> OfflineRewardItems;
    public GameObject ListRewardItem;

    public void Show(int userRankIndex, MatchRewardRow rewardRow, List<OnlineReward> onlineRewards, List<OfflineReward> offlineAwards)
    {
        if (userRankIndex >= rewardRow.RankStart && userRankIndex <= rewardRow.RankEnd)
        {
            Bg.overrideSprite = UserBg;
        }
        else
        {
            Bg.overrideSprite = OtherBg;
        }

        RankText.gameObject.SetActive(true);
        RankIcon.gameObject.SetActive(false);

        RankText.text = rewardRow.Desc;

        //显示奖励内容
        foreach (OnlineReward reward in onlineRewards)
        {
            GameObject item = Instantiate(ListRewardItem, Vector3.zero, Quaternion.identity) as GameObject;
            item.GetComponent<ListRewardItem>().Show(reward);
            // Passing false keeps the prefab's local position, rotation and scale relative to the
            // grid instead of its world placement, and children follow list order.
            item.transform.SetParent(OnlineRewardGrid.transform, false);
        }

        foreach (OfflineReward reward in offlineAwards)
        {
            GameObject item = Instantiate(ListRewardItem, Vector3.zero, Quaternion.identity) as GameObject;
            item.GetComponent<ListRewardItem>().Show(reward);
            item.transform.SetParent(OfflineRewardGrid.transform, false);
        }
    }
}
