/*
 * Displays one reward icon in one of two modes: online rewards show a built-in coin or diamond
 * sprite with a count, and offline rewards show a picture from the reward's icon URL with no
 * count. Each Show overload first sets the mode through ChangeType, which also swaps the
 * background, then toggles which icon is visible. SelectItem acts only in offline mode.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class ListRewardItem : MonoBehaviour
{
    public enum Type
    {
        Online = 0,
        Offline = 1
    }
    public Type RType;

    public Image Bg;
    public Sprite OnlineBg;
    public Sprite OfflineBg;
    public OnlinePicture OfflineIcon;
    public Image OnlineIcon;
    public Text Count;

    public OfflineReward OfflineReward;

    public void ChangeType(Type type)
    {
        RType = type;
        if (RType == Type.Online)
        {
            Bg.overrideSprite = OnlineBg;
        }
        else if (RType == Type.Offline)
        {
            Bg.overrideSprite = OfflineBg;
        }
    }

    public void Show(OfflineReward reward)
    {
        ChangeType(Type.Offline);
        OnlineIcon.gameObject.SetActive(false);
        OfflineIcon.gameObject.SetActive(true);

        OfflineReward = reward;
        OfflineIcon.InitOnlinePicture(OfflineReward.ItemIconUrl);
        Count.gameObject.SetActive(false);

    }

    public void Show(OnlineReward reward)
    {
        ChangeType(Type.Online);
        OnlineIcon.gameObject.SetActive(true);
        OfflineIcon.gameObject.SetActive(false);

        // An item type other than coin or diamond leaves whatever sprite the icon already had.
        switch (reward.ItemType)
        {
            case RewardItemType.Coin:
                OnlineIcon.sprite = Resources.Load<Sprite>("Common/icon_gold");
                break;
            case RewardItemType.Diamond:
                OnlineIcon.sprite = Resources.Load<Sprite>("Common/icon_diamond");
                break;
            default:
                break;
        }

        Count.gameObject.SetActive(true);
        Count.text = reward.ItemValue.ToString();
    }

    public void SelectItem()
    {
        //显示具体信息
        if (RType == Type.Offline && OfflineReward != null)
        {
            AudioManager.Instance.PlaySfx(AudioManager.Instance.SelectSfx);
            Messenger.Broadcast<OfflineReward>("SelectOfflineItemInRankList",OfflineReward);
        }

    }
}
