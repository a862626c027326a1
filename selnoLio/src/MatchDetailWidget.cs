/*
 * Shows the detail panel for one selected match and handles its enter button. Show stores the
 * config. showLeft then picks the tournament or regular layout, fills the rank or schedule info
 * and places the right enter button, and the rank list widget is filled alongside. Every frame,
 * Update works out the enter button's sprite, whether it can be pressed, and the time text again
 * from the config. A Messenger subscription refreshes the user's tournament rank when a new score
 * arrives.
 */
using UnityEngine;
using UnityEngine.UI;

public class MatchDetailWidget : MonoBehaviour
{
	public OnlinePicture Picture;
    public GameObject Regular;
    public CoursesBar Course;
	public Image ImageTime;
	public Text TextTime;

	public GameObject Tournament;
	public Button BtnMatchRank;
	public Button BtnMatchRule;

	public GameObject MatchInfo;
	public Text TextMatchName;
	public Text TextMatchDate;
	
	public Image ImageUserRankIcon;
	public Image ImageUserRankBg;

	public Text TextUserRankTitle;
	public Text TextUserRankScore;

    public Button BtnEnterMatch;
    public Image ImageEnterMatch;
    public Text TextVigorCount;
    /// <summary>
    /// Local position of BtnEnterMatch as laid out in the scene, captured in Start. showLeft keeps
    /// its x and z and only changes y for each match type.
    /// </summary>
    private Vector3 btnEnterOriPos;

	public Button BtnEnterGuildMatch;
	public Image ImageEnterGuildMatch;
	public Text TextGuildVigorCount;
	
	public MatchRankListWidget MatchRankList;

	public Button BtnBack;

    public MainController Controller;
	// Use this for initialization
	void Start () {
        btnEnterOriPos = BtnEnterMatch.GetComponent<RectTransform>().localPosition;

		Messenger.AddListener<MatchRankData>("UpdateUserTournamentScore",onUpdateUserTournamentScore);
	}

	public void ShowTournamentTotalRankList()
	{
		// Reads matchConfigData, so Show must run first. Passes the match ID, the user's ID and 50
		// to the HTTP helper.
		GameManager.Instance.Http.GetIndivTournamentTotalRankList(matchConfigData.MatchId, GameManager.Instance.Data.UserData.ID, 50);
		
	}

    /// <summary>
    /// Config of the match being shown. Show(MatchConfigData) sets it, and every other method reads
    /// it, Update included, so the widget must not update before the first Show.
    /// </summary>
    MatchConfigData matchConfigData;

	/// <summary>
	/// Passes guild ranking data straight to the rank list without touching matchConfigData or the
	/// left panel.
	/// </summary>
	public void Show(MatchGuildRankData data)
	{
		MatchRankList.Show(data);
	}

    public void Show(MatchConfigData data)
    {
        matchConfigData = data;

        showLeft();

		MatchRankList.Show(matchConfigData);

    }

    void showLeft()
    {
        Debug.Log("showLeft");

        // An empty flag URL skips the load and leaves the picture from the match shown before.
        if (matchConfigData.FlagIconUrl != string.Empty)
        {
            Picture.InitOnlinePicture(matchConfigData.FlagIconUrl);
        }

		// Tournament layout: only the individual enter button, with the tournament sprite, moved
		// to y = -232. The user's rank is shown in place of the time text and the course bar.
		if(matchConfigData.Type == MatchConfigData.MatchType.IndivTournament)
		{
			TextVigorCount.text = matchConfigData.VigorCost.ToString();

			Tournament.gameObject.SetActive(true);
			Regular.gameObject.SetActive(false);
			

		    BtnEnterMatch.gameObject.SetActive(true);
			BtnEnterGuildMatch.gameObject.SetActive(false);
		    BtnEnterMatch.GetComponent<Image>().overrideSprite = Resources.Load<Sprite>("ArenaMatch/BtnMatchTournament");
		    BtnEnterMatch.GetComponent<RectTransform>().localPosition = new Vector3(btnEnterOriPos.x, -232, btnEnterOriPos.z);
			
			TextMatchName.text = matchConfigData.MatchName.ToString();
			TextMatchDate.text = matchConfigData.Tips.ToString();
			
			// Indexing throws if the tournament rank list has no entry for this match ID, so that
			// list must be loaded before Show. The score is cast to int for every Helper lookup
			// but printed as it is.
			MatchRankData data = GameManager.Instance.OnlineGame.IndivTournamentRankList[matchConfigData.MatchId].UserRank;
			
			ImageUserRankIcon.overrideSprite = Resources.Load<Sprite>("ArenaMatch/" +  Helper.GetRankTitlePath((int)data.Score));
			ImageUserRankBg.overrideSprite = Resources.Load<Sprite>("ArenaMatch/" + Helper.GetRankTitleBgPath((int)data.Score));
			
			TextUserRankTitle.text = Helper.GetRankTitleName((int)data.Score);
			TextUserRankScore.text = data.Score.ToString() + " / " + Helper.GetNextRankScore((int)data.Score);	
			
		}
		
		else if(matchConfigData.Type == MatchConfigData.MatchType.IndivRegular ||
		   matchConfigData.Type == MatchConfigData.MatchType.GuildRegular)
		{
			Regular.gameObject.SetActive(true);
			Tournament.gameObject.SetActive(false);
			Debug.Log("matchConfigData.Type = " + matchConfigData.Type);
			if(matchConfigData.Type == MatchConfigData.MatchType.IndivRegular)
			{
				TextVigorCount.text = matchConfigData.VigorCost.ToString();

				BtnEnterMatch.gameObject.SetActive(true);
				BtnEnterGuildMatch.gameObject.SetActive(false);
				BtnEnterMatch.GetComponent<Image>().overrideSprite = Resources.Load<Sprite>("ArenaMatch/BtnMatchRegular");
				BtnEnterMatch.GetComponent<RectTransform>().localPosition = new Vector3(btnEnterOriPos.x, -160.5f, btnEnterOriPos.z);
			}
			else if(matchConfigData.Type == MatchConfigData.MatchType.GuildRegular)
			{
				TextGuildVigorCount.text = matchConfigData.VigorCost.ToString();

				BtnEnterMatch.gameObject.SetActive(false);
				BtnEnterGuildMatch.gameObject.SetActive(true);
				BtnEnterGuildMatch.GetComponent<Image>().overrideSprite = Resources.Load<Sprite>("ArenaMatch/BtnMatchGuild");
			}

			// Same rule that updateTime applies every frame. While entry is open and the user has
			// not registered, either for this match or by code, the time text shows the entry
			// window; otherwise it shows the match state.
			if(matchConfigData.NeedEntry && !matchConfigData.GetIsEntryEnd()
			        && !GameManager.Instance.OnlineGame.IsMatchEntried(matchConfigData.MatchId)
			        && !GameManager.Instance.Data.UserData.HasEntriedByCode)
			{
				TextTime.text = matchConfigData.GetEntryStateString();
			}
			else
			{
				TextTime.text = matchConfigData.GetStateString();
			}

            this.Course.InitCourseBar(matchConfigData.GetCourseStrList());
        }
        

		updateBtnEnterMatchState();
    }

	/// <summary>
	/// Handles the UpdateUserTournamentScore message. It is ignored unless the shown match is an
	/// individual tournament, and it maps score to rank in the same way as showLeft.
	/// </summary>
	void onUpdateUserTournamentScore(MatchRankData data)
	{
		if(matchConfigData.Type == MatchConfigData.MatchType.IndivTournament)
		{
			ImageUserRankIcon.overrideSprite = Resources.Load<Sprite>("ArenaMatch/" +  Helper.GetRankTitlePath((int)data.Score));
			ImageUserRankBg.overrideSprite = Resources.Load<Sprite>("ArenaMatch/" + Helper.GetRankTitleBgPath((int)data.Score));
			
			TextUserRankTitle.text = Helper.GetRankTitleName((int)data.Score);
			TextUserRankScore.text = data.Score.ToString() + " / " + Helper.GetNextRankScore((int)data.Score);	
		}

	}

	public void EnterMatch()
	{
		AudioManager.Instance.PlaySfx(AudioManager.Instance.SelectSfx);

		// Order matters here. The open-registration case is tested first, so a guild match still
		// open for entry goes to registration even when the user has no guild. If the entry URL is
		// empty, nothing happens. The page gets the user name as the guid query value, with the
		// title 报名比赛 (enter match).
		if(!matchConfigData.GetIsEntryEnd() && matchConfigData.NeedEntry 
		   && !GameManager.Instance.OnlineGame.IsMatchEntried(matchConfigData.MatchId) 
		   && !GameManager.Instance.Data.UserData.HasEntriedByCode)
        {
            //调用web controller
			if(GameManager.Instance.OnlineGame.GetMatchEntryUrl(matchConfigData.MatchId) != string.Empty)
			{
				Messenger.Broadcast<string,string>("ShowWebView",GameManager.Instance.OnlineGame.GetMatchEntryUrl(matchConfigData.MatchId)+"?guid="+GameManager.Instance.Data.UserData.UserName,"报名比赛");
			}
        }
		else if(matchConfigData.Type == MatchConfigData.MatchType.GuildRegular && GameManager.Instance.Data.UserData.GuildID <= 0)
		{
			Messenger.Broadcast<string,string>("ShowNoticePopup","您还未参加学团，\n请先加入学团再来战斗！","参赛失败");
		}
        else
        {
			Controller.View.EnterMatch.Show(matchConfigData);

        }

    }

	void updateTime()
	{
		if(matchConfigData.NeedEntry && !matchConfigData.GetIsEntryEnd()
		   && !GameManager.Instance.OnlineGame.IsMatchEntried(matchConfigData.MatchId)
		   && !GameManager.Instance.Data.UserData.HasEntriedByCode)
		{
			TextTime.text = matchConfigData.GetEntryStateString();
		}
		else
		{
			TextTime.text = matchConfigData.GetStateString();
		}
	}

	/// <summary>
	/// Sets both buttons every time, although only one is visible. Before start: the join sprite,
	/// and enabled only while entry is open and the user has not registered. Started: enabled when
	/// GetMatchOpenState is Open, disabled when it is Close, and any other value keeps the previous
	/// look. Ended: disabled.
	/// </summary>
	void updateBtnEnterMatchState()
	{
		switch (matchConfigData.GetMatchState())
		{
		case MatchConfigData.MatchState.Before:
			if(matchConfigData.NeedEntry && !matchConfigData.GetIsEntryEnd()
			 								&& !GameManager.Instance.OnlineGame.IsMatchEntried(matchConfigData.MatchId) 
                                            && !GameManager.Instance.Data.UserData.HasEntriedByCode)
            {
                BtnEnterMatch.interactable = true;
				BtnEnterGuildMatch.interactable = true;
				ImageEnterMatch.sprite = Resources.Load<Sprite>("ArenaMatch/BtnMatchJoin");
				ImageEnterGuildMatch.sprite = Resources.Load<Sprite>("ArenaMatch/BtnMatchJoin");
            }
			else
			{
				BtnEnterMatch.interactable = false;
				BtnEnterGuildMatch.interactable = false;
				ImageEnterMatch.sprite = Resources.Load<Sprite>("ArenaMatch/BtnMatchBefore");
				ImageEnterGuildMatch.sprite = Resources.Load<Sprite>("ArenaMatch/BtnMatchBefore");
			}
				
			break;
		case MatchConfigData.MatchState.Start:
            if (matchConfigData.GetMatchOpenState() == MatchConfigData.MatchOpenState.Open)
            {
				ImageEnterMatch.sprite = Resources.Load<Sprite>("ArenaMatch/BtnMatchStart");
				ImageEnterGuildMatch.sprite = Resources.Load<Sprite>("ArenaMatch/BtnMatchStart");
                BtnEnterMatch.interactable = true;
				BtnEnterGuildMatch.interactable = true;
            }
            else if (matchConfigData.GetMatchOpenState() == MatchConfigData.MatchOpenState.Close)
            {
				ImageEnterMatch.sprite = Resources.Load<Sprite>("ArenaMatch/BtnMatchBefore");
				ImageEnterGuildMatch.sprite = Resources.Load<Sprite>("ArenaMatch/BtnMatchBefore");
                BtnEnterMatch.interactable = false;
				BtnEnterGuildMatch.interactable = false;
            }
			break;
		case MatchConfigData.MatchState.End:
			BtnEnterMatch.interactable = false;
			BtnEnterGuildMatch.interactable = false;
			ImageEnterMatch.sprite = Resources.Load<Sprite>("ArenaMatch/BtnMatchEnd");
			ImageEnterGuildMatch.sprite = Resources.Load<Sprite>("ArenaMatch/BtnMatchEnd");
			break;
		default:
			break;
		}

		
	}

	public void OnShowMatchRule()
	{
		// Opens the rule page in the shared web view with the title 赛事规则 (match rules).
		Messenger.Broadcast<string,string>("ShowWebView",matchConfigData.RuleUrl,"赛事规则");
	}
	
	// Update is called once per frame
	void Update ()
    {
		// Checked every frame, so the button and the time text change by themselves when the clock
		// passes an entry or match boundary.
		updateBtnEnterMatchState();

		updateTime();
    }
}
