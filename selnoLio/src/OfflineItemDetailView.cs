/*
 * A popup with details for an OfflineAwardItem or an OfflineReward. Each Init overload stores the
 * item, fills the title, description, icon and button label, then slides the panel in. The button
 * opens a web view with the stored item's URL, and closing clears both items.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class OfflineItemDetailView : MonoBehaviour {

	public OfflineAwardItem OfflineAward;
	public OfflineReward OfflineReward;
	public Text ItemTitleText;
	public OnlinePicture ItemIcon;
	public Text ItemDetailText;
	public Text ButtonText;

	public void InitOfflineItemDetailView(OfflineAwardItem awardItem)
	{
		OfflineAward = awardItem;
		ItemTitleText.text= awardItem.ItemName;
		// Seven leading newlines push the description text down inside its box.
		ItemDetailText.text ="\n\n\n\n\n\n\n" + awardItem.GetInfoString();
		ItemIcon.InitOnlinePicture(awardItem.IconUrl);
		if(awardItem.ItemType == OfflineAwardItem.RewardType.BiuCoin)
		{
			ButtonText.text = "去商店";
		}
		else
		{
			ButtonText.text = "领取";
		}


		show();
	}

	public void InitOfflineItemDetailView(OfflineReward rewardItem)
	{
		this.OfflineReward = rewardItem;
		ItemTitleText.text= rewardItem.ItemName;
		ItemDetailText.text = "\n\n\n\n\n\n\n" + rewardItem.ItemDesc;
		ItemIcon.InitOnlinePicture(rewardItem.ItemIconUrl);
		ButtonText.text = "官网介绍";

		show();
	}
	void show()
	{
		gameObject.SetActive(true);
		// The panel starts half a screen above the top edge. It eases down to the vertical centre
		// in 0.5 seconds, overshooting slightly with OutBack.
		transform.GetChild(0).position = new Vector3(Screen.width * 0.5f, Screen.height * 1.5f, 0);
		transform.GetChild(0).DOMoveY(Screen.height * 0.50f, 0.5f).SetEase(Ease.OutBack);
	}
	public void onOutAwardDetail()
	{
		AudioManager.Instance.PlaySfx(AudioManager.Instance.SelectSfx);
		OfflineReward = null;
		OfflineAward = null;
		gameObject.SetActive(false);
	}
	
	public void onGetAwardInWebViewer()
	{
		AudioManager.Instance.PlaySfx(AudioManager.Instance.SelectSfx);
		// OfflineAward is checked first, so it takes precedence while both items are set. With
		// neither set, nothing is broadcast.
		if(OfflineAward != null)
		{
			Messenger.Broadcast<string,string>("ShowWebView",OfflineAward.ItemUrl,"领取奖励");
		}
		else
		{
			if(OfflineReward != null)
			Messenger.Broadcast<string,string>("ShowWebView",OfflineReward.ItemUrl,"官网介绍");
		}

	}
}
