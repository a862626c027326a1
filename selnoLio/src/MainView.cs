/*
 * Holds scene references for the main screen, assigned in the Unity Inspector; it has no logic of
 * its own, and other components read these fields to show, hide or fill panels and popups.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;


public class MainView : MonoBehaviour
{
    /// <summary>
    /// Header only groups fields under captions in the Inspector. Each field shows under the
    /// nearest Header above it, so EducationSetting appears under AreaPopup and the item detail,
    /// notice and mail views appear under Reaction.
    /// </summary>
    [Header("User")]
    public GameObject User;
    public GameObject PanelGold;
    public Text Gold;
    public GameObject PanelDiamond;
    public Text Diamond;
    public GameObject PanelVigor;
    public GameObject Vigor;
    /// <summary>
    /// OnlinePicture is the same component that MatchCard and MatchDetailWidget fill from a URL
    /// through InitOnlinePicture.
    /// </summary>
    public OnlinePicture Avatar;
    public Text NickName;
    public Text MelmeLinID;
    public GameObject Mail;

    [Header("Setting")]
    public GameObject Settings;
    public GameObject Sound;
    /// <summary>
    /// Two sprites for the states of the Sound control. This class never swaps them itself.
    /// </summary>
    public Sprite SoundOn;
    public Sprite SoundOff;
    public GameObject Exit;

    [Header("MatchView")]
    public GameObject SpecialActivityButtons;
    public GameObject MatchListView;
    public GameObject MatchDetailView;
    public GameObject ArenaMatchMatingView;
    public GameObject AnnouncementView;
   
    [Header("Guild")]
    public GameObject Guild;

    [Header("Main")]
    public GameObject Main;

    [Header("CommonPopup")]
    public GameObject PopupBeforeEnterGuild;
    public GameObject PopupConfirmEnterGuild;
    public GameObject PopupConfirmLeaveGuild;
    public GameObject PopupCreateGuild;
    public GameObject PopupGuildCode;
    public GameObject PopupEditGuild;
    public GameObject PopupGuildIcon;
    public GameObject PopupMemberOperation;
    public GameObject PopupUnOpen;
    public GameObject PopupExit;

    [Header("AreaPopup")]
    public GameObject PopupBeforeCreateGuild;
    public GameObject PopupLackOfDiamond;
    public GameObject PopupBeforeLeaveGuild;
    public GameObject PopupBeforeDissmissGuild;
    public GameObject PopupBeforeEditGuildName;
    public GameObject PopupNetworkError;
    public GameObject PopupPurchaseVigor;

  

    public EducationSetting EducationSetting;

    [Header("Reaction")]
    public GameObject WareHouseView;
    public GameObject WebView;

    public GameObject PopupItemDetailView;
    public GameObject PopupNoticeView;

    public GameObject MailView;

    [Header("UserInfoView")]
    public UserInfoView UserInfoView;

    [Header("areaSetting")]
    public AreaWidget AreaSetting;

    [Header("gradeSetting")]
    public GradeWidget GradeSetting;

    [Header("NickNameSettings")]
    public NickNameSetting NickNameSetting;

    [Header("MissionView")]
    public MissionView MissionView;

    /// <summary>
    /// EntryCodeView and the four popup components after it all show under this caption in the
    /// Inspector.
    /// </summary>
    [Header("EntryMatch")]
    public GameObject EntryCodeView;

    public PopupTournamentTotalRank TotalRank;

    public PopupEnterMatch EnterMatch;

    public PopupEntryMatch EntryMatch;

    public PopupRankTitle RankTitle;
    
}
