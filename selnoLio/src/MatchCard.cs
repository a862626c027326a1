/*
 * Displays one match in the match list. InitMatchCard runs right after the card prefab is
 * instantiated; it stores the config and sets the frame, the question-type badge, the lock and
 * shadow overlays, the icon and the labels. Update then recomputes the registration badge and the
 * state text every frame, so they follow changes in registration and match timing without a
 * rebuild. Tapping the card broadcasts the stored config so that a detail view can open.
 */
using UnityEngine;
using UnityEngine.UI;

public class MatchCard : MonoBehaviour
{
	public int MatchID;
	public Image MatchTypeFrame;
	public Text MatchStateText;
	public Text EntryStateText;
	public Image EntryStateIcon;
	public OnlinePicture MatchIcon;
	public Image QuestionTypeIcon;
	public Text QuestionTypeText;

	public GameObject Shadow;
	public GameObject FrameShadow;
	public GameObject LockIcon;

    public MatchConfigData MatchConfig;

	public void InitMatchCard(MatchConfigData matchConfig)
	{
        MatchConfig = matchConfig;

		MatchID = matchConfig.MatchId;

        Debug.Log("In InitMatchCard  VigorCostText is" + matchConfig.VigorCost);



		 // Match types and question types not listed here fall to default and keep whatever sprite
		 // and text the prefab already had.
		 switch (matchConfig.Type)
		{
			
		case MatchConfigData.MatchType.GuildRegular:
			MatchTypeFrame.sprite = Resources.Load<Sprite>("ArenaMatch/Contest_list_bg2");
			break;
		case MatchConfigData.MatchType.IndivRegular:
			MatchTypeFrame.sprite = Resources.Load<Sprite>("ArenaMatch/Contest_list_bg1");
			break;
		case MatchConfigData.MatchType.IndivTournament:
			MatchTypeFrame.sprite = Resources.Load<Sprite>("ArenaMatch/Contest_list_bg3");
			break;
		default:
			break;
		}

		switch (matchConfig.QuestionType)
		{
		case MatchConfigData.MatchQuestionType.Choice:
			QuestionTypeText.text = "选择题";
			QuestionTypeIcon.sprite = Resources.Load<Sprite>("ArenaMatch/Contest_type_bg1");
			break;
		case MatchConfigData.MatchQuestionType.Judge:
			QuestionTypeText.text = "判断题";
			QuestionTypeIcon.sprite = Resources.Load<Sprite>("ArenaMatch/Contest_type_bg2");
			break;
		default:
			break;
		}

		// Not started shows the shadow and the lock, running shows no overlay, and ended shows the
		// shadow and the frame shadow but no lock. The state is read only here, so Update does not
		// refresh these overlays.
		switch (matchConfig.GetMatchState())
		{
		case MatchConfigData.MatchState.Before:
			Shadow.gameObject.SetActive(true);
			LockIcon.gameObject.SetActive(true);
			FrameShadow.SetActive(false);
			
			break;
		case MatchConfigData.MatchState.Start:
			Shadow.gameObject.SetActive(false);
			LockIcon.gameObject.SetActive(false);
			FrameShadow.SetActive(false);
			break;
		case MatchConfigData.MatchState.End:
			Shadow.gameObject.SetActive(true);
			LockIcon.gameObject.SetActive(false);
			FrameShadow.SetActive(true);
			break;
		default:
			break;
		}
		MatchIcon.InitOnlinePicture(matchConfig.IconUrl);

		// Badge rule, repeated in Update. Registered for this match, or the user-wide
		// HasEntriedByCode flag, shows 已报名 (registered); otherwise a closed entry window shows
		// 报名结束 (entry closed); otherwise it shows 未报名 (not registered). HasEntriedByCode is not
		// per match, so once it is set every card that needs entry shows registered.
		if(matchConfig.NeedEntry)
		{
			EntryStateIcon.gameObject.SetActive(true);


			if(GameManager.Instance.OnlineGame.IsMatchEntried(MatchConfig.MatchId)
				|| GameManager.Instance.Data.UserData.HasEntriedByCode)
			{
				EntryStateIcon.sprite = Resources.Load<Sprite>("ArenaMatch/Contest_enrol_bg2");
				EntryStateText.text = "已报名";
			}
			else if(MatchConfig.GetIsEntryEnd())
			{
				EntryStateIcon.sprite = Resources.Load<Sprite>("ArenaMatch/Contest_enrol_bg1");
				EntryStateText.text = "报名结束";
			}
			else
			{
				EntryStateIcon.sprite = Resources.Load<Sprite>("ArenaMatch/Contest_enrol_bg2");
				EntryStateText.text = "未报名";
			}
		}
		else
		{
			EntryStateIcon.gameObject.SetActive(false);
		}

		MatchStateText.text = MatchConfig.GetStateString();
	}


	// Use this for initialization
	void Start () {
	}

    /// <summary>
    /// Sends the stored config as the EnterMatchDetailView message through Messenger; the listener
    /// decides what to show.
    /// </summary>
    public void onEnterMatchDetailView()
    {
        Debug.Log("OnEnterMatchDetailView: matchConfig id is :" + MatchConfig.MatchId);
        Messenger.Broadcast<MatchConfigData>("EnterMatchDetailView", MatchConfig);
    }

    // Update is called once per frame
    void Update()
    {
		// MatchConfig must already be set. This holds for cards built by MatchListView, because
		// InitMatchCard runs in the same call as Instantiate, before any Update.
		if(MatchConfig.NeedEntry)
		{
			EntryStateIcon.gameObject.SetActive(true);

			
			if(GameManager.Instance.OnlineGame.IsMatchEntried(MatchConfig.MatchId)
			   || GameManager.Instance.Data.UserData.HasEntriedByCode)
			{
				EntryStateIcon.sprite = Resources.Load<Sprite>("ArenaMatch/Contest_enrol_bg2");
				EntryStateText.text = "已报名";
			}
			else if(MatchConfig.GetIsEntryEnd())
			{
				EntryStateIcon.sprite = Resources.Load<Sprite>("ArenaMatch/Contest_enrol_bg1");
				EntryStateText.text = "报名结束";
			}
			else
			{
				EntryStateIcon.sprite = Resources.Load<Sprite>("ArenaMatch/Contest_enrol_bg2");
				EntryStateText.text = "未报名";
			}
		}
		else
		{
			EntryStateIcon.gameObject.SetActive(false);
		}

		MatchStateText.text = MatchConfig.GetStateString();
    }
}
