/*
 * Shows a cost as an icon plus a number: either a coin or diamond cost item, or a vigor amount.
 */
using static Def;
using UnityEngine;
using UnityEngine.UI;
public class GuildWarCostItem : MonoBehaviour {
    public Image ItemIcon;
    public Text ItemNumText;

    public void InitGuildWarCostItem(CostItem costItem) {
        // Item types other than Coin and Diamond keep whatever sprite the icon already had, but
        // the number is still written.
        switch (costItem.ItemType) {
            case RewardItemType.Coin: {
                    this.ItemIcon.sprite = Resources.Load<Sprite>("Common/icon_gold");
                }
                break;
            case RewardItemType.Diamond: {
                    this.ItemIcon.sprite = Resources.Load<Sprite>("Common/icon_diamond");
                }
                break;

            default:
                break;
        }
        this.ItemNumText.text = costItem.ItemValue.ToString();
    }

    public void InitGuildWarCostItem(int vigorCostNum) {
        this.ItemIcon.sprite = Resources.Load<Sprite>("Common/icon_vigor");
        this.ItemNumText.text = vigorCostNum.ToString();
    }

    // Use this for initialization
    void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}
}
