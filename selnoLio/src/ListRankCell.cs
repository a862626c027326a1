/*
 * Fills one row of a match ranking list, either for a player entry or for a guild entry. Both Show
 * overloads set a medal sprite for ranks 1 to 3 and a number for any other rank. They also set the
 * name, the score and a highlighted background for the viewing player's row. The player form also
 * loads the avatar and, only in an individual tournament, a rank-title sprite; the guild form
 * hides both.
 */
using UnityEngine;
using UnityEngine.UI;

public class ListRankCell : MonoBehaviour
{
    public Text RankText;
    public Image RankIcon;
    public OnlinePicture UserIcon;
    public Text UserName;
    public Image RankTitle;
    public Text Score;
    public Image Bg;
    public Sprite OtherBg;
    public Sprite UserBg;

    public void Show(MatchRankData data, MatchConfigData.MatchType type)
    {
        // For ranks 1, 2 and 3 the text is hidden and a medal is loaded by Resources path; rank 4
        // shows the text "4" with no icon, as do zero or negative values.
        if (data.RankIndex == 1)
        {
            RankIcon.gameObject.SetActive(true);
            RankText.gameObject.SetActive(false);
            RankIcon.sprite = Resources.Load<Sprite>("ArenaMatch/icon_goldmedal");
        }
        else if (data.RankIndex == 2)
        {
            RankIcon.gameObject.SetActive(true);
            RankText.gameObject.SetActive(false);
            RankIcon.sprite = Resources.Load<Sprite>("ArenaMatch/icon_silvermedal");
        }
        else if (data.RankIndex == 3)
        {
            RankIcon.gameObject.SetActive(true);
            RankText.gameObject.SetActive(false);
            RankIcon.sprite = Resources.Load<Sprite>("ArenaMatch/icon_bronzemedal");
        }
        else
        {
            RankIcon.gameObject.SetActive(false);
            RankText.gameObject.SetActive(true);
            RankText.text = data.RankIndex.ToString();
        }

        UserName.text = data.Name;
        // IsPlayer is an integer flag here, and only the value 1 selects the user background.
        Bg.overrideSprite = data.IsPlayer == 1 ? UserBg : OtherBg;
        UserIcon.gameObject.SetActive(true);
        UserIcon.InitOnlinePicture(data.Icon);
        Score.text = data.Score.ToString();

        if (type == MatchConfigData.MatchType.IndivTournament)
        {
            RankTitle.gameObject.SetActive(true);
            // The score is cast to int before being turned into a sprite path under ArenaMatch/.
            RankTitle.overrideSprite = Resources.Load<Sprite>("ArenaMatch/" + Helper.GetRankTitlePath((int)data.Score));
        }
        else
        {
            RankTitle.gameObject.SetActive(false);
        }
    }

    public void Show(MatchGuildRankData data, MatchConfigData.MatchType type)
    {
        if (data.RankIndex == 1)
        {
            RankIcon.gameObject.SetActive(true);
            RankText.gameObject.SetActive(false);
            RankIcon.sprite = Resources.Load<Sprite>("ArenaMatch/icon_goldmedal");
        }
        else if (data.RankIndex == 2)
        {
            RankIcon.gameObject.SetActive(true);
            RankText.gameObject.SetActive(false);
            RankIcon.sprite = Resources.Load<Sprite>("ArenaMatch/icon_silvermedal");
        }
        else if (data.RankIndex == 3)
        {
            RankIcon.gameObject.SetActive(true);
            RankText.gameObject.SetActive(false);
            RankIcon.sprite = Resources.Load<Sprite>("ArenaMatch/icon_bronzemedal");
        }
        else
        {
            RankIcon.gameObject.SetActive(false);
            RankText.gameObject.SetActive(true);
            RankText.text = data.RankIndex.ToString();
        }

        UserName.text = data.Name;
        // Here IsPlayer is a bool, unlike the integer flag in the player overload.
        Bg.overrideSprite = data.IsPlayer ? UserBg : OtherBg;
        // Avatar and rank title are hidden explicitly, so a cell that was earlier filled by the
        // player overload does not keep showing them.
        UserIcon.gameObject.SetActive(false);
        Score.text = data.Score.ToString();

        RankTitle.gameObject.SetActive(false);
    }
}
