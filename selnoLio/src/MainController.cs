/*
 * Runs the main menu scene. It connects UI button handlers and Messenger events to the MainView
 * widgets, the MainModel guild collections and the GameManager singleton's HTTP and socket
 * clients. Start registers every event handler and fills the header, currency and vigor displays.
 * It then reopens the match screens when GameManager.Instance.Action is still Match. Socket
 * replies for guilds, records and errors are queued on GameManager.ExecuteOnMainThread before they
 * touch the UI. The Action field tracks which guild screen is active, which decides where incoming
 * guild data is stored, and Purchase decides whether a confirmed guild creation is charged in
 * diamonds.
 */
using System;
using UnityEngine;
using DG.Tweening;
using LitJson;
using static Packet;

public class MainController : MonoBehaviour {


    /// <summary>
    /// How a guild creation is paid for. ShowBeforeCreateGuild selects Diamond and ShowGuildCode
    /// selects Code. onCreateGuild sends the diamond deduction only when Diamond is selected.
    /// </summary>
    public enum PurchaseType
    {
        Diamond,
        Code
    }

    /// <summary>
    /// True while the Sound and Exit buttons under the settings button are expanded. ClickSettings
    /// toggles it, and HideSetting and ShowSetting both reset it to false.
    /// </summary>
    public bool ShowSettings { get; set; }

    public MainView View;
    public MainModel Model;
    /// <summary>
    /// Current guild screen state. loadGuildInfo and loadGuildMembers branch on it to pick the
    /// target collection: GuildCreate for the user's own guild, GuildIndex for the browsed list and
    /// GuildSearch for search results. OpenGuildInfo uses it to decide where the back button
    /// returns.
    /// </summary>
    public MainAction Action;
    /// <summary>
    /// Set before the create popup is reached and read only when the server confirms the creation
    /// in onCreateGuild, so it must not change between those two points.
    /// </summary>
    public PurchaseType Purchase;

    /// <summary>
    /// Last accepted search text. SearchGuild stores it and onSearchGuild reads it to build the
    /// results title once the HTTP reply arrives.
    /// </summary>
    private string search;

    /// <summary>
    /// Opens an external page in the system browser through Application.OpenURL. The next two
    /// methods do the same for other pages, whereas OnEnterEntryMatch uses the in-app viewer.
    /// </summary>
    public void OnEnterMatchRule()
    {
        Application.OpenURL("https://mp.weixin.qq.com/s/87CxsGVlGus8VRhOxzzD2g");
    }

    public void OnEnterMatchIntroduction()
    {
        Application.OpenURL("https://mp.weixin.qq.com/s/TS5BpETjnK5kfOshx8sX2w");
    }

    public void OnEnterPresentation()
    {
        Application.OpenURL("https://mp.weixin.qq.com/s/iCUe16hLQmOWiOFc44r7Jg");
    }

    /// <summary>
    /// Shows the page inside the in-app WebView by calling the same handler that the ShowWebView
    /// event uses.
    /// </summary>
    public void OnEnterEntryMatch()
    {
        onShowWebViewer("http://events.example/notice", "活动报名");
    }

    /// <summary>
    /// Users who have already entered by code only get a notice popup; everyone else gets the
    /// code-entry view. The text comes before the title because onShowPopupNoticeView takes its
    /// arguments in that order.
    /// </summary>
    public void OnEntryMatchByCode()
    {
        if (GameManager.Instance.Data.UserData.HasEntriedByCode)
            onShowPopupNoticeView("恭喜！\n您已经获得了参赛资格", "报名成功");
        else
            View.EntryCodeView.gameObject.SetActive(true);
    }

	void Start () {

        // Requests daily missions at scene start; the reply is handled elsewhere.
        GameManager.Instance.Http.GetDailyMissionData();
        // Clears the BGM-playing flag and sets the Main audio state before any view opens. The
        // match-list methods below change the same two values.
        AudioManager.isBGMPlaying = false;
        AudioManager.AState = AudioManager.AudioState.Main;

        // The stored mute preference picks the sound button sprite. Only the muted branch writes
        // AudioManager.isMute, so the unmuted branch leaves that static flag as it was.
        bool mute = GameManager.Instance.Data.UserData.Mute;
        if (mute == false)
        {
            View.Sound.GetComponent<UnityEngine.UI.Image>().sprite = View.SoundOn;
        }
        else
        {
            View.Sound.GetComponent<UnityEngine.UI.Image>().sprite = View.SoundOff;
            AudioManager.isMute = true;
        }

        ShowSettings = false;
        // Registers all Messenger handlers of this controller, once per Start. It comes before the
        // requests and the match reopening below, which lead to events such as GetRankList.
        addListener();
        GameManager.Instance.Http.GetAskVigorMails();
        View.Avatar.InitOnlinePicture(GameManager.Instance.Data.UserData.HeadURL);
        View.NickName.text = GameManager.Instance.Data.UserData.NickName;
        GameManager.Instance.RewardManager.StartGetReward();

        // Fills the header and works out the vigor regenerated while offline. It may send a vigor
        // sync packet and start the countdown timer.
        initUserAttr();
        Debug.Log("MainAction = " + Action);
        // After the game scene was left during a match, GameManager.Instance.Action is still Match
        // (set in onEnterMatchDetail). The menu then reopens the match list and requests the
        // detail of the current match config.
        if (GameManager.Instance.Action == GameAction.Match)
        {
            onEnterMatchList();
            onEnterMatchDetail(GameManager.Instance.OnlineGame.getCurMatchConfig());
        }     
	}

    void addListener()
    {
        // The string event names must match the names the broadcasters use. The generic arguments
        // give the payload type each handler receives.
        Messenger.AddListener <MatchConfigData> ("EnterMatchDetailView", onEnterMatchDetail);
        Messenger.AddListener("EnterMatchPreLoading", onEnterMatchPreLoading);
        Messenger.AddListener("StartGame", StartGame);
        Messenger.AddListener("EnterMatchListVIew", onEnterMatchList);
        Messenger.AddListener<double>("SyncMoney", onSyncMoney);

        Messenger.AddListener<JsonData>("GetGuilds", onGetGuilds);
        Messenger.AddListener<Def.SGuildInfo>("S2CGuildInfo", onS2CGuildInfo);
        Messenger.AddListener<S2CGuildMembers>("S2CGuildMembers", onS2CGuildMembers);
        Messenger.AddListener("S2CGuildMembersEnd", onS2CGuildMembersEnd);
        Messenger.AddListener<S2CEnterGuild>("S2CEnterGuild", onS2CEnterGuild);
        Messenger.AddListener<S2CLeaveGuild>("S2CLeaveGuild", onS2CLeaveGuild);
        Messenger.AddListener<JsonData>("SearchGuild", onSearchGuild);

        Messenger.AddListener<SuccessPacket>("S2CCreateGuild", onS2CCreateGuild);
        Messenger.AddListener<S2CGuildDismiss>("S2CGuildDismiss", onS2CGuildDismiss);
        Messenger.AddListener<SuccessPacket>("S2CChangeGuildInfo", onS2CChangeGuildInfo);
        Messenger.AddListener<S2CGuildDesc>("S2CGuildDesc", onS2CGuildDesc);
        Messenger.AddListener<S2CGuildNameHeadPos>("S2CGuildNameHeadPos", onS2CGuildNameHeadPos);
        Messenger.AddListener<S2CGuildDelMember>("S2CGuildDelMember", onS2CGuildDelMember);
        Messenger.AddListener<SuccessPacket>("S2CChangeGuildPower", onS2CChangeGuildPower);
        Messenger.AddListener<string, string>("ShowWebView", onShowWebViewer);
        Messenger.AddListener<OfflineReward>("SelectOfflineItemInRankList", onShowOfflineRewardDetail);
        Messenger.AddListener<OfflineAwardItem>("SelectOfflineAwardItem", onSelectAwardItem);
        Messenger.AddListener<int>("EnterSpecialActivity", onEnterSpecialActivity);

        Messenger.AddListener("GetNewMails", onGetNewMails);
        Messenger.AddListener("GetVigorMail", onGetVigorMail);
        Messenger.AddListener<string, string>("ShowNoticePopup", onShowPopupNoticeView);

        Messenger.AddListener("SelectGrade", onSelectGrade);
        Messenger.AddListener("SelectProvince", onSelectProvince);
        Messenger.AddListener("SelectCity", onSelectCity);
        Messenger.AddListener<string>("SetNickName",onSetNickName);
        Messenger.AddListener<bool>("SetNickNameAndHeadUrl", onSetNickNameAndHeadUrl);

        Messenger.AddListener<LitJson.JsonData>("GetRandomMatchUserFailed",onGetRandomMatchUserFailed);
        Messenger.AddListener<LitJson.JsonData>("GetRandomMatchUserSuccess", onGetRandomMatchUserSuccess);
        Messenger.AddListener<Packet.SuccessPacket>("S2CInNameBrand", onS2CInNameBrand);

        Messenger.AddListener<string>("WWWError", onWWWError);
        Messenger.AddListener("ConnectTimeout", onConnectTimeout);
        Messenger.AddListener("ConnectFailed", onConnectFailed);
        Messenger.AddListener("RefreshLocationName", onRefreshLocationName);
        Messenger.AddListener("UpdateUserAttr", onUpdateUserAttr);
        Messenger.AddListener<double>("UpdateVigorInterval",onUpdateVigorInterval);
        Messenger.AddListener<long>("UpdateVigorTimer", onUpdateVigorTimer);

        Messenger.AddListener<S2CRetRecord>("S2CRetRecord", onS2CRetRecord);

        Messenger.AddListener<int>("GetRankList", onGetRankList);
        Messenger.AddListener<int>("GetTotalRankList", onGetTotalRankList);
        Messenger.AddListener<MatchGuildRankData>("GetGuildMemberRankList", onGetGuildMemberRankList);

        Messenger.AddListener<TourUserPromotion>("ShowUserPromotion", onShowUserPromotion);
    }

    /// <summary>
    /// Loads the game scene by name through the legacy Application.LoadLevel, so the scene must be
    /// listed in the build settings. StartSail does the same.
    /// </summary>
    public void StartGame()
    {
        Application.LoadLevel("GameScene");
    }

    /// <summary>
    /// Hides the three header buttons; the next method shows them again.
    /// </summary>
    public void HideHeadButtons()
    {
        View.User.SetActive(false);
        View.Mail.SetActive(false);
        View.Settings.SetActive(false);
    }

    public void ShowHideHeadButtons()
    {
        View.User.SetActive(true);
        View.Mail.SetActive(true);
        View.Settings.SetActive(true);
    }

    public void onEnterMatchList()
    {
        // Opening the match list hides the settings button, the user button and the mail button,
        // and switches audio to the Game state.
        HideSetting();

        View.User.gameObject.SetActive(false);
        View.Mail.gameObject.SetActive(false);

        AudioManager.Instance.PlaySfx(AudioManager.Instance.SelectSfx);

        AudioManager.isBGMPlaying = false;
        AudioManager.AState = AudioManager.AudioState.Game;

        View.MatchListView.SetActive(true);
        // CurActivityId is forced to 0 before the check, so the BeforeStart/Start choice is always
        // made for activity 0. onEnterSpecialActivity instead sets a chosen activity.
        GameManager.Instance.OnlineGame.CurActivityId = 0;
        // If activity 0 has before-start matches that still need entry, the list opens on the
        // BeforeStart tab; otherwise it opens on the Start tab.
        if (GameManager.Instance.OnlineGame.ContainsNeedEntryInBeforeStartMatchesInOneActivity(GameManager.Instance.OnlineGame.CurActivityId))
        {
            View.MatchListView.GetComponent<MatchListView>().ChangeMatchStateList(MatchListView.MatchListState.BeforeStart);
        }
        else
        {
            View.MatchListView.GetComponent<MatchListView>().ChangeMatchStateList(MatchListView.MatchListState.Start);
        }
    }

    /// <summary>
    /// Reverses onEnterMatchList: back to the Main audio state, the settings button shown
    /// collapsed, and the header and the gold, diamond and vigor panels restored before the list
    /// hides.
    /// </summary>
    public void onOutMatchList()
    {
        AudioManager.Instance.PlaySfx(AudioManager.Instance.SelectSfx);

        AudioManager.isBGMPlaying = false;
        AudioManager.AState = AudioManager.AudioState.Main;

        ShowSetting();

        View.User.gameObject.SetActive(true);
        View.PanelGold.gameObject.SetActive(true);
        View.PanelDiamond.gameObject.SetActive(true);
        View.PanelVigor.gameObject.SetActive(true);
        View.Mail.gameObject.SetActive(true);

        View.MatchListView.SetActive(false);
    }

    /// <summary>
    /// Requests the rank list by match type. Individual regular and individual tournament lists go
    /// over HTTP with a count of 50, and the tournament request also passes the user's ID. Guild
    /// regular lists go over the socket. Only the request is made here; the detail view opens when
    /// the GetRankList event reaches onGetRankList.
    /// </summary>
    public void GetRankList(MatchConfigData matchConfig)
    {
        Debug.Log("GetRankList matchid = " + matchConfig.MatchId);
        if (matchConfig.Type == MatchConfigData.MatchType.IndivRegular)
        {
            Debug.Log("GetIndivRegularRankList");
            GameManager.Instance.Http.GetIndivRegularRankList(matchConfig.MatchId, matchConfig.RankType, 50);
        }
        else if (matchConfig.Type == MatchConfigData.MatchType.GuildRegular)
        {
            GameManager.Instance.Socket.GetGuildRegularRankList(matchConfig.MatchId);
        }
        else if (matchConfig.Type == MatchConfigData.MatchType.IndivTournament)
        {
            Debug.Log("GetIndivTournamentRankList");
            GameManager.Instance.Http.GetIndivTournamentRankList(matchConfig.MatchId,
                GameManager.Instance.Data.UserData.ID,50);
        }
        else if (matchConfig.Type == MatchConfigData.MatchType.GuildTournament)
        {

        }
    }

    public void onEnterMatchDetail(MatchConfigData matchConfig)
    {
        // Setting Match here is what makes Start reopen this match after returning from the game
        // scene. onOutMatchDetail resets it to None.
        GameManager.Instance.Action = GameAction.Match;
        AudioManager.Instance.PlaySfx(AudioManager.Instance.SelectSfx);
        // Stored so that onGetRankList can resolve a matchId of -1 to this match.
        GameManager.Instance.OnlineGame.CurMatchId = matchConfig.MatchId;
        Debug.Log("CurMatchId = " + GameManager.Instance.OnlineGame.CurMatchId);
        // Clears the config's cached question data before the rank list is requested.
        matchConfig.CurMatchQuestionData = null;
        GetRankList(matchConfig);
    }

    void onGetGuildMemberRankList(MatchGuildRankData data)
    {
        Debug.Log("onGetGuildMemberRankList");
        // Shows the guild member ranking in the same MatchDetailWidget, using its
        // MatchGuildRankData overload.
        View.MatchDetailView.GetComponent<MatchDetailWidget>().Show(data);
    }


    /// <summary>
    /// A matchId of -1 means the current match from OnlineGame.CurMatchId. Any other ID must be a
    /// key of MatchConfigDatas; otherwise the reply is logged and dropped without opening the view.
    /// For individual tournaments it also asks OnlineGame for the user's promotion data.
    /// </summary>
    void onGetRankList(int matchId)
    {
        Debug.Log("matchid = " + matchId);
        MatchConfigData matchConfig = new MatchConfigData();
        if (matchId == -1)
        {
            matchConfig = GameManager.Instance.OnlineGame.MatchConfigDatas[GameManager.Instance.OnlineGame.CurMatchId];
            Debug.Log("onGetRankList match id = " + matchConfig.MatchId);
        }
        else
        {
            if (!GameManager.Instance.OnlineGame.MatchConfigDatas.ContainsKey(matchId))
            {
                Debug.Log("从服务器获取到的matchid和发送过去的不匹配");
                return;
            }
            matchConfig = GameManager.Instance.OnlineGame.MatchConfigDatas[matchId];
        }
        
        // The user and settings buttons are hidden while the detail view is open.
        View.User.gameObject.SetActive(false);
        View.Settings.gameObject.SetActive(false);
        View.MatchDetailView.SetActive(true);
        View.MatchDetailView.GetComponent<MatchDetailWidget>().Show(matchConfig);

        if(matchConfig.Type == MatchConfigData.MatchType.IndivTournament)
        {
            GameManager.Instance.OnlineGame.GetUserTournamentPromotion(matchConfig);
        }

    }
     
    void onGetTotalRankList(int matchId)
    {
        // Shows the total ranking panel for the given match.
        View.TotalRank.Show(matchId);
    }

    /// <summary>
    /// Shows the rank title for the previous score. It then scans the stored promotion list for an
    /// entry with the same MatchId (the last match wins), clears its Promote flag and persists the
    /// list through SaveUserTournamentPromotion.
    /// </summary>
    void onShowUserPromotion(TourUserPromotion promotion)
    {
        Debug.Log("onShowUserPromotion");
        View.RankTitle.Show(promotion.PrevScore);

        int userTournamentCount = GameManager.Instance.OnlineGame.UserTournamentPromotionList.Count;

        TourUserPromotion tp = new TourUserPromotion();
        for (int i = 0; i < userTournamentCount; i++) {
            TourUserPromotion matchTp = GameManager.Instance.OnlineGame.UserTournamentPromotionList[i];
            if (matchTp.MatchId == promotion.MatchId)
            {
                tp = matchTp;
            }
        }

        tp.Promote = false;
        GameManager.Instance.OnlineGame.SaveUserTournamentPromotion();
    }

    public void onEnterMatchPreLoading()
    {
        // Activates the matching view and starts its loading sequence.
        View.ArenaMatchMatingView.SetActive(true);
        View.ArenaMatchMatingView.GetComponent<MatchMatingView>().StartLoadingMatch();
    }

    /// <summary>
    /// Resets Action to None so a later Start does not reopen the match. It also empties the rank
    /// list before hiding the detail view, so stale rows do not appear for the next match.
    /// </summary>
    public void onOutMatchDetail()
    {
        AudioManager.Instance.PlaySfx(AudioManager.Instance.SelectSfx);
        GameManager.Instance.Action = GameAction.None;
        View.MatchDetailView.GetComponent<MatchDetailWidget>().MatchRankList.GetComponent<MatchRankListWidget>().ClearList();
        View.MatchDetailView.SetActive(false);
    }

    //Mission
    public void onEnterMission()
    {
        AudioManager.Instance.PlaySfx(AudioManager.Instance.SelectSfx);

        GameManager.Instance.Http.GetDailyMissionData();
        GameManager.Instance.Http.GetDailyActivity();
        GameManager.Instance.Http.GetWeekActivity();

        View.MissionView.InitMissionView();

        View.MissionView.gameObject.SetActive(true);
    }

    public void onOutMission()
    {
        View.MissionView.gameObject.SetActive(false);
    }

    // Announcement
    public void onEnterAnnouncement()
    {
        AudioManager.Instance.PlaySfx(AudioManager.Instance.SelectSfx);

        View.AnnouncementView.SetActive(true);
        // Places the first child half a screen height above the top edge (y = 1.5 ×
        // Screen.height). It then tweens it to the vertical centre in 0.5 s with an OutBack ease.
        // For a 1080-pixel-high screen it moves from 1620 to 540. The other popups in this class
        // use the same slide-in.
        View.AnnouncementView.transform.GetChild(0).transform.position = new Vector3(Screen.width * 0.5f, Screen.height * 1.5f, 0.0f);
        View.AnnouncementView.transform.GetChild(0).transform.DOMoveY(Screen.height * 0.5f, 0.5f).SetEase(Ease.OutBack);

        if (GameManager.Instance.OnlineGame.GetCurServerRecentActivityConfigs().Count > 0)
        {
            View.AnnouncementView.GetComponent<AnnouncementView>().CurAnnounceType = AnnouncementView.AnnounceType.RecentActivity;
        }
        else if (GameManager.Instance.OnlineGame.GetCurServerDailyActivityConfigs().Count > 0)
        {
            View.AnnouncementView.GetComponent<AnnouncementView>().CurAnnounceType = AnnouncementView.AnnounceType.DailyActivity;
        }
        else if (GameManager.Instance.OnlineGame.GetCurServerGameAnnounceActivityConfigs().Count > 0)
        {
            View.AnnouncementView.GetComponent<AnnouncementView>().CurAnnounceType = AnnouncementView.AnnounceType.GameAnnounce;
        }


        // The list is built after the tab type is set, and auto-selection starts only after the
        // list exists.
        View.AnnouncementView.GetComponent<AnnouncementView>().InitActivityList();
        View.AnnouncementView.GetComponent<AnnouncementView>().StartAutoSelectAnnounceItem();
    }

    /// <summary>
    /// Closing the announcements resets CurActivityId to 0, the same value onEnterMatchList uses.
    /// </summary>
    public void onOutAnnouncement()
    {
        AudioManager.Instance.PlaySfx(AudioManager.Instance.SelectSfx);
        GameManager.Instance.OnlineGame.CurActivityId = 0;
        View.AnnouncementView.SetActive(false);
    }


    //guild
    void onGetGuilds(JsonData result)
    {
        Model.DeserializeGuilds(result, Model.CacheGuilds);
        View.Guild.gameObject.SetActive(true);
        View.Guild.GetComponent<GuildWidget>().Member.gameObject.SetActive(false);
        View.Guild.GetComponent<GuildWidget>().Index.gameObject.SetActive(true);
        View.Guild.GetComponent<GuildWidget>().Index.LoadData(this, Model.CacheGuilds);
    }
        
    /// <summary>
    /// Socket guild handlers only enqueue the work on GameManager.ExecuteOnMainThread; the matching
    /// load or on method runs later from that queue and is the one that touches Model and View.
    /// </summary>
    void onS2CGuildInfo(Def.SGuildInfo info)
    {
        GameManager.ExecuteOnMainThread.Enqueue(delegate
        {
            loadGuildInfo(info);
        });
    }

    void onS2CGuildMembers(S2CGuildMembers packet)
    {
        GameManager.ExecuteOnMainThread.Enqueue(delegate
        {
            loadGuildMembers(packet);
        });
    }

    void onS2CGuildMembersEnd()
    {
        GameManager.ExecuteOnMainThread.Enqueue(delegate
        {
            loadGuildMembersEnd();
        });
    }

    /// <summary>
    /// Routes guild info by Action. In GuildCreate the info is the user's own guild and its id
    /// becomes CacheGuildID. In GuildIndex or GuildSearch it is added to CacheGuilds or
    /// SearchGuilds. With any other Action the info is not stored.
    /// </summary>
    void loadGuildInfo(Def.SGuildInfo info)
    {
        if(Action == MainAction.GuildCreate)
        {
            Model.DeserializeUserGuild(info);
            Model.CacheGuildID = info.id;
            Debug.Log("CacheGuildID = " + Model.CacheGuildID);
        }
        else if(Action == MainAction.GuildIndex)
        {
            Debug.Log("MainAction.Index");
            Model.DeserializeGuild(info, Model.CacheGuilds);
        }
        else if(Action == MainAction.GuildSearch)
        {
            Debug.Log("MainAction.Search");
            Model.DeserializeGuild(info, Model.SearchGuilds);
        }
    }

    /// <summary>
    /// Members go to CacheGuildMembers, UserGuildMembers or SearchGuildMembers according to Action.
    /// They are passed by ref, so the Model method may replace the list object itself.
    /// </summary>
    void loadGuildMembers(S2CGuildMembers packet)
    {
        Debug.Log("loadGuildMembers Action = "+Action);
        if (Action == MainAction.GuildIndex)
        {
            Debug.Log("MainAction.Index");
            Model.DeserializeGuildMembers(packet, ref Model.CacheGuildMembers);
        }
        else if(Action == MainAction.GuildCreate)
        {
            Debug.Log("MainAction.Create");
            Model.DeserializeGuildMembers(packet, ref Model.UserGuildMembers);
        }
        else if(Action == MainAction.GuildSearch)
        {
            Debug.Log("MainAction.Search");
            Model.DeserializeGuildMembers(packet, ref Model.SearchGuildMembers);
        }
    }

    /// <summary>
    /// Runs when the end-of-members marker arrives. It swaps the index page for the member page and
    /// clears it before reloading from the Model, so rows from a previously shown guild do not
    /// remain.
    /// </summary>
    void loadGuildMembersEnd()
    {
        Debug.Log("loadGuildMembersEnd");
        GuildWidget widget = View.Guild.GetComponent<GuildWidget>();
        widget.Index.gameObject.SetActive(false);
        widget.Member.gameObject.SetActive(true);
        widget.Member.Clear(this);
        widget.Member.LoadData(this);
    }

    void onS2CEnterGuild(S2CEnterGuild packet)
    {
        GameManager.ExecuteOnMainThread.Enqueue(delegate
        {
            enterGuild(packet);
        });
    }

    void onS2CLeaveGuild(S2CLeaveGuild packet)
    {
        GameManager.ExecuteOnMainThread.Enqueue(delegate
        {
            onLeaveGuild(packet);
        });
    }

    /// <summary>
    /// After leaving a guild, it returns to index state and resets CacheGuildID to -1. It clears
    /// the user's members and the member page and points back to the main menu. It restores the
    /// currency panels, replaces the before-leave popup with the confirmation, and requests a fresh
    /// guild list that comes back through onGetGuilds.
    /// </summary>
    void onLeaveGuild(S2CLeaveGuild packet)
    {
        Debug.Log("onLeaveGuild");
        Action = MainAction.GuildIndex;
        Model.CacheGuildID = -1;
        GuildWidget widget = View.Guild.GetComponent<GuildWidget>();
        Model.UserGuildMembers.Clear();
        widget.Member.Clear(this);
        widget.Member.gameObject.SetActive(false);
        widget.Index.gameObject.SetActive(true);
        // Back-button listeners are always removed before one is added, so exactly one navigation
        // target is bound at a time.
        widget.BtnBack.onClick.RemoveAllListeners();
        widget.BtnBack.onClick.AddListener(delegate 
        {
            BackToMain();
        });

        View.PanelGold.gameObject.SetActive(true);
        View.PanelDiamond.gameObject.SetActive(true);
        View.PanelVigor.gameObject.SetActive(true);

        View.PopupBeforeLeaveGuild.gameObject.SetActive(false);
        View.PopupConfirmLeaveGuild.GetComponent<PopupWidget>().Show();

        GameManager.Instance.Http.GetGuilds();
    }

    /// <summary>
    /// After joining, the back button returns to the main menu and the confirmation popup replaces
    /// the before-enter popup. The guild data itself is not reloaded here.
    /// </summary>
    void enterGuild(S2CEnterGuild packet)
    {
        GuildWidget widget = View.Guild.GetComponent<GuildWidget>();
        widget.BtnBack.onClick.RemoveAllListeners();
        widget.BtnBack.onClick.AddListener(delegate
        {
            BackToMain();
        });

        View.PopupBeforeEnterGuild.gameObject.SetActive(false);
        View.PopupConfirmEnterGuild.GetComponent<PopupWidget>().Show();
    }

    /// <summary>
    /// Shortens a string for display. Any character above 128 counts as two units by lowering the
    /// remaining budget len by one. "abcdefgh" with len 5 gives "abcde...". Six characters above
    /// 128 with len 5 stop after three characters (budget 5→4→3→2, then index 3 is not below 2),
    /// giving those three plus "...". Null, empty or len ≤ 0 give an empty string, and strings that
    /// fit are returned unchanged without "...".
    /// </summary>
    public static string CutStr(string str,int len)
    {
        if (str == null || str.Length == 0 || len <= 0)
        {
            return string.Empty;
        }
            
        int l = str.Length;
        int clen = 0;
        while (clen < len && clen < l)
        {
            if (str[clen] > 128)
            {
                len--;
            }   
            clen++;
        }
            
        if (clen < l)
        {
            return str.Substring(0, clen) + "...";
        }
        return str;
    }

    /// <summary>
    /// Handles search results. It fills SearchGuilds and clears both pages before showing the index
    /// page with the results under a title built from the stored search text. Back then returns to
    /// the recommended list through SGuildToIGuild.
    /// </summary>
    void onSearchGuild(JsonData result)
    {
        Model.DeserializeGuilds(result, Model.SearchGuilds);
        GuildWidget widget = View.Guild.GetComponent<GuildWidget>();
        widget.Member.Clear(this);
        widget.Member.gameObject.SetActive(false);
        widget.Index.gameObject.SetActive(true);
        widget.Index.Clear(this);

        string title  = "显示\""+search+"\"的搜索结果";
        // The fixed parts of the title add up to 9 characters, so any search text longer than 3
        // characters makes it exceed 12. The search text is then cut with CutStr to 5 units, for
        // example "abcdefg" becomes "abcde...".
        if (title.Length > 12)
        {
            title = "显示\"" + CutStr(search, 5) + "\"的搜索结果";
        }
        widget.Index.ChangeTitle(title);
        widget.Index.LoadData(this, Model.SearchGuilds);
        widget.BtnBack.onClick.RemoveAllListeners();
        widget.BtnBack.onClick.AddListener(delegate
        {
            SGuildToIGuild();
        });
    }

    /// <summary>
    /// Refreshes the diamond text from UserData rather than from the event argument. It also closes
    /// the vigor purchase popup if that is open, which ends the ConfirmPurchaseVigor flow.
    /// </summary>
    void onSyncMoney(double diamond)
    {
        View.Diamond.text = GameManager.Instance.Data.UserData.Diamond.ToString();
        if (View.PopupPurchaseVigor.gameObject.activeInHierarchy)
        {
            View.PopupPurchaseVigor.gameObject.SetActive(false);
        }
    }

    void onS2CCreateGuild(SuccessPacket packet)
    {
        GameManager.ExecuteOnMainThread.Enqueue(delegate
        {
            onCreateGuild(packet);
        });
    }

    /// <summary>
    /// Acts only on the create-guild success code. For Diamond purchases it sends a 30-diamond
    /// deduction, the same amount ShowBeforeCreateGuild requires. Code purchases send no deduction.
    /// It then returns to index state, restores the currency panels and closes the create popup.
    /// </summary>
    void onCreateGuild(SuccessPacket packet)
    {
        if(packet.Code == (int)Def.SUCCESS_CODE.SUCCESS_CODE_CREATE_GUILD)
        {
            Debug.Log("oncreateguild");

            if (Purchase == PurchaseType.Diamond)
            {
                PacketSyncMoney sync = new PacketSyncMoney();
                sync.SetAttr((int)Packet.PacketSyncMoney.MoneyType.MoneyType_Diamond, -30);
                GameManager.Instance.Socket.SendMoneyAttr(sync);
            }

            Action = MainAction.GuildIndex;
            View.PanelGold.gameObject.SetActive(true);
            View.PanelDiamond.gameObject.SetActive(true);
            View.PanelVigor.gameObject.SetActive(true);
            View.PopupCreateGuild.gameObject.SetActive(false);
        }
    }

    void onS2CGuildDismiss(S2CGuildDismiss packet)
    {
        Debug.Log("onS2CGuildDismiss");
        GameManager.ExecuteOnMainThread.Enqueue(delegate
        {
            onDismissGuild(packet);
        });
    }

    /// <summary>
    /// Acts only while the before-dismiss popup is showing. It closes that popup and the edit popup
    /// and restores the currency panels.
    /// </summary>
    void onDismissGuild(S2CGuildDismiss packet)
    {
        if (View.PopupBeforeDissmissGuild.activeInHierarchy)
        {
            View.PopupBeforeDissmissGuild.gameObject.SetActive(false);
            View.PopupEditGuild.gameObject.SetActive(false);

            View.PanelGold.gameObject.SetActive(true);
            View.PanelDiamond.gameObject.SetActive(true);
            View.PanelVigor.gameObject.SetActive(true);
        }
    }

    void onS2CChangeGuildInfo(SuccessPacket packet)
    {
        GameManager.ExecuteOnMainThread.Enqueue(delegate
        {
            onChangeGuildInfo(packet);
        });
    }

    void onChangeGuildInfo(SuccessPacket packet)
    {
        // Only the change-info success code is recognised, and it is just logged.
        if (packet.Code == (int)Def.SUCCESS_CODE.SUCCESS_CODE_GUILD_CHANGE_INFO)
        {
            Debug.Log("成功修改学团信息");
        }
    }

    void onS2CGuildDesc(S2CGuildDesc packet)
    {
        GameManager.ExecuteOnMainThread.Enqueue(delegate
        {
            onGuildDesc(packet);
        });
    }

    /// <summary>
    /// Stores the new description on Model.UserGuild and shows it on the member page. If the edit
    /// popup is open, its description field is locked again.
    /// </summary>
    void onGuildDesc(S2CGuildDesc packet)
    {
        Debug.Log("成功修改学团简介");
        Model.UserGuild.Desc = packet.Desc;
        Debug.Log("onGuildDesc desc = " + packet.Desc);
        GuildMemberWidget info = View.Guild.GetComponent<GuildWidget>().Member.GetComponent<GuildMemberWidget>();
        info.LoadDesc(packet.Desc);
        if (View.PopupEditGuild.activeInHierarchy)
        {
            View.PopupEditGuild.GetComponent<PopupEditGuild>().Annoucement.interactable = false;
        }
    }

    void onS2CGuildNameHeadPos(S2CGuildNameHeadPos packet)
    {
        GameManager.ExecuteOnMainThread.Enqueue(delegate
        {
            onGuildNameHeadPos(packet);
        });
    }

    /// <summary>
    /// A name change is detected by comparing with Model.UserGuild.Name before overwriting it. Only
    /// then are 20 diamonds deducted, the amount ConfirmChangeGuildName checks for. An icon-only
    /// change costs nothing. Afterwards the edit popup's name field is locked.
    /// </summary>
    void onGuildNameHeadPos(S2CGuildNameHeadPos packet)
    {
        string name = packet.Name;
        Debug.Log("onGuildNameHeadPos name = " + name);
        int icon = packet.Head;
        Debug.Log("onGuildNameHeadPos icon = " + icon);

        if(Model.UserGuild.Name != name)
        {
            Model.UserGuild.Name = name;
            PacketSyncMoney sync = new PacketSyncMoney();
            sync.SetAttr((int)Packet.PacketSyncMoney.MoneyType.MoneyType_Diamond, -20);
            GameManager.Instance.Socket.SendMoneyAttr(sync);
        }

        Model.UserGuild.Icon = icon;
        GuildMemberWidget info = View.Guild.GetComponent<GuildWidget>().Member.GetComponent<GuildMemberWidget>();
        info.LoadNameAndIcon(name,icon);
        if (View.PopupEditGuild.activeInHierarchy)
        {
            View.PopupEditGuild.GetComponent<PopupEditGuild>().Name.interactable = false;
        }
    }

    void onS2CGuildDelMember(S2CGuildDelMember packet)
    {
        GameManager.ExecuteOnMainThread.Enqueue(delegate
        {
            onGuildDelMember(packet);
        });
    }

    /// <summary>
    /// After a member is removed, the operation menu closes and guild info for CacheGuildID is
    /// requested again, so the guild view can be refreshed from the reply.
    /// </summary>
    void onGuildDelMember(S2CGuildDelMember packet)
    {
        Debug.Log("onGuildDelMember = " + packet.TargetId);
        HideMemberOperation();
        GameManager.Instance.Socket.GetGuildInfo(Model.CacheGuildID);
    }

    void onS2CChangeGuildPower(SuccessPacket packet)
    {
        GameManager.ExecuteOnMainThread.Enqueue(delegate
        {
            onChangeGuildPower(packet);
        });
    }

    /// <summary>
    /// After a role change, refreshes the same way as onGuildDelMember.
    /// </summary>
    void onChangeGuildPower(SuccessPacket packet)
    {
        HideMemberOperation();
        GameManager.Instance.Socket.GetGuildInfo(Model.CacheGuildID);
    }

    /// <summary>
    /// Toggles the Sound and Exit buttons; the click sound plays only when expanding.
    /// </summary>
    public void ClickSettings()
    {
        if (ShowSettings == false)
        {
            AudioManager.Instance.PlaySfx(AudioManager.Instance.SelectSfx);

            ShowSettings = true;
            View.Sound.gameObject.SetActive(true);
            View.Exit.gameObject.SetActive(true);
        }
        else
        {
            ShowSettings = false;
            View.Sound.gameObject.SetActive(false);
            View.Exit.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Collapses the settings buttons and also hides the settings button itself. It is used when a
    /// full-screen view such as the match list or guilds opens.
    /// </summary>
    public void HideSetting()
    {
        ShowSettings = false;
        View.Settings.gameObject.SetActive(false);
        View.Sound.gameObject.SetActive(false);
        View.Exit.gameObject.SetActive(false);
    }

    /// <summary>
    /// Shows the settings button collapsed. Sound and Exit stay hidden as HideSetting left them, so
    /// ShowSettings is set to false to match.
    /// </summary>
    public void ShowSetting()
    {
        ShowSettings = false;
        View.Settings.gameObject.SetActive(true);
    }

    /// <summary>
    /// Flips the persisted mute flag and saves UserData immediately. The sound button sprite and
    /// AudioManager.isMute are kept in step with the saved value.
    /// </summary>
    public void ClickSound()
    {
        AudioManager.Instance.PlaySfx(AudioManager.Instance.SelectSfx);

        bool mute = GameManager.Instance.Data.UserData.Mute;
        if (mute == false)
        {
            mute = true;
            GameManager.Instance.Data.UserData.Mute = true;
            GameManager.Instance.Data.UserData.SaveUserData();
            View.Sound.GetComponent<UnityEngine.UI.Image>().sprite = View.SoundOff;
            AudioManager.isMute = true;
        }
        else
        {
            mute = false;
            GameManager.Instance.Data.UserData.Mute = false;
            GameManager.Instance.Data.UserData.SaveUserData();
            View.Sound.GetComponent<UnityEngine.UI.Image>().sprite = View.SoundOn;
            AudioManager.isMute = false;
        }
    }

    /// <summary>
    /// Only shows the confirmation popup; ConfirmQuitGame calls Application.Quit, which has no
    /// effect inside the Unity editor.
    /// </summary>
    public void QuitGame()
    {
         AudioManager.Instance.PlaySfx(AudioManager.Instance.SelectSfx);
         View.PopupExit.GetComponent<PopupWidget>().Show();
    }

    public void ConfirmQuitGame()
    {
        AudioManager.Instance.PlaySfx(AudioManager.Instance.SelectSfx);
        Application.Quit();
    }

    /// <summary>
    /// Opens the guild screen with back bound to the main menu. With a guild ID above 0, it enters
    /// GuildCreate state with CacheGuildID set and requests records. The reply, onS2CRetRecord,
    /// then asks for that guild's info. Without a guild, it enters GuildIndex and requests the
    /// guild list, whose reply opens the panel in onGetGuilds.
    /// </summary>
    public void OpenGuild()
    {
        View.User.gameObject.SetActive(false);
        HideSetting();
        View.Mail.gameObject.SetActive(false);
        AudioManager.Instance.PlaySfx(AudioManager.Instance.SelectSfx);
        View.Guild.GetComponent<GuildWidget>().BtnBack.onClick.RemoveAllListeners();
        View.Guild.GetComponent<GuildWidget>().BtnBack.onClick.AddListener( delegate
        {
            BackToMain();
        });

        int guildId = GameManager.Instance.Data.UserData.GuildID;
        
        Debug.Log("userguild = " + guildId);
        if(guildId > 0)
        {
            Action = MainAction.GuildCreate;
            Model.CacheGuildID = guildId;
            View.Guild.gameObject.SetActive(true);

            GameManager.Instance.Socket.AskRecord();
        }
        else
        {
            Action = MainAction.GuildIndex;
            GameManager.Instance.Http.GetGuilds();
        }
    }

    /// <summary>
    /// Clears the cached list and the index page, then requests a new guild list. GetRecommendGuild
    /// below does exactly the same.
    /// </summary>
    public void ChangeGuildGroup()
    {
        AudioManager.Instance.PlaySfx(AudioManager.Instance.SelectSfx);
        Model.CacheGuilds.Clear();
        View.Guild.GetComponent<GuildWidget>().Index.Clear(this);
        GameManager.Instance.Http.GetGuilds();
    }

    public void GetRecommendGuild()
    {
        AudioManager.Instance.PlaySfx(AudioManager.Instance.SelectSfx);
        Model.CacheGuilds.Clear();
        View.Guild.GetComponent<GuildWidget>().Index.Clear(this);
        GameManager.Instance.Http.GetGuilds();
    }

    /// <summary>
    /// 请求学团信息
    /// </summary>
    /// <param name="id">学团ID</param>
    public void OpenGuildInfo(int id)
    {
        // CacheGuildID is set first, so later kicks and role changes refresh this guild.
        Model.CacheGuildID = id;
        Debug.Log("OpenGuildInfo Model.CacheGuildID = " + Model.CacheGuildID);

        View.Guild.GetComponent<GuildWidget>().BtnBack.onClick.RemoveAllListeners();

        // From GuildIndex, back returns to the browsed list; from GuildSearch, it returns to the
        // search results. Any other Action leaves the button with no listener after the removal
        // above.
        if (Action == MainAction.GuildIndex)
        {
            View.Guild.GetComponent<GuildWidget>().BtnBack.onClick.AddListener(delegate
            {
                BackToGuild();
            });
        }
        else if(Action == MainAction.GuildSearch)
        {
            View.Guild.GetComponent<GuildWidget>().BtnBack.onClick.AddListener(delegate
            {
                SMemberToSGuild();
            });
        }
        GameManager.Instance.Socket.GetGuildInfo(id);
    }


    /// <summary>
    /// Works only while vigor is below Def.MAX_VIGOR; at full vigor the click does nothing, not
    /// even the sound. The 5-diamond threshold matches the deduction in ConfirmPurchaseVigor.
    /// </summary>
    public void PurchaseVigor()
    {
        if (GameManager.Instance.Data.UserData.Vigor < Def.MAX_VIGOR)
        {
            AudioManager.Instance.PlaySfx(AudioManager.Instance.SelectSfx);
            if (GameManager.Instance.Data.UserData.Diamond >= 5)
            {
                View.PopupPurchaseVigor.GetComponent<PopupWidget>().Show();
            }
            else
            {
                View.PopupLackOfDiamond.GetComponent<PopupWidget>().Show("很抱歉", "您的宝石不足5个，无法购买体力");
            }
        }
    }

    /// <summary>
    /// Builds a vigor-gift packet for the target user and sends it over the socket.
    /// </summary>
    public void DonateVigor(int targetID)
    {
        Debug.Log("DonateVigor = " + targetID);
        Packet.C2SGiveVigor give = new Packet.C2SGiveVigor();
        give.TargetId = targetID;
        GameManager.Instance.Socket.GiveVigor(give);
    }

    /// <summary>
    /// Returns to the main menu: Action becomes None, the header buttons come back and CacheGuildID
    /// becomes -1. CacheGuilds and CacheGuildMembers are cleared along with their pages before the
    /// guild panel hides. UserGuildMembers and SearchGuilds are not cleared here.
    /// </summary>
    public void BackToMain()
    {
        AudioManager.Instance.PlaySfx(AudioManager.Instance.SelectSfx);
        Action = MainAction.None;

        View.User.gameObject.SetActive(true);
        View.Settings.gameObject.SetActive(true);
        View.Mail.gameObject.SetActive(true);
        Debug.Log("BackToMain");
        Model.CacheGuildID = -1;
        Model.CacheGuilds.Clear();
        View.Guild.GetComponent<GuildWidget>().Index.Clear(this);
        Model.CacheGuildMembers.Clear();
        View.Guild.GetComponent<GuildWidget>().Member.Clear(this);
        View.Guild.gameObject.SetActive(false);
    }

    /// <summary>
    /// Goes back from a browsed guild's members to the index page; back then leads to the main
    /// menu.
    /// </summary>
    public void BackToGuild()
    {
        AudioManager.Instance.PlaySfx(AudioManager.Instance.SelectSfx);
        GuildWidget widget = View.Guild.GetComponent<GuildWidget>();
        widget.BtnBack.onClick.RemoveAllListeners();
        widget.BtnBack.onClick.AddListener(delegate
        {
            BackToMain();
        });
        Model.CacheGuildMembers.Clear();
        widget.Member.Clear(this);
        widget.Member.gameObject.SetActive(false);
        widget.Index.gameObject.SetActive(true);
    }

    /// <summary>
    /// Goes from search results back to the user's own guild members. CacheGuildID becomes
    /// UserData.GuildID and Action becomes GuildIndex. Search results are cleared, and the member
    /// page reloads from the Model without a new request.
    /// </summary>
    public void SGuildToIMember()
    {
        AudioManager.Instance.PlaySfx(AudioManager.Instance.SelectSfx);
        Debug.Log("SGuildToIMember");

        Model.CacheGuildID = GameManager.Instance.Data.UserData.GuildID;
        GuildWidget widget = View.Guild.GetComponent<GuildWidget>();
        Action = MainAction.GuildIndex;
        widget.BtnBack.onClick.RemoveAllListeners();
        widget.BtnBack.onClick.AddListener(delegate
        {
            BackToMain();
        });
        Model.SearchGuilds.Clear();
        widget.Index.Clear(this);
        widget.Index.gameObject.SetActive(false);
        widget.Member.gameObject.SetActive(true);
        widget.Member.LoadData(this);
    }

    /// <summary>
    /// Goes from search results back to the recommended list. It empties the search field and
    /// SearchGuilds, reloads the index from CacheGuilds and restores the list title.
    /// </summary>
    public void SGuildToIGuild()
    {
        AudioManager.Instance.PlaySfx(AudioManager.Instance.SelectSfx);
        Debug.Log("SGuildToIGuild");
        GuildWidget widget = View.Guild.GetComponent<GuildWidget>();
        widget.Index.GetComponent<GuildInfoWidget>().SearchField.text = string.Empty;
        Action = MainAction.GuildIndex;
        widget.BtnBack.onClick.RemoveAllListeners();
        widget.BtnBack.onClick.AddListener(delegate
        {
            BackToMain();
        });
        Model.SearchGuilds.Clear();
        widget.Index.Clear(this);
        widget.Index.LoadData(this, Model.CacheGuilds);
        widget.Index.Title.text = "推荐学团";
    }

    /// <summary>
    /// Goes back from a searched guild's members to the results. Back is then bound to the user's
    /// own members when UserData.GuildID is above 0, and to the recommended list otherwise.
    /// </summary>
    public void SMemberToSGuild()
    {
        AudioManager.Instance.PlaySfx(AudioManager.Instance.SelectSfx);
        GuildWidget widget = View.Guild.GetComponent<GuildWidget>();
        widget.BtnBack.onClick.RemoveAllListeners();
        if (GameManager.Instance.Data.UserData.GuildID > 0)
        {
            widget.BtnBack.onClick.AddListener(delegate
            {
                SGuildToIMember();
            });
        }
        else
        {
            widget.BtnBack.onClick.AddListener(delegate
            {
                SGuildToIGuild();
            });
        }
        Model.SearchGuildMembers.Clear();
        widget.Member.Clear(this);
        widget.Member.gameObject.SetActive(false);
        widget.Index.gameObject.SetActive(true);
    }

    public void ShowBeforeEnterGuild(int id)
    {
        Debug.Log("ShowBeforeEnterGuild id = " + id);
        Debug.Log(" Model.CacheGuildID = " + Model.CacheGuildID);
        AudioManager.Instance.PlaySfx(AudioManager.Instance.SelectSfx);
        // An id above 0 replaces CacheGuildID; any other value keeps the cached id, which the
        // parameterless EnterGuild later sends.
        if (id > 0)
        {
            Model.CacheGuildID = id;
        }

        View.PopupBeforeEnterGuild.GetComponent<PopupWidget>().Show();
    }

    public void EnterGuild()
    {
        Debug.Log("EnterGuild() Model.CacheGuildID " + Model.CacheGuildID);
        AudioManager.Instance.PlaySfx(AudioManager.Instance.SelectSfx);
        // GuildCreate is set before the request, so the guild info that follows is stored as the
        // user's own guild in loadGuildInfo.
        Action = MainAction.GuildCreate;
        GameManager.Instance.Socket.EnterGuild(Model.CacheGuildID);
    }

    /// <summary>
    /// Same as EnterGuild(), but caches and sends the given id directly.
    /// </summary>
    public void EnterGuild(int id)
    {
        Debug.Log("EnterGuild id = " + id);
        Action = MainAction.GuildCreate;
        AudioManager.Instance.PlaySfx(AudioManager.Instance.SelectSfx);
        Model.CacheGuildID = id;
        GameManager.Instance.Socket.EnterGuild(id);
    }

    /// <summary>
    /// Only shows the before-leave popup; ConfirmLeaveGuild sends the request.
    /// </summary>
    public void LeaveGuild()
    {
        AudioManager.Instance.PlaySfx(AudioManager.Instance.SelectSfx);
        View.PopupBeforeLeaveGuild.GetComponent<PopupWidget>().Show();
    }

    /// <summary>
    /// Only shows the before-dismiss popup; ConfirmDismissGuild sends the request.
    /// </summary>
    public void DismissGuild()
    {
        AudioManager.Instance.PlaySfx(AudioManager.Instance.SelectSfx);
        View.PopupBeforeDissmissGuild.GetComponent<PopupWidget>().Show();
    }

    public void SearchGuild()
    {
        Debug.Log("SearchGuild");
        AudioManager.Instance.PlaySfx(AudioManager.Instance.SelectSfx);
        string str = View.Guild.GetComponent<GuildWidget>().Index.SearchField.text;

        // Accepts non-empty text that passes Helper.IsIntergerOrLetterOrChinese. It switches to
        // GuildSearch so the guild info that follows goes to SearchGuilds, and stores the text for
        // the title in onSearchGuild. Rejected text is only logged and Action is left unchanged.
        if (str != string.Empty && Helper.IsIntergerOrLetterOrChinese(str))
        {
            Action = MainAction.GuildSearch;

            search = str;
            Debug.Log("SearchGuild str = " + str);
            GameManager.Instance.Http.SearchGuild(search);
        }
        else
        {
            Debug.Log("非法字符");
        }
    }

    /// <summary>
    /// The code route marks Purchase as Code, so a later creation is not charged in diamonds. It
    /// then slides in the code popup.
    /// </summary>
    public void ShowGuildCode()
    {
        Purchase = PurchaseType.Code;
        AudioManager.Instance.PlaySfx(AudioManager.Instance.SelectSfx);
        View.PopupGuildCode.gameObject.SetActive(true);
        View.PopupGuildCode.transform.GetChild(0).transform.position = new Vector3(Screen.width * 0.5f, Screen.height * 1.5f, 0.0f);
        View.PopupGuildCode.transform.GetChild(0).transform.DOMoveY(Screen.height * 0.5f, 0.5f).SetEase(Ease.OutBack);

    }

    /// <summary>
    /// Closes the before-create popup and slides in the create popup. Purchase keeps the value
    /// chosen by whichever route led here.
    /// </summary>
    public void ShowCreateGuild()
    {
        View.PopupBeforeCreateGuild.gameObject.SetActive(false);
        View.PopupCreateGuild.gameObject.SetActive(true);
        View.PopupCreateGuild.transform.GetChild(0).transform.position = new Vector3(Screen.width * 0.5f, Screen.height * 1.5f, 0.0f);
        View.PopupCreateGuild.transform.GetChild(0).transform.DOMoveY(Screen.height * 0.5f, 0.5f).SetEase(Ease.OutBack);

    }

    /// <summary>
    /// The diamond route sets Purchase to Diamond and requires at least 30 diamonds. Otherwise it
    /// shows the shortage popup and the create flow goes no further.
    /// </summary>
    public void ShowBeforeCreateGuild()
    {
        Purchase = PurchaseType.Diamond;
        AudioManager.Instance.PlaySfx(AudioManager.Instance.SelectSfx);
        if (GameManager.Instance.Data.UserData.Diamond >= 30.0f)
        {
            View.PopupBeforeCreateGuild.GetComponent<PopupWidget>().Show();
        }
        else
        {
            View.PopupLackOfDiamond.GetComponent<PopupWidget>().Show("很抱歉", "您的宝石不足30无法创建学团！");
        }
    }


    /// <summary>
    /// 打开设置操作面板
    /// </summary>
    public void EditGuild()
    {
        AudioManager.Instance.PlaySfx(AudioManager.Instance.SelectSfx);
        // The edit popup is loaded for CacheGuildID, which is the user's own guild after OpenGuild
        // or a join.
        View.PopupEditGuild.GetComponent<PopupEditGuild>().LoadData(Model.CacheGuildID);
    }

    public void ConfirmLeaveGuild()
    {
        AudioManager.Instance.PlaySfx(AudioManager.Instance.SelectSfx);
        // Leave and dismiss send UserData.GuildID, not CacheGuildID.
        GameManager.Instance.Socket.LeaveGuild(GameManager.Instance.Data.UserData.GuildID);
    }

    public void ConfirmDismissGuild()
    {
        AudioManager.Instance.PlaySfx(AudioManager.Instance.SelectSfx);
        GameManager.Instance.Socket.DissmissGuild(GameManager.Instance.Data.UserData.GuildID);
    }

    /// <summary>
    /// 显示成员操作菜单
    /// </summary>
    /// <param name="id"></param>
    /// <param name="role"></param>
    /// <param name="pos"></param>
    public void ShowMemberOperation(int id, int role, Vector3 pos)
    {
        Debug.Log("ShowMemberOperation id = " + id);
        AudioManager.Instance.PlaySfx(AudioManager.Instance.SelectSfx);
        if (View.PopupMemberOperation.gameObject.activeInHierarchy)
        {
            View.PopupMemberOperation.gameObject.SetActive(false);
        }
        else
        {
            View.PopupMemberOperation.gameObject.SetActive(true);
            View.PopupMemberOperation.GetComponent<PopupMemberOperation>().LoadData(id, role, this);

            RectTransform rect = View.PopupMemberOperation.GetComponent<RectTransform>();
            View.PopupMemberOperation.transform.position = new Vector3(pos.x - rect.sizeDelta.x*0.5f, pos.y, pos.z);
        }

    }

    /// <summary>
    /// The click sound plays even when the menu was already closed.
    /// </summary>
    public void HideMemberOperation()
    {
        AudioManager.Instance.PlaySfx(AudioManager.Instance.SelectSfx);
        if (View.PopupMemberOperation.gameObject.activeInHierarchy)
        {
            View.PopupMemberOperation.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Kick, promote, demote and leader-change requests go straight to the socket. Their replies
    /// lead to onGuildDelMember or onChangeGuildPower.
    /// </summary>
    public void KickMember(int memberID)
    {
        Debug.Log("KickMember = " + memberID);
        GameManager.Instance.Socket.KickGuildMember(memberID);
    }

    public void Promotion(int memberID)
    {
        Debug.Log("Promotion = " + memberID);
        GameManager.Instance.Socket.Promotion(memberID);
    }

    public void Demotion(int memberID)
    {
        Debug.Log("Demotion = " + memberID);
        GameManager.Instance.Socket.Demotion(memberID);
    }

    public void ReplaceAsLeader(int memberID)
    {
        Debug.Log("ReplaceAsLeader = " + memberID);
        GameManager.Instance.Socket.ReplaceAsLeader(memberID);
    }

    /// <summary>
    /// 请求赠送体力
    /// </summary>
    /// <param name="memberID"></param>
    /// <param name="btn"></param>
    public void AskVigor(int memberID,UnityEngine.UI.Button btn)
    {
        Debug.Log("Ask Vigor = " + memberID);
        btn.gameObject.SetActive(false);
        GameManager.Instance.Socket.AskVigor(memberID);    
    }

    public void StartSail()
    {
        Application.LoadLevel("GameScene");
    }

    /// <summary>
    /// Slides in the PopupUnOpen popup the same way as the other popups.
    /// </summary>
    public void ClickAdventure()
    {
        AudioManager.Instance.PlaySfx(AudioManager.Instance.SelectSfx);

        View.PopupUnOpen.gameObject.SetActive(true);
        View.PopupUnOpen.transform.GetChild(0).transform.position = new Vector3(Screen.width * 0.5f, Screen.height * 1.5f, 0.0f);
        View.PopupUnOpen.transform.GetChild(0).transform.DOMoveY(Screen.height * 0.5f, 0.5f).SetEase(Ease.OutBack);
    }

    public void onEnterWareHouse()
    {
        AudioManager.Instance.PlaySfx(AudioManager.Instance.SelectSfx);

        // The page is reset to 0 before the view is activated, initialized and asked for its data.
        View.WareHouseView.GetComponent<WareHouseView>().CurPage = 0;
        View.WareHouseView.gameObject.SetActive(true);

        View.WareHouseView.GetComponent<WareHouseView>().InitWareHouseView();
        View.WareHouseView.GetComponent<WareHouseView>().AskWareHouseData();
    }

    public void onOutWareHouse()
    {
        AudioManager.Instance.PlaySfx(AudioManager.Instance.SelectSfx);
        View.WareHouseView.gameObject.SetActive(false);
    }

    public void onShowWebViewer(string url, string title)
    {
        // The web view object is activated before the component lookup. If the component is
        // missing, the object stays active with nothing loaded.
        View.WebView.SetActive(true);
        WebView webView = View.WebView.GetComponent<WebView>();

        if (webView != null)
            webView.InitWebView(url, title);
    }

    /// <summary>
    /// Both selections open the same detail popup, using the OfflineReward and OfflineAwardItem
    /// overloads.
    /// </summary>
    public void onShowOfflineRewardDetail(OfflineReward offlineReward)
    {
        View.PopupItemDetailView.GetComponent<OfflineItemDetailView>().InitOfflineItemDetailView(offlineReward);
    }

    public void onSelectAwardItem(OfflineAwardItem offlineAward)
    {
        View.PopupItemDetailView.GetComponent<OfflineItemDetailView>().InitOfflineItemDetailView(offlineAward);
    }

    public void onEnterSpecialActivity(int activityId)
    {
        // Uses the chosen activity instead of the forced 0 of onEnterMatchList, and builds the
        // list with InitMatchList rather than a tab switch.
        GameManager.Instance.OnlineGame.CurActivityId = activityId;
        View.MatchListView.SetActive(true);
        View.MatchListView.GetComponent<MatchListView>().InitMatchList();
    }

    void onGetNewMails()
    {
    }

    /// <summary>
    /// Queues a refetch of the vigor request mails on the main-thread queue.
    /// </summary>
    void onGetVigorMail()
    {
        GameManager.ExecuteOnMainThread.Enqueue(delegate
        {
            getVigorMail();
        });
    }

    void getVigorMail()
    {
        GameManager.Instance.Http.GetAskVigorMails();

    }

    public void onShowMailView()
    {
        AudioManager.Instance.PlaySfx(AudioManager.Instance.SelectSfx);

        // The mail view always opens on the vigor mails tab.
        View.MailView.GetComponent<MailView>().ChangeToVigorMails();
        View.MailView.SetActive(true);
    }

    public void onCloseMailView()
    {
        AudioManager.Instance.PlaySfx(AudioManager.Instance.SelectSfx);

        View.MailView.SetActive(false);
    }

    void onGetRandomMatchUserFailed(JsonData data)
    {
        Debug.Log("获取用户失败");
    }

    /// <summary>
    /// Handles the random-opponent reply and stores its name and head URL as the opponent.
    /// </summary>
    void onGetRandomMatchUserSuccess(JsonData data)
    {
        string name = (string)data["name"];
        string head = (string)data["headurl"];
        Debug.Log("获取随机用户成功 name = "+name +" head = "+head);

        GameManager.Instance.Data.Opponent.NickName = name;
        GameManager.Instance.Data.Opponent.HeadURL = head;

        // With vigor above 0, it deducts the current match's VigorCost over the socket. When the
        // regeneration timer is not running, it first requests the last vigor update time. With 0
        // vigor, the opponent still loads but nothing is deducted.
        if (GameManager.Instance.Data.UserData.Vigor > 0)
        {   
            if (!GameManager.Instance.IsVigorTimerRunning)
            {
                    GameManager.Instance.Http.GetLastUpdateVigorTime();
            }

            Packet.PacketSyncPlayer sync = new Packet.PacketSyncPlayer();
            Debug.Log("vigor cost = " + GameManager.Instance.OnlineGame.getCurMatchConfig().VigorCost);
            int cost = GameManager.Instance.OnlineGame.getCurMatchConfig().VigorCost;
            sync.SetAttr((int)Packet.PacketSyncPlayer.Attrs.ATTR_VIGOR,-cost);
            GameManager.Instance.Socket.SendUserAttr(sync);
        }

        View.ArenaMatchMatingView.GetComponent<MatchMatingView>().LoadOpponentData();
    }

    void onS2CInNameBrand(Packet.SuccessPacket packet)
    {
        GameManager.ExecuteOnMainThread.Enqueue(delegate
        {
            S2CInNameBrand(packet);
        });
    }

    void S2CInNameBrand(Packet.SuccessPacket packet)
    {
    }
    
    /// <summary>
    /// Fills the header from UserData and credits vigor regenerated while offline.
    /// </summary>
    void initUserAttr()
    {
        View.Gold.text = GameManager.Instance.Data.UserData.Gold.ToString();
        View.Diamond.text = GameManager.Instance.Data.UserData.Diamond.ToString();
        View.NickName.text = GameManager.Instance.Data.UserData.NickName.ToString();
        View.MelmeLinID.text = GameManager.Instance.Data.UserData.ID.ToString();
        int vigor = GameManager.Instance.Data.UserData.Vigor;

        // At full vigor, the add button and countdown are hidden and the count shows a fixed
        // literal.
        if (vigor >= Def.MAX_VIGOR)
        {
            View.Vigor.GetComponent<VigorBar>().VigorText.text = "12";
            View.Vigor.GetComponent<VigorBar>().AddImage.gameObject.SetActive(false);
            View.Vigor.GetComponent<VigorBar>().Time.gameObject.SetActive(false);
        }
        else
        {
            View.Vigor.GetComponent<VigorBar>().AddImage.gameObject.SetActive(true);
            View.Vigor.GetComponent<VigorBar>().VigorText.text = vigor.ToString();

            // Computes offline regeneration: offlineTime = LoginTime − LastUpdateVigorTime,
            // addVigor is the number of whole VigorResumeTime intervals and passTime is the time
            // left to the next point. With VigorResumeTime 300 and offlineTime 750, addVigor is 2
            // and passTime is 300 − 150 = 150, shown as "02 : 30". An exact multiple gives a full
            // interval as passTime.
            long newtTime = GameManager.Instance.LoginTime;
            long offlineTime = newtTime - (long)GameManager.Instance.Data.UserData.LastUpdateVigorTime;
            long addVigor = offlineTime / GameManager.Instance.VigorResumeTime;
            long passTime = GameManager.Instance.VigorResumeTime - offlineTime % GameManager.Instance.VigorResumeTime;

            Debug.Log("div = "+addVigor+" mod = "+passTime);
            // If regeneration reaches the maximum, only the gap Def.MAX_VIGOR − vigor is sent, so
            // the total does not go past the maximum. The timer is then stopped and the bar is
            // shown full.
            if (vigor + addVigor >= Def.MAX_VIGOR)
            {
                if (Def.MAX_VIGOR - vigor > 0)
                {
                    Packet.PacketSyncPlayer sync = new Packet.PacketSyncPlayer();
                    sync.SetAttr((int)Packet.PacketSyncPlayer.Attrs.ATTR_VIGOR, Def.MAX_VIGOR - vigor);
                    GameManager.Instance.Socket.SendUserAttr(sync);
                }

                GameManager.Instance.StopVigorTimer();
                View.Vigor.GetComponent<VigorBar>().VigorText.text = "12";
                View.Vigor.GetComponent<VigorBar>().AddImage.gameObject.SetActive(false);
                View.Vigor.GetComponent<VigorBar>().Time.gameObject.SetActive(false);
            }
            else
            {
                // Below the maximum, offline vigor is credited and the countdown started from
                // passTime only when no timer is already running. If one is running, nothing is
                // sent and the displayed time is left as is.
                if (!GameManager.Instance.IsVigorTimerRunning)
                {
                    if (addVigor > 0)
                    {
                        Packet.PacketSyncPlayer sync = new Packet.PacketSyncPlayer();
                        sync.SetAttr((int)Packet.PacketSyncPlayer.Attrs.ATTR_VIGOR, (int)addVigor);
                        GameManager.Instance.Socket.SendUserAttr(sync);
                    }

                    View.Vigor.GetComponent<VigorBar>().Time.gameObject.SetActive(true);
                    long minutes = passTime / 60;
                    long seconds = (passTime) % 60;
                    View.Vigor.GetComponent<VigorBar>().TimeText.text = string.Format("{0:00} : {1:00}", minutes, seconds);
                    GameManager.Instance.StartVigorTimer(passTime);

                }
            }

        }
    }

    /// <summary>
    /// Runs on UpdateUserAttr and redraws the header from UserData. At or above the maximum, it
    /// stops the timer and shows the bar full.
    /// </summary>
    void updateUserAttr()
    {
        Debug.Log("updateUserAttr");
        View.Gold.text = GameManager.Instance.Data.UserData.Gold.ToString();
        View.Diamond.text = GameManager.Instance.Data.UserData.Diamond.ToString();
        View.NickName.text = GameManager.Instance.Data.UserData.NickName.ToString();
        View.MelmeLinID.text = GameManager.Instance.Data.UserData.ID.ToString();

        if (GameManager.Instance.Data.UserData.Vigor >= Def.MAX_VIGOR)
        {
            GameManager.Instance.StopVigorTimer();
            View.Vigor.GetComponent<VigorBar>().VigorText.text = "12";
            View.Vigor.GetComponent<VigorBar>().AddImage.gameObject.SetActive(false);
            View.Vigor.GetComponent<VigorBar>().Time.gameObject.SetActive(false);
        }
        else
        {
            View.Vigor.GetComponent<VigorBar>().AddImage.gameObject.SetActive(true);
            View.Vigor.GetComponent<VigorBar>().VigorText.text = GameManager.Instance.Data.UserData.Vigor.ToString();

            // Below the maximum with no timer running, it starts a full interval; VigorResumeTime
            // 300 shows "05 : 00". A running timer is left as is.
            if (!GameManager.Instance.IsVigorTimerRunning)
            {
                View.Vigor.GetComponent<VigorBar>().Time.gameObject.SetActive(true);
                int minutes = GameManager.Instance.VigorResumeTime/60;
                int seconds = (GameManager.Instance.VigorResumeTime) % 60;
                View.Vigor.GetComponent<VigorBar>().TimeText.text = string.Format("{0:00} : {1:00}", minutes, seconds);

                GameManager.Instance.StartVigorTimer(GameManager.Instance.VigorResumeTime);
            }
        }

	}

    //设置个人信息
    public void ShowEducation()
    {
        // The education setting opens on step 1. ShowSchool and ShowGrade open steps 2 and 3 and
        // mark that only one property is being set.
        View.EducationSetting.gameObject.SetActive(true);
        View.EducationSetting.SetStep(1);
    }

    public void ShowSchool()
    {
        AudioManager.Instance.PlaySfx(AudioManager.Instance.SelectSfx);
        View.EducationSetting.gameObject.SetActive(true);
        View.EducationSetting.SetStep(2);
        View.EducationSetting.SetIsSettingOneProperty();
    }

    public void ShowArea()
    {
        // Opens area selection at the province list. Choosing a province raises SelectProvince,
        // which loads its cities in onSelectProvince.
        View.AreaSetting.gameObject.SetActive(true);
        View.AreaSetting.InitProvince();
    }

    public void ShowGrade()
    {
        AudioManager.Instance.PlaySfx(AudioManager.Instance.SelectSfx);
        View.EducationSetting.gameObject.SetActive(true);
        View.EducationSetting.SetStep(3);
        View.EducationSetting.SetIsSettingOneProperty();
    }

    public void ShowNickName()
    {
        AudioManager.Instance.PlaySfx(AudioManager.Instance.SelectSfx);

        View.NickNameSetting.gameObject.SetActive(true);
        View.NickNameSetting.transform.GetChild(0).transform.position = new Vector3(Screen.width * 0.5f, Screen.height * 1.5f, 0.0f);
        View.NickNameSetting.transform.GetChild(0).transform.DOMoveY(Screen.height * 0.5f, 0.5f).SetEase(Ease.OutBack);

    }
    
    public void onSelectProvince()
    {
        // Uses the province id and name already written to UserData before the SelectProvince
        // event.
        View.AreaSetting.InitCitys(GameManager.Instance.Data.UserData.ProvinceId,GameManager.Instance.Data.UserData.ProvinceName);
    }

    /// <summary>
    /// After a city or grade is chosen, the local user data is uploaded with ModifyUserInfo and the
    /// info view is rebuilt from it.
    /// </summary>
    public void onSelectCity()
    {
        GameManager.Instance.Http.ModifyUserInfo();
        View.UserInfoView.InitUserInfo();
    }

    public void onSelectGrade()
    {
        GameManager.Instance.Http.ModifyUserInfo();
        View.UserInfoView.InitUserInfo();
    }

    /// <summary>
    /// The parameters are text then title, while PopupWidget.Show takes the title first, so they
    /// are passed in reverse. Senders of ShowNoticePopup must put the text first.
    /// </summary>
    void onShowPopupNoticeView(string text, string title)
    {
        View.PopupNoticeView.GetComponent<PopupWidget>().Show(title, text);
    }

    /// <summary>
    /// Hides the nickname popup, saves the name locally and then uploads it.
    /// </summary>
    public void onSetNickName(string newNickName)
    {
        View.NickNameSetting.gameObject.SetActive(false);
        GameManager.Instance.Data.UserData.NickName= newNickName;
        GameManager.Instance.Data.UserData.SaveUserData();
        GameManager.Instance.Http.ModifyUserInfo();
    }

    /// <summary>
    /// A location-name refresh only uploads the user info.
    /// </summary>
    public void onRefreshLocationName()
    {
        GameManager.Instance.Http.ModifyUserInfo();
    }

    void onUpdateUserAttr()
    {
        updateUserAttr();
    }

    /// <summary>
    /// Restarts the countdown from the remaining seconds in the event. For example, 125 shows "02 :
    /// 05". The timer is stopped first so only one runs.
    /// </summary>
    void onUpdateVigorTimer(long time)
    {
        Debug.Log("enterfront onUpdateVigorTimer = " + time);
        View.Vigor.GetComponent<VigorBar>().Time.gameObject.SetActive(true);
        int minutes = (int)(time / 60);
        int seconds = (int)(time % 60);
        View.Vigor.GetComponent<VigorBar>().TimeText.text = string.Format("{0:00} : {1:00}", minutes, seconds);

        GameManager.Instance.StopVigorTimer();
        GameManager.Instance.StartVigorTimer(time);
    }

    /// <summary>
    /// A non-positive interval only makes the countdown visible. A positive one rewrites the text:
    /// 61.7 gives minutes 1 and seconds (int)1.7 = 1, shown as "01 : 01".
    /// </summary>
    void onUpdateVigorInterval(double interval)
    {
        if (interval <= 0)
        {
            View.Vigor.GetComponent<VigorBar>().Time.gameObject.SetActive(true);
        }
        else
        {
            Debug.Log("interval = " + interval);
            int minutes = (int)(interval / 60f);
            int seconds = (int)(interval % 60);
            Debug.Log("minutes = " + minutes +" seconds = "+seconds);
            View.Vigor.GetComponent<VigorBar>().TimeText.text = string.Format("{0:00} : {1:00}", minutes, seconds);
        }      
    }

    /// <summary>
    /// Test helper that adds 1 vigor below the maximum.
    /// </summary>
    public void TestAddVigor()
    {
        if (GameManager.Instance.Data.UserData.Vigor < Def.MAX_VIGOR)
        {
            Packet.PacketSyncPlayer sync = new Packet.PacketSyncPlayer();
            sync.SetAttr((int)Packet.PacketSyncPlayer.Attrs.ATTR_VIGOR, 1);
            GameManager.Instance.Socket.SendUserAttr(sync);
        }
    }

    /// <summary>
    /// Test helper that removes 1 vigor above 0. Like the opponent reply, it first requests the
    /// last update time when the timer is not running.
    /// </summary>
    public void TestSubVigor()
    {
        if (GameManager.Instance.Data.UserData.Vigor > 0)
        {
            if (!GameManager.Instance.IsVigorTimerRunning)
            {
                GameManager.Instance.Http.GetLastUpdateVigorTime();
            }
            Packet.PacketSyncPlayer sync = new Packet.PacketSyncPlayer();
            sync.SetAttr((int)Packet.PacketSyncPlayer.Attrs.ATTR_VIGOR, -1);
            GameManager.Instance.Socket.SendUserAttr(sync);
        }
    }

    /// <summary>
    /// On true, refreshes the info view and the header name from UserData; on false, nothing
    /// changes.
    /// </summary>
    public void onSetNickNameAndHeadUrl(bool ret)
    {
        if (ret)
        {
            View.UserInfoView.InitUserInfo();
            View.NickName.text = GameManager.Instance.Data.UserData.NickName;
        }
    }

    public void ShowUserInfoView()
    {
        AudioManager.Instance.PlaySfx(AudioManager.Instance.SelectSfx);
        View.UserInfoView.gameObject.SetActive(true);
        View.UserInfoView.InitUserInfo();
    }

    public void CloseUserInfoView()
    {
        AudioManager.Instance.PlaySfx(AudioManager.Instance.SelectSfx);
        View.UserInfoView.gameObject.SetActive(false);
    }

    /// <summary>
    /// Each network error is logged at once, and the error popup is shown from the main-thread
    /// queue. This and the next two handlers differ only in the message.
    /// </summary>
    void onConnectTimeout()
    {
        Debug.Log("socket连接超时");
        GameManager.ExecuteOnMainThread.Enqueue(delegate
            {
                View.PopupNetworkError.GetComponent<PopupWidget>().Show("出错", "连接超时");
            });
    }

    void onConnectFailed()
    {
        Debug.Log("socket连接失败");
        GameManager.ExecuteOnMainThread.Enqueue(delegate
        {
            View.PopupNetworkError.GetComponent<PopupWidget>().Show("出错", "连接失败");
        });
    }

    void onWWWError(string error)
    {
        Debug.Log("http连接错误 :"+error);
        GameManager.ExecuteOnMainThread.Enqueue(delegate
        {
            View.PopupNetworkError.GetComponent<PopupWidget>().Show("出错", "连接出错");
        });
    }

    void onS2CRetRecord(S2CRetRecord packet)
    {
        GameManager.ExecuteOnMainThread.Enqueue(delegate
        {
            S2CRetRecord(packet);
        });
    }

    /// <summary>
    /// Replaces Model.Records with the packet's list and then requests the user's guild info. After
    /// OpenGuild, Action is GuildCreate, so that reply loads as the user's own guild.
    /// </summary>
    void S2CRetRecord(S2CRetRecord packet)
    {
       Model.Records.Clear();
       Model.Records = packet.Records;
       Debug.Log("Model Records count = " + Model.Records.Count);
       GameManager.Instance.Socket.GetGuildInfo(GameManager.Instance.Data.UserData.GuildID);
    }

    /// <summary>
    /// Goes back to the preloading scene, which the network error popup can use to retry.
    /// </summary>
    public void ReloadPreLoading()
    {
        AudioManager.Instance.PlaySfx(AudioManager.Instance.SelectSfx);
        Application.LoadLevel("PreLoadingScene");
    }

    /// <summary>
    /// Sends +1 vigor and −5 diamonds as two separate packets. The purchase popup stays open until
    /// a SyncMoney event reaches onSyncMoney.
    /// </summary>
    public void ConfirmPurchaseVigor()
    {
        PacketSyncPlayer sync = new PacketSyncPlayer();
        sync.SetAttr((int)Packet.PacketSyncPlayer.Attrs.ATTR_VIGOR, 1);
        GameManager.Instance.Socket.SendUserAttr(sync);

        PacketSyncMoney moneySync = new PacketSyncMoney();
        moneySync.SetAttr((int)Packet.PacketSyncMoney.MoneyType.MoneyType_Diamond, -5);
        GameManager.Instance.Socket.SendMoneyAttr(moneySync);
    }

    /// <summary>
    /// Checks for at least 20 diamonds before enabling name editing. The deduction is sent only
    /// once the server confirms a new name in onGuildNameHeadPos.
    /// </summary>
    public void ConfirmChangeGuildName()
    {
        Debug.Log("ConfirmChangeGuildName");
        AudioManager.Instance.PlaySfx(AudioManager.Instance.SelectSfx);

        if (GameManager.Instance.Data.UserData.Diamond >= 20)
        {
            View.PopupBeforeEditGuildName.gameObject.SetActive(false);
            View.PopupEditGuild.GetComponent<PopupEditGuild>().EnableEditName();
        }
        else
        {
            View.PopupLackOfDiamond.GetComponent<PopupWidget>().Show("抱歉", "您的宝石不足20无法修改学团名称！");
        }
    }

    /// <summary>
    /// Test helper that shows the rank title popup with the value 10.
    /// </summary>
    public void TestRank()
    {
       View.RankTitle.GetComponent<PopupRankTitle>().Show(10);
    }
}
