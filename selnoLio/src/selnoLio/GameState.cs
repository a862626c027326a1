/*
 * Drives the UI flow from one plain object. Init prepares every dialog, leaves only the first
 * login dialog visible, registers handlers with MsgManager, reads the saved user data and then
 * starts the version check. The version reply sets up the main screen's two layouts (bg and bg2)
 * and either asks for an upgrade or logs in again with the saved login way. Later clicks and
 * network replies arrive as MsgManager messages; most handlers show or hide a dialog, or send a
 * request through the HTTP client whose answer comes back as another message. User values are
 * shared through GameDataPool.s_ud and UserDataManager.Instance.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections;
using System.Collections.Generic;

using LitJson;

namespace selnoLio
{
    /// <summary>
    /// Not a MonoBehaviour, so it cannot run coroutines itself; GetVersionInfo borrows
    /// GameDoor.Instance for that, and Update only does work when an outside caller invokes it.
    /// </summary>
    public class GameState
    {
        /// <summary>
        /// Looked up by scene path in Init; stays null until then, which is why GetPlatFormHelper
        /// checks for null.
        /// </summary>
        UnityEngine.GameObject m_platformHelper;

        /// <summary>
        /// The four login dialogs form a small navigation graph: first leads to second, second
        /// leads to register, and third is reached only through OnGotoSignUp; each return handler
        /// hides one and shows the previous.
        /// </summary>
        dlg_first m_loginFirst = new dlg_first();
        dlg_second m_loginSecond = new dlg_second();
        dlg_third m_loginThird = new dlg_third();
        dlg_register m_loginRegister = new dlg_register();
        dlg_show m_showDlg = new dlg_show();

        dlg_main m_mainDlg = new dlg_main();

        dlg_choujiang m_choujiang = new dlg_choujiang();
        dlg_goumaiqudao m_goumaiqudao = new dlg_goumaiqudao();
        dlg_zhifujiesuo m_zhifujiesuo = new dlg_zhifujiesuo();
        dlg_zhifujieguo m_zhifujieguo = new dlg_zhifujieguo();
        dlg_jiangpingbao m_dlgJiangpingBao = new dlg_jiangpingbao();
        dlg_gonggao m_dlggonggao = new dlg_gonggao();
        
        /// <summary>
        /// Taken from a singleton rather than created here, so this field and any other user of
        /// dlg_guide.Instance share one object.
        /// </summary>
        dlg_guide m_guide = dlg_guide.Instance;

        dlg_youjixinxi m_youjixinxi = new dlg_youjixinxi();
        dlg_lingqujiangpin m_lingqujiangpin = new dlg_lingqujiangpin();

        dlg_duihuanma m_duihuanma = new dlg_duihuanma();

        /// <summary>
        /// Created in Init, not at construction, unlike most dialog fields above; calling any
        /// handler that touches it before Init would fail on null.
        /// </summary>
        GameList m_gameList;
        /// <summary>
        /// Created in Init with a back reference to this object, so it can call back into the same
        /// GameState.
        /// </summary>
        lianxisai m_lxs;

        zhengshisai m_zss;

        /// <summary>
        /// Counts version-check timeouts. Set to 0 only by Init, so across retries within one run
        /// the second timeout shows the error box instead of retrying again.
        /// </summary>
        public int m_getVersionTimes;
        /// <summary>
        /// Public because GetVersionInfoTimer reads it through GameMain.GetGameClient();
        /// GetVersionInfo clears it before each request, and the timer stops quietly if it is true
        /// when the wait ends.
        /// </summary>
        public bool m_hasGetVersion;

        public GameState()
        {
        }
        /// <summary>
        /// Returns null when Init has not run or the scene path was not found; otherwise returns
        /// the PlatformHelper component, which may itself be null if the object lacks one.
        /// </summary>
        public PlatformHelper GetPlatFormHelper()
        {
            if (null == m_platformHelper)
                return null;
            else
                return m_platformHelper.GetComponent<PlatformHelper>();
        }
        /// <summary>
        /// Loads the scene at build index 0. OnDealWithConnectFailure calls this after the second
        /// version-check timeout.
        /// </summary>
        public void ReInitGame()
        {
            UnityEngine.Debug.Log("ReinitGame");
            UnityEngine.SceneManagement.SceneManager.LoadScene(0);
        }
        /// <summary>
        /// Only closes the waiting dialog; the login dialogs stay where they were, so the user can
        /// try again.
        /// </summary>
        public void OnReg_WX_QQ_Failed()
        {
            dlg_wating.Instance.ShowWatingDlg(false, "等待：正在验证版本...");
        }
        public void OnLoginFailed()
        {
            dlg_wating.Instance.ShowWatingDlg(false, "等待：正在验证版本...");
        }
        /// <summary>
        /// Order matters: dialogs must exist before handlers can show them, and user data must be
        /// read from local storage before GetVersionInfo, because the version reply picks the
        /// automatic login from s_ud.loginWay, guid, password and head.
        /// </summary>
        public void Init()
        {
            UnityEngine.Debug.Log("Init GameState");
            m_getVersionTimes = 0;
            m_hasGetVersion = false;
            
            m_platformHelper = Helper.GetGameObject("UICanvas/platformHelper");
            UnityEngine.Debug.Log("Finish Init Platform gameobjects");

            // These shared singleton dialogs are set up first and hidden, since later steps,
            // including the version check, use them.
            dlg_msgbox.Instance.Init();
            dlg_msgbox.Instance.Show(false);

            dlg_wating.Instance.Init();
            dlg_wating.Instance.Show(false);

            dlg_tishi.Instance.Init();
            dlg_tishi.Instance.Close();

            // Every dialog gets Init followed by a hide, except m_loginFirst, which is the screen
            // the user starts on.
            m_loginFirst.Init();
            m_loginFirst.Show(true);
            m_loginSecond.Init();
            m_loginSecond.Show(false);
            m_loginThird.Init();
            m_loginThird.Show(false);
            m_loginRegister.Init();
            m_loginRegister.Show(false);
            m_showDlg.Init();
            m_showDlg.Show(false);

            m_mainDlg.Init();
            m_mainDlg.Show(false);
            m_goumaiqudao.Init();
            // The two zeros are the saleId and price arguments, matching the pattern used whenever
            // this dialog is closed.
            m_goumaiqudao.Show(false, 0, 0);
            m_zhifujiesuo.Init();
            m_zhifujiesuo.Close();
            m_choujiang.Init();
            m_choujiang.Show(false);
            m_gameList = new GameList();
            m_gameList.Init();
            m_gameList.Show(false);
            m_dlgJiangpingBao.Init();
            m_dlgJiangpingBao.Show(false);
            m_dlggonggao.Init();
            m_dlggonggao.Show(false);
            m_guide.Init();
            m_guide.Show(false);
            m_zhifujieguo.Init();
            m_zhifujieguo.Show(false, string.Empty, string.Empty, false);
            m_youjixinxi.Init();
            m_youjixinxi.Show(false);
            m_lingqujiangpin.Init();
            m_lingqujiangpin.Show(false);
            m_duihuanma.Init();
            m_duihuanma.Show(false);

            m_lxs = new lianxisai(this);
            m_lxs.Init();

            m_zss = new zhengshisai(this);
            m_zss.Init();

            UnityEngine.Debug.Log("Finish Init Modules");

            //Register Click event
            MsgManager.Register(MSG_TYPE0.CLICK_JOIN_QQ_GROUP,OnClickQQGroupButton);
            MsgManager.Register(MSG_TYPE0.CLICK_ACCOUNT_PASSWORD_LOGIN,OnClickAccountPasswordLogin);
            MsgManager.Register(MSG_TYPE0.CLICK_QQ_LOGIN,OnClickQQLogin);
            MsgManager.Register(MSG_TYPE0.CLICK_WX_LOGIN,OnClickWXLogin);
            MsgManager.Register(MSG_TYPE0.CLICK_REGISTER,OnClickRegister);
            // The generic argument lists must match the handler signatures; the MSG_TYPE0 to
            // MSG_TYPE4 families correspond to handlers taking zero to four arguments.
            MsgManager.Register<string,string>(MSG_TYPE2.ACCOUNT_PASSWORD_LOGIN,OnAccoundPasswordLogin);
            MsgManager.Register(MSG_TYPE0.SECOND_CLICK_REGISTER,OnSecondClickRegister);
            MsgManager.Register(MSG_TYPE0.SECOND_CLICK_RETURN,OnSecondClickReturn);
            MsgManager.Register(MSG_TYPE0.THIRD_CLICK_RETURN,OnThirdClickReturn);
            MsgManager.Register(MSG_TYPE0.REGISTER_CLICK_RETURN,OnRegisterClickReturn);
            MsgManager.Register(MSG_TYPE0.MAIN_SHANGCHUANCAIYI,OnMainShangChuanCaiYi);
            MsgManager.Register(MSG_TYPE0.MAIN_MATCH_RULE,OnMatchRule);
            MsgManager.Register(MSG_TYPE0.MAIN_LIANXISAI,OnClickMainLianxisai);
            MsgManager.Register(MSG_TYPE0.MAIN_ZHENGSHISAI, OnClickMainZhengshisai);
            MsgManager.Register(MSG_TYPE0.MAIN_LIANXISAI_LOADED_RETURN,OnShowGameListDlg);
            MsgManager.Register(MSG_TYPE0.MAIN_CLICK_GUOXUEDALIBAO,OnClickMainGuoxuedalibao);
            MsgManager.Register(MSG_TYPE0.MAIN_CLICK_HUODONGGONGGAO,OnClickMainHuodonggonggao);
            MsgManager.Register(MSG_TYPE0.MAIN_CLICK_HUODONGCHOUJIANG,OnClickMainHuodongchoujiang);
            MsgManager.Register(MSG_TYPE0.GAME_LIST_RETURN,OnClickGameListReturn);
            MsgManager.Register(MSG_TYPE0.LXS_RETURN,OnClickLXSReturn);
            MsgManager.Register(MSG_TYPE0.DLG_SHOW_CLICK_SURE,OnShowDlgClickSure);
            MsgManager.Register(MSG_TYPE0.ADD_MONEY,OnClickAddMoney);
            MsgManager.Register(MSG_TYPE0.ADD_HP,OnClickAddHP);
            MsgManager.Register(MSG_TYPE0.ADD_UNKNOW,OnClickAddUnknow);
            MsgManager.Register<int>(MSG_TYPE1.QUERY_GAME, OnQueryGame);
            MsgManager.Register<int>(MSG_TYPE1.QUERY_JIESUO, OnQueryJieSuo);
            MsgManager.Register(MSG_TYPE0.START_LIANXISAI, OnStartLianXiSai);
            MsgManager.Register(MSG_TYPE0.START_ZHENGSHISAI, OnStartZhengShiSai);
            MsgManager.Register(MSG_TYPE0.ZHIFUJIESUO_CLOSE,OnZhifujiesuoClose);
            // Two different close messages share one handler, so closing either purchase panel
            // simply closes m_zhifujiesuo.
            MsgManager.Register(MSG_TYPE0.TILIGOUMAI_CLOSE,OnZhifujiesuoClose);
            MsgManager.Register<int,int>(MSG_TYPE2.ZHIFUJIESUO_SURE,OnZhifujiesuoSure);
            MsgManager.Register<int>(MSG_TYPE1.TILIGOUMAI_SURE, OnTiligoumaiSure);
            MsgManager.Register<int>(MSG_TYPE1.ZIGEGOUMAI_SURE, OnZigegoumaiSure);
            MsgManager.Register(MSG_TYPE0.GOUMAIQUDAO_CLOSE,OnGoumaiqudaoClose);
            MsgManager.Register<int,int> (MSG_TYPE2.GOUMAIQUDAO_SURE, OnGoumaiqudaoSure);
            MsgManager.Register(MSG_TYPE0.JIANGPINBAO_CLICK_RETURN, OnClickJiangpinbaoReturn);
            MsgManager.Register(MSG_TYPE0.CHOUJIANG_CLICK_RETURN, OnClickChoujiangReturn);
            MsgManager.Register(MSG_TYPE0.GONGGAO_CLICK_RETURN, OnClickGonggaoReturn);
            MsgManager.Register<ItemInfo>(MSG_TYPE1.REWARD_ITEM_CLICK, OnRewardItemClick);
            MsgManager.Register(MSG_TYPE0.SHOW_JIANGPINBAO_CLICK, OnJiangpinbaoClick);
            MsgManager.Register(MSG_TYPE0.QUERY_JIANGPINBAO_DATA_RETURN, OnQueryBagItemsReturn);
            MsgManager.Register(MSG_TYPE0.QUERY_DRAWDEFAULTCONFIG_DATA_RETURN, OnGetDrawDefaultConfig);
            MsgManager.Register<int>(MSG_TYPE1.CHOUJIANG_BUTTON_CLICK, OnClickChoujiangButton);
            MsgManager.Register(MSG_TYPE0.CHOUJIANG_GET_RESULT, OnChoujiangGetResult);
            MsgManager.Register<int>(MSG_TYPE1.CHOUJIANG_RESULT, OnChoujiangResult);
            MsgManager.Register<int>(MSG_TYPE1.TISHI_PROP_CLICK, OnTishiPropClick);
            MsgManager.Register(MSG_TYPE0.TISHI_JIESUOCHENGGGONG_CLICK, OnTishiGoumaitikuClick);
            MsgManager.Register(MSG_TYPE0.TISHI_TILI_CLICK, OnTishiTiliClick);
            MsgManager.Register(MSG_TYPE0.YOUJIXINXI_CLICK_RETURN, OnYoujixinxiClickReturn);
            MsgManager.Register<string,string,string,ItemInfo>(MSG_TYPE4.ON_UPLOAD_YOUJIXINXI, OnUploadYoujixinxi);
            MsgManager.Register(MSG_TYPE0.LINGQUJIANGPIN_CLICK_RETURN, OnLingqujiangpinClickReturn);
            MsgManager.Register(MSG_TYPE0.ADD_ZIGE, OnZiGeGouMai);
            MsgManager.Register(MSG_TYPE0.GET_ZIGE_GOUMAI_INFO_SUCCESS, OnZiGeGouMaiReturn);
            MsgManager.Register(MSG_TYPE0.ZHIFUJIEGUO_RETURN, OnZhiFuJieGuoReturn); 
            MsgManager.Register<ItemInfo>(MSG_TYPE1.REWARD_LINGJIANG_CLICK, OnGetRewardClick);
            MsgManager.Register<LitJson.JsonData,ItemInfo>(MSG_TYPE2.ON_QUERY_ITEM_ADDRESS, OnQueryItemAddress);
            MsgManager.Register(MSG_TYPE0.UPDATE_CHOUJIANGQUAN, OnUpdateChouJiangQuan);
            MsgManager.Register<HttpClient.RES_TYPE, int, HttpClient.REASON>(MSG_TYPE3.CHANGE_RES_NET_RETURN, OnChangeResNetReturn);
            MsgManager.Register<HttpClient.RES_TYPE, int, HttpClient.REASON>(MSG_TYPE3.CHANGE_RES_NET_RETURN_CHOUJIANG, OnChangeResNetReturnChoujiang);
            MsgManager.Register<HttpClient.RES_TYPE>(MSG_TYPE1.REWARD_NET_RETURN, OnRewardNetReturn);
            MsgManager.Register(MSG_TYPE0.CHECK_CODE_SUCCESS, OnChechCodeSuccess);
            MsgManager.Register<LitJson.JsonData>(MSG_TYPE1.GET_ZSMATCH_CONFIG, OnGetZSMatchConfig);
            MsgManager.Register<LitJson.JsonData>(MSG_TYPE1.GET_ZSMATCH_SCORE, OnGetZSMatchScore);

            UnityEngine.Debug.Log("Finish Init GameState");

            // Must come before GetVersionInfo so the saved login way is already loaded when
            // onGetVersionInfo decides whether to log in automatically.
            GameDataPool.s_ud.ReadUserDataFromLocal();
            UnityEngine.Debug.Log("Finish Read GameState");

            GetVersionInfo();
        }
        /// <summary>
        /// Reaches the helper through GameMain.GetGameClient() instead of the local field; both
        /// point at the same object when this GameState is the game client.
        /// </summary>
        void OnClickQQGroupButton()
        {
            UnityEngine.Debug.Log("On Click QQ Group Button");
            UnityEngine.Debug.Log("QQGROUP Key is " + HttpClient.JOIN_QQGROUP_KEY);
            GameMain.GetGameClient().m_platformHelper.GetComponent<PlatformHelper>().JoinQQGroup(HttpClient.JOIN_QQGROUP_KEY);
        }
        /// <summary>
        /// Only switches dialogs; the actual login request is sent by OnAccoundPasswordLogin when
        /// the second dialog posts ACCOUNT_PASSWORD_LOGIN.
        /// </summary>
        void OnClickAccountPasswordLogin()
        {
            m_loginFirst.Show(false);
            m_loginSecond.Show(true);
        }
        void OnClickQQLogin()
        {
            m_platformHelper.GetComponent<PlatformHelper>().LoginQQ();
        }
        void OnClickWXLogin()
        {
            m_platformHelper.GetComponent<PlatformHelper>().LoginWechat();
        }
        void OnClickRegister()
        {
            UnityEngine.Debug.Log("reg btn");
        }
        
        /// <summary>
        /// Sends the request and returns; success comes back through OnLoginSuccess and failure
        /// through OnLoginFailed.
        /// </summary>
        void OnAccoundPasswordLogin(string account, string password)
        {
            GameMain.GetHttpClient().Login(account,password);
        }
        void OnSecondClickRegister()
        {
            m_loginSecond.Show(false);
            m_loginRegister.Show(true);
        }
        void OnSecondClickReturn()
        {
            m_loginSecond.Show(false);
            m_loginFirst.Show(true);
        }
        void OnThirdClickReturn()
        {
            m_loginThird.Show(false);
            m_loginSecond.Show(true);
        }
        void OnRegisterClickReturn()
        {
            m_loginRegister.Show(false);
            m_loginSecond.Show(true);
        }
        /// <summary>
        /// Passes the stored guid and password straight to the platform helper, so both must
        /// already be loaded from local data or from login.
        /// </summary>
        void OnMainShangChuanCaiYi()
        {
            m_platformHelper.GetComponent<PlatformHelper>().ShootFilm(GameDataPool.s_ud.guid,GameDataPool.s_ud.password);
        }
        void OnMatchRule()
        {

        }
        /// <summary>
        /// Shows the waiting dialog while configs load; OnShowGameListDlg closes it when
        /// MAIN_LIANXISAI_LOADED_RETURN arrives.
        /// </summary>
        void OnClickMainLianxisai()
        {
            m_gameList.QueryConfigs();
            dlg_wating.Instance.ShowWatingDlg(true, "正在加载赛题列表...");
        }
        /// <summary>
        /// First gate of the formal match flow: users with videoType 0 get a message box and no
        /// request. Otherwise the config request leads to OnGetZSMatchConfig, then possibly the
        /// code dialog, then OnGetZSMatchScore, which finally opens m_zss.
        /// </summary>
        void OnClickMainZhengshisai()
        {
            UnityEngine.Debug.Log("OnClickMainZhengShisai");
            if (GameDataPool.s_ud.videoType == 0)
            {
                dlg_msgbox.Instance.ShowMsgBox(false, "用户没有参加视频上传，无法参加正式测评", null, 0);
                return;
            }
            else
            {
                GameMain.GetHttpClient().GetZSMatchConfigData();
            }
        }
        /// <summary>
        /// Second gate: with buy_book 0 the m_duihuanma dialog opens instead, and
        /// OnChechCodeSuccess later resumes the flow by sending the same score request.
        /// </summary>
        public void OnGetZSMatchConfig(LitJson.JsonData data) 
        {
            GameListConfig.Instance.UnmarshalZSMatches(data);

            if (GameDataPool.s_ud.buy_book == 0)
            {
                m_duihuanma.Show(true);
                return;
            }
            else
            {
                // Picks the config whose video type matches the user's, so UnmarshalZSMatches must
                // have loaded one for that videoType or the .id access fails.
                GameMain.GetHttpClient().GetZSMatchMyScore(GameListConfig.Instance.GetZSMatchConfigByVideoType(GameDataPool.s_ud.videoType).id);
            }
            
        }
        /// <summary>
        /// Hides the main dialog and the waiting dialog and shows the game list;
        /// OnClickGameListReturn reverses the swap.
        /// </summary>
        void OnShowGameListDlg()
        {
            dlg_wating.Instance.Show(false);
            m_mainDlg.Show(false);
            m_gameList.Show(true);
        }
        /// <summary>
        /// Appends the numeric user id as a query parameter, e.g. a prize_url of P and an id of 42
        /// open P?uid=42. onGetVersionInfo hides this button when prize_url is empty.
        /// </summary>
        void OnClickMainGuoxuedalibao()
        {
            UnityEngine.Application.OpenURL(UserDataManager.Instance.m_prize_url + "?uid=" + GameDataPool.s_ud.id.ToString());
        }
        void OnRewardItemClick(ItemInfo item)
        {
            m_dlgJiangpingBao.ShowItem(item);
        }
        /// <summary>
        /// Item type 1 opens the local display dialog; type 2 first asks the server for the stored
        /// postal address and continues in OnQueryItemAddress; any other type does nothing.
        /// </summary>
        void OnGetRewardClick(ItemInfo item)
        {
            UnityEngine.Debug.Log("OnGetRewardClick");
            if (1 == item.type)
            {
                m_lingqujiangpin.ShowDisplay(item);
                m_lingqujiangpin.Show(true);
            }
            else if (2 == item.type)
            {
                GameMain.m_httpClient.QueryItemAddress(item);
            }
        }
        /// <summary>
        /// hasStuffid decides the mode: false opens the editable form prefilled with whatever
        /// address fields came back, true opens the read-only display with item.info.
        /// </summary>
        void OnQueryItemAddress(LitJson.JsonData data,ItemInfo item)
        {
            UnityEngine.Debug.Log("OnQueryItemAddress");
            bool hasStuffid = (bool)data["hasStuffid"];

            string name = GameDataPool.GetStringJsonData(data["address"], "name");
            string phoneNum = GameDataPool.GetStringJsonData(data["address"], "phone");
            string address = GameDataPool.GetStringJsonData(data["address"], "address");

            m_youjixinxi.Show(true);
            if (!hasStuffid)
            {
                m_youjixinxi.ShowInput(name, phoneNum, address, item);
            }
            else
            {
                m_youjixinxi.ShowDisplay(name, phoneNum, address, item.info);
            }
        }
        void OnYoujixinxiClickReturn()
        {
            m_youjixinxi.Show(false);
        }
        /// <summary>
        /// After an upload the same dialog switches to read-only display with the values just
        /// entered, without another query.
        /// </summary>
        void OnUploadYoujixinxi(string name, string phoneNum, string address, ItemInfo item)
        {
            m_youjixinxi.ShowDisplay(name, phoneNum, address, item.info);
        }
        void OnLingqujiangpinClickReturn()
        {
            m_lingqujiangpin.Show(false);
        }
        /// <summary>
        /// The bag dialog only opens once QUERY_JIANGPINBAO_DATA_RETURN triggers
        /// OnQueryBagItemsReturn, which loads the fetched data before showing it.
        /// </summary>
        void OnJiangpinbaoClick()
        {
            GameMain.m_httpClient.QueryBagItems();
        }
        void OnQueryBagItemsReturn()
        {
            m_dlgJiangpingBao.InitData();
            m_dlgJiangpingBao.Show(true);
        }

        void OnClickJiangpinbaoReturn()
        {
            m_dlgJiangpingBao.Show(false);
        }
        void OnClickMainHuodonggonggao()
        {
            m_dlggonggao.Show(true);
        }
        void OnClickGonggaoReturn()
        {
            m_dlggonggao.Show(false);
        }
        /// <summary>
        /// Draw items are cached in UserDataManager: once the list is non-empty the dialog opens
        /// directly, otherwise the default config is requested and its reply message leads to
        /// OnGetDrawDefaultConfig.
        /// </summary>
        void OnClickMainHuodongchoujiang()
        {
            if (0 < UserDataManager.Instance.m_drawItems.Count)
            {
                OnGetDrawDefaultConfig();
                return;
            }
            GameMain.m_httpClient.QueryDefaultDrawConfig();
        }
        /// <summary>
        /// InitData must run before Show so the dialog renders the current draw items.
        /// </summary>
        void OnGetDrawDefaultConfig()
        {
            m_choujiang.InitData();
            m_choujiang.Show(true);
        }
        void OnClickChoujiangReturn()
        {
            m_choujiang.Show(false);
        }
        /// <summary>
        /// Sends the cached draw version with the chosen draw kind; the server's answer arrives
        /// later as CHOUJIANG_GET_RESULT and then CHOUJIANG_RESULT.
        /// </summary>
        void OnClickChoujiangButton(int typeValue)
        {
            GameMain.m_httpClient.QueryDraw(UserDataManager.Instance.m_drawVersion, typeValue);
        }
        void OnChoujiangGetResult()
        {
            m_choujiang.Start();
        }
        /// <summary>
        /// Opens the notice dialog in PROP mode carrying the result index; clicking it posts
        /// TISHI_PROP_CLICK with that index, handled by OnTishiPropClick.
        /// </summary>
        void OnChoujiangResult(int param)
        {
            dlg_tishi.Instance.DoModel(dlg_tishi.STATE_TYPE.PROP, param, 0, 0, 0);
        }
        /// <summary>
        /// After a successful unlock the configs are fetched again so the game list reflects the
        /// new state, and both purchase dialogs are closed.
        /// </summary>
        void OnTishiGoumaitikuClick()
        {
            m_gameList.QueryConfigs();
            m_goumaiqudao.Show(false, 0, 0);
            m_zhifujiesuo.Close();
        }
        /// <summary>
        /// Refreshes the HP data shown in the main dialog after a stamina purchase, then closes the
        /// purchase dialog.
        /// </summary>
        void OnTishiTiliClick()
        {
            m_mainDlg.UpdateHPData();
            m_zhifujiesuo.Close();
        }
        void OnClickGameListReturn()
        {
            m_mainDlg.Show(true);
            m_gameList.Show(false);
        }
        /// <summary>
        /// The second argument 0 is the index passed on hide; OnQueryGame passes the real index
        /// when showing.
        /// </summary>
        void OnClickLXSReturn()
        {
            m_lxs.Show(false, 0);
            m_gameList.Show(true);
        }
        /// <summary>
        /// Each call clears m_hasGetVersion, sends a new request and starts its own two-second
        /// watchdog, so a retry from the timer starts a fresh watchdog as well.
        /// </summary>
        void GetVersionInfo()
        {
            dlg_wating.Instance.ShowWatingDlg(true,"正在校验版本...");

            m_hasGetVersion = false;

            GameMain.GetHttpClient().GetVersionInfo();

            // StartCoroutine needs a MonoBehaviour, which GameState is not, so the coroutine runs
            // on GameDoor.Instance.
            GameDoor.Instance.StartCoroutine(GetVersionInfoTimer());
        }
        /// <summary>
        /// Timeline when no reply arrives: request at 0 s, first timeout at 2 s retries and sets
        /// the count to 1, second timeout at 4 s shows the error box whose confirm reloads the
        /// scene. With the count at 2 or more it ends without action.
        /// </summary>
        IEnumerator GetVersionInfoTimer()
        {          
            UnityEngine.Debug.Log("GetVersionInfoTimer m_getVersionTimes is" + m_getVersionTimes);
            yield return new WaitForSeconds(2.0f);

            // A reply that arrives within the two seconds is detected only through
            // m_hasGetVersion.
            if (GameMain.GetGameClient().m_hasGetVersion)
            {
                yield break;
            }
            else
            {
                if (0 == GameMain.GetGameClient().m_getVersionTimes)
                {
                    UnityEngine.Debug.Log("GetVersionInfo 网络连接超时一次，重新连接");
                    GameMain.GetGameClient().m_getVersionTimes++;
                    GameMain.GetGameClient().GetVersionInfo();
                }
                else if (1 == GameMain.GetGameClient().m_getVersionTimes)
                {
                    UnityEngine.Debug.Log("GetVersionInfo 网络连接超时两次，重启游戏");
                    dlg_msgbox.Instance.ShowMsgErrorBox(false, "您的设备网络状态不佳\n请点击确定重试", "连接超时", OnDealWithConnectFailure,0);
                }
            }
        }
        /// <summary>
        /// Callback for the connection error box; the int argument is the value supplied when the
        /// box was opened and is not used here.
        /// </summary>
        void OnDealWithConnectFailure(int param)
        {
            GameMain.GetGameClient().ReInitGame();
        }

        /// <summary>
        /// Applies the server's settings before deciding on upgrade or automatic login. The
        /// version, url, help_url and message fields are cast directly, while optional fields are
        /// checked with Keys.Contains first.
        /// </summary>
        public void onGetVersionInfo(LitJson.JsonData versionData)
        {
            string onlineVersion       = (string)versionData["version"];
            string dowloadUrl          = (string)versionData["url"];
            string dowloadHelpUrl      = (string)versionData["help_url"];
            string message             = (string)versionData["message"];

            // The formal match section is initialised only when zhengshiceping equals 1;
            // shipinopen then selects the argument. When zhengshiceping is missing or different,
            // InitZhengShiSai is not called at all.
            if (versionData.Keys.Contains("zhengshiceping") && 1 == (int)versionData["zhengshiceping"])
            {
                if (versionData.Keys.Contains("shipinopen") && 1 == (int)versionData["shipinopen"])
                {
                    m_mainDlg.InitZhengShiSai(true);
                }
                else
                {
                    m_mainDlg.InitZhengShiSai(false);
                }
            }
            if (versionData.Keys.Contains("zscpimg"))
            {
                GameDataPool.s_ud.zscpImgUrl = (string)versionData["zscpimg"];
                UnityEngine.Debug.Log("GetVersionInfo zscpimg is " + GameDataPool.s_ud.zscpImgUrl);
            }
            // The WeChat login button is shown only for weixin equal to 1; a missing key hides it.
            if (versionData.Keys.Contains("weixin") && 1 == (int)versionData["weixin"])
            {
                Helper.GetGameObject("UICanvas/dlgloginfirst/bg/ButtonWechat").SetActive(true);
            }
            else
            {
                Helper.GetGameObject("UICanvas/dlgloginfirst/bg/ButtonWechat").SetActive(false);
            }
            // When zhengshiceping is 1 the main dialog's bg2 layout is targeted, otherwise bg; the
            // same choice repeats for the Website button below.
            if (versionData.Keys.Contains("rule_url"))
            {
                GameObject RuleObj;
                if (versionData.Keys.Contains("zhengshiceping") && 1 == (int)versionData["zhengshiceping"])
                {
                    RuleObj = Helper.GetGameObject("UICanvas/dlguimain/bg2/Group_Bottom/Rule");
                }
                else
                {
                    RuleObj = Helper.GetGameObject("UICanvas/dlguimain/bg/Group_Bottom/Rule");
                }


                Button RuleButton = RuleObj.GetComponent<Button>();
                // Clearing listeners first keeps a repeated version reply from stacking several
                // click handlers on the same button.
                RuleButton.onClick.RemoveAllListeners();
                // The delegate captures versionData, so rule_url is read from the reply at click
                // time.
                RuleButton.onClick.AddListener(delegate()
                {
                    UnityEngine.Application.OpenURL((string)versionData["rule_url"]);
                });
            }
            else
            {
                // Without rule_url the button still gets a handler, one that shows a message box
                // instead of opening a page.
                GameObject RuleObj;
                if (versionData.Keys.Contains("zhengshiceping") && 1 == (int)versionData["zhengshiceping"])
                {
                    RuleObj = Helper.GetGameObject("UICanvas/dlguimain/bg2/Group_Bottom/Rule");
                }
                else
                {
                    RuleObj = Helper.GetGameObject("UICanvas/dlguimain/bg/Group_Bottom/Rule");
                }

                Button RuleButton = RuleObj.GetComponent<Button>();
                RuleButton.onClick.RemoveAllListeners();
                RuleButton.onClick.AddListener(delegate()
                {
                    dlg_msgbox.Instance.ShowMsgBox(false, "竞赛规则 还未开放 ", null, 0);
                });
            }

            // GetStringJsonData is used here rather than a direct cast; an empty or missing value
            // hides the m_guoxuedalibao button that OnClickMainGuoxuedalibao would otherwise use.
            UserDataManager.Instance.m_prize_url = GameDataPool.GetStringJsonData(versionData, "prize_url");
            if (string.IsNullOrEmpty(UserDataManager.Instance.m_prize_url))
            {
                m_mainDlg.m_guoxuedalibao.SetActive(false);
            }

            if (versionData.Keys.Contains("web_url"))
            {
                GameObject WebSiteObj;
                if (versionData.Keys.Contains("zhengshiceping") && 1 == (int)versionData["zhengshiceping"])
                {
                    WebSiteObj = Helper.GetGameObject("UICanvas/dlguimain/bg2/Group_Bottom/Website");
                }
                else
                {
                    WebSiteObj = Helper.GetGameObject("UICanvas/dlguimain/bg/Group_Bottom/Website");
                }
                Button WebSiteButton = WebSiteObj.GetComponent<Button>();
                WebSiteButton.onClick.RemoveAllListeners();
                WebSiteButton.onClick.AddListener(delegate()
                {
                    UnityEngine.Application.OpenURL((string)versionData["web_url"]);
                });
            }
            else
            {
                // Without web_url the Website button opens a fixed address instead of one from the
                // reply.
                GameObject WebSiteObj;
                if (versionData.Keys.Contains("zhengshiceping") && 1 == (int)versionData["zhengshiceping"])
                {
                    WebSiteObj = Helper.GetGameObject("UICanvas/dlguimain/bg2/Group_Bottom/Website");
                }
                else
                {
                    WebSiteObj = Helper.GetGameObject("UICanvas/dlguimain/bg/Group_Bottom/Website");
                }

                Button WebSiteButton = WebSiteObj.GetComponent<Button>();
                WebSiteButton.onClick.RemoveAllListeners();
                WebSiteButton.onClick.AddListener(delegate()
                {
                    UnityEngine.Application.OpenURL("http://www.portal.example");
                });
            }

            // Activities are parsed only when present; otherwise UserDataManager keeps whatever it
            // already held.
            if (versionData.Keys.Contains("activity"))
            {
                UserDataManager.Instance.UnmarshalActivitys(versionData["activity"]);
            }
            

            // Add Option. For the old version, upgrade directly.
            if (CheckIsNeedUpdate(onlineVersion))
            {
                UnityEngine.Debug.Log("Need Update");
                // On an upgrade the waiting dialog is closed and no automatic login is attempted;
                // the update box gets the message and both download addresses.
                dlg_wating.Instance.ShowWatingDlg(false,"等待：正在验证版本...");
                dlg_msgbox.Instance.ShowMsgUpdateBox(message,
                    dowloadUrl, dowloadHelpUrl);
            }
            else
            {
                // Checked in this order, an empty head stops automatic login even for login ways 1
                // to 3. Way 1 logs in with guid and password, ways 2 and 3 re-register with the
                // saved unionId, nickname, head and sex.
                if (GameDataPool.s_ud.loginWay == 0 || GameDataPool.s_ud.head == string.Empty)
                {
                    dlg_wating.Instance.ShowWatingDlg(false, "等待：正在验证版本...");
                }
                else if (GameDataPool.s_ud.loginWay == 1)
                {
                    dlg_wating.Instance.ShowWatingDlg(true, "正在为您登录...");
                    GameMain.GetHttpClient().Login(GameDataPool.s_ud.guid, GameDataPool.s_ud.password);
                }
                else if (GameDataPool.s_ud.loginWay == 2)
                {
                    dlg_wating.Instance.ShowWatingDlg(true, "正在为您登录...");
                    GameMain.GetHttpClient().QQ_Reg(GameDataPool.s_ud.unionId, GameDataPool.s_ud.nickname, GameDataPool.s_ud.head, GameDataPool.s_ud.sex.ToString());
                }
                else if (GameDataPool.s_ud.loginWay == 3)
                {
                    dlg_wating.Instance.ShowWatingDlg(true, "正在为您登录...");
                    GameMain.GetHttpClient().WX_Reg(GameDataPool.s_ud.unionId, GameDataPool.s_ud.nickname, GameDataPool.s_ud.head, GameDataPool.s_ud.sex.ToString());
                }
            }
        }
        /// <summary>
        /// Forwards the call to m_choujiang.Update; nothing happens unless an outside caller
        /// invokes this method.
        /// </summary>
        public void Update()
        {
            if (null != m_choujiang)
            {
                m_choujiang.Update();
            }
        }
        /// <summary>
        /// Compares major, minor and patch as integers, so 1.10.0 is newer than 1.9.9. Example:
        /// local 1.2.3 and online 1.3.0 give equal majors and 3 greater than 2, hence true; online
        /// 1.2.3 gives false. Both strings need at least three numeric dot-separated parts or Split
        /// and int.Parse throw.
        /// </summary>
        public bool CheckIsNeedUpdate(string onlineVersionStr)
        {
            string[] localVersionArry = GameMain.VERSION_INFO.Split('.');
            string[] onlineVersionArry = onlineVersionStr.Split('.');
            int localV_1 = int.Parse(localVersionArry[0]);
            int localV_2 = int.Parse(localVersionArry[1]);
            int localV_3 = int.Parse(localVersionArry[2]);
            UnityEngine.Debug.Log("localVersion:"+localV_1.ToString()+" . "+localV_2.ToString()+" . "+localV_3.ToString());
            int onlineV_1 = int.Parse(onlineVersionArry[0]);
            int onlineV_2 = int.Parse(onlineVersionArry[1]);
            int onlineV_3 = int.Parse(onlineVersionArry[2]);
            UnityEngine.Debug.Log("onlineVersion:" + onlineV_1.ToString() + " . " + onlineV_2.ToString() + " . " + onlineV_3.ToString());
            // A lower later part never overrides a higher earlier one: online 2.0.0 against local
            // 1.9.9 returns true at the first test.
            if (onlineV_1 > localV_1)
            {
                return true;
            }
            else
            {
                if (onlineV_1 == localV_1)
                {
                    if (onlineV_2 > localV_2)
                    {
                        return true;
                    }
                    else
                    {
                        if (onlineV_2 == localV_2)
                        {
                            if (onlineV_3 > localV_3)
                            {
                                return true;
                            }
                        }
                    }
                }
            }
            // Reached when online is equal to or older than local in every compared part.
            return false;
        }
        /// <summary>
        /// Saves the user data first, then waits for the QQ group key; the main dialog only appears
        /// in OnGetQQGroupKey, after that second reply.
        /// </summary>
        public void OnLoginSuccess()
        {
            UnityEngine.Debug.Log("OnLoginSuccess");
            GameDataPool.s_ud.SaveUserDataToLocal();

            GameMain.GetHttpClient().GetQQGroupKey();
        }
        /// <summary>
        /// Hides all four login dialogs and shows the main dialog, then fills both the bg and bg2
        /// layouts with name and head icon, since either layout may be visible.
        /// </summary>
        public void OnGetQQGroupKey()
        {
            dlg_wating.Instance.ShowWatingDlg(false, "等待：正在验证版本...");
            m_loginFirst.Show(false);
            m_loginSecond.Show(false);
            m_loginThird.Show(false);
            m_loginRegister.Show(false);
            m_mainDlg.Show(true);


            // m_overdue acts as a one-shot flag: the first time it is false the show dialog opens
            // and true is saved locally, so later logins skip it.
            if (false == GameDataPool.s_ud.m_overdue)
            {
                GameDataPool.s_ud.m_overdue = true; ;
                m_showDlg.Show(true);
                GameDataPool.s_ud.SaveUserDataToLocal();
            }

            // A non-zero is_show displays the server message stored in s_ud.message.
            if (0 != GameDataPool.s_ud.is_show)
            {
                dlg_msgbox.Instance.ShowMsgBox(false, GameDataPool.s_ud.message, null, 0);
            }

            GameObject realNameObj = Helper.GetGameObject("UICanvas/dlguimain").transform.Find("bg/Group_Head/Text_Name").gameObject;
            Text realNameText = realNameObj.GetComponent<Text>();
            UnityEngine.Debug.Log("OnLoginSuccess realname is "+GameDataPool.s_ud.realName);
            realNameText.text = GameDataPool.s_ud.realName;
            Text realNameText2 = Helper.GetGameObject("UICanvas/dlguimain").transform.Find("bg2/Group_Head/Text_Name").GetComponent<Text>();
            realNameText2.text = GameDataPool.s_ud.realName;

            GameObject headIconObj = Helper.GetGameObject("UICanvas/dlguimain").transform.Find("bg/Group_Head/Icon").gameObject;
            InitOnlinePicture(GameDataPool.s_ud.head, headIconObj);
            UnityEngine.Debug.Log("HeadIcon url is "+GameDataPool.s_ud.head);

            GameObject headIconObj2 = Helper.GetGameObject("UICanvas/dlguimain").transform.Find("bg2/Group_Head/Icon").gameObject;
            InitOnlinePicture(GameDataPool.s_ud.head, headIconObj2);

            // Role 1 shows the add-HP buttons and role 2 hides them; other roles leave the buttons
            // as they were.
            if (1 == GameDataPool.s_ud.role)
            {
                this.ShowAddHpButton(true);
            }
            else if (2 == GameDataPool.s_ud.role)
            {
                this.ShowAddHpButton(false);
            }
            m_mainDlg.UpdateZhengshisai();
        }
        
        /// <summary>
        /// Writes the same string to the counter text in every dialog that shows money, including
        /// both main layouts, so all stay in step.
        /// </summary>
        public void UpdateGoldText()
        {
            string goldCount = GameDataPool.s_ud.Money.ToString();
            Helper.GetComponentType<Text>("UICanvas/dlgzhengshisai/bg/text_1").text = goldCount;
            Helper.GetComponentType<Text>("UICanvas/dlgchoujiang/bg/text_1").text = goldCount;
            Helper.GetComponentType<Text>("UICanvas/dlgsaishilibiao/text_1").text = goldCount;
            Helper.GetComponentType<Text>("UICanvas/dlgjiangpingbao/text_1").text = goldCount;
            Helper.GetComponentType<Text>("UICanvas/dlglianxisai/bg/text_1").text = goldCount;
            Helper.GetGameObject("UICanvas/dlguimain").transform.Find("bg/text_1").GetComponent<Text>().text = goldCount;
            Helper.GetGameObject("UICanvas/dlguimain").transform.Find("bg2/text_1").GetComponent<Text>().text = goldCount;
        }
        /// <summary>
        /// Same pattern as UpdateGoldText, for s_ud.hp and the text_2 counters.
        /// </summary>
        public void UpdateHpText()
        {
            string hpCount = GameDataPool.s_ud.hp.ToString();
            Helper.GetComponentType<Text>("UICanvas/dlgzhengshisai/bg/text_2").text = hpCount;
            Helper.GetComponentType<Text>("UICanvas/dlgchoujiang/bg/text_2").text = hpCount;
            Helper.GetComponentType<Text>("UICanvas/dlgsaishilibiao/text_2").text = hpCount;
            Helper.GetComponentType<Text>("UICanvas/dlgjiangpingbao/text_2").text = hpCount;
            Helper.GetComponentType<Text>("UICanvas/dlglianxisai/bg/text_2").text = hpCount;
            Helper.GetGameObject("UICanvas/dlguimain").transform.Find("bg/text_2").GetComponent<Text>().text = hpCount;
            Helper.GetGameObject("UICanvas/dlguimain").transform.Find("bg2/text_2").GetComponent<Text>().text = hpCount;
        }
        /// <summary>
        /// Writes ticket_match to the text_3 counters and also to text_jihui in the formal match
        /// dialog.
        /// </summary>
        public void UpdateZigeText()
        {
            string zigeCount = GameDataPool.s_ud.ticket_match.ToString();
            Helper.GetComponentType<Text>("UICanvas/dlgzhengshisai/bg/text_jihui").text = zigeCount;
            Helper.GetComponentType<Text>("UICanvas/dlgzhengshisai/bg/text_3").text = zigeCount;
            Helper.GetComponentType<Text>("UICanvas/dlgchoujiang/bg/text_3").text = zigeCount;
            Helper.GetComponentType<Text>("UICanvas/dlgsaishilibiao/text_3").text = zigeCount;
            Helper.GetComponentType<Text>("UICanvas/dlgjiangpingbao/text_3").text = zigeCount;
            Helper.GetComponentType<Text>("UICanvas/dlglianxisai/bg/text_3").text = zigeCount;
            Helper.GetGameObject("UICanvas/dlguimain").transform.Find("bg/text_3").GetComponent<Text>().text = zigeCount;
            Helper.GetGameObject("UICanvas/dlguimain").transform.Find("bg2/text_3").GetComponent<Text>().text = zigeCount;
        }
        /// <summary>
        /// Toggles every btn_2 together so the add-HP entry point is consistent across dialogs.
        /// </summary>
        public void ShowAddHpButton(bool show)
        {
            GameObject btn2 = Helper.GetGameObject("UICanvas/dlgchoujiang/bg/btn_2");
            btn2.SetActive(show);
            btn2 = Helper.GetGameObject("UICanvas/dlgsaishilibiao/btn_2");
            btn2.SetActive(show);
            btn2 = Helper.GetGameObject("UICanvas/dlgjiangpingbao/btn_2");
            btn2.SetActive(show);
            btn2 = Helper.GetGameObject("UICanvas/dlguimain").transform.Find("bg/btn_2").gameObject;
            btn2.SetActive(show);
            btn2 = Helper.GetGameObject("UICanvas/dlguimain").transform.Find("bg2/btn_2").gameObject;
            btn2.SetActive(show);
            btn2 = Helper.GetGameObject("UICanvas/dlglianxisai/bg/btn_2");
            btn2.SetActive(show);
            btn2 = Helper.GetGameObject("UICanvas/dlgzhengshisai/bg/btn_2");
            btn2.SetActive(show);
        }
        /// <summary>
        /// Toggles every btn_3 together, like ShowAddHpButton.
        /// </summary>
        public void ShowAddZigeButton(bool show)
        {
            GameObject btn2 = Helper.GetGameObject("UICanvas/dlgchoujiang/bg/btn_3");
            btn2.SetActive(show);
            btn2 = Helper.GetGameObject("UICanvas/dlgsaishilibiao/btn_3");
            btn2.SetActive(show);
            btn2 = Helper.GetGameObject("UICanvas/dlgjiangpingbao/btn_3");
            btn2.SetActive(show);
            btn2 = Helper.GetGameObject("UICanvas/dlguimain/bg/btn_3");
            btn2.SetActive(show);
            btn2 = Helper.GetGameObject("UICanvas/dlguimain/bg2/btn_3");
            btn2.SetActive(show);
            btn2 = Helper.GetGameObject("UICanvas/dlglianxisai/bg/btn_3");
            btn2.SetActive(show);
            btn2 = Helper.GetGameObject("UICanvas/dlgzhengshisai/bg/btn_3");
            btn2.SetActive(show);
        }
        /// <summary>
        /// Closes both purchase dialogs; no order query is made because no payment was completed.
        /// </summary>
        public void OnPayWechatCanceled()
        {
            m_zhifujiesuo.Close();
            m_goumaiqudao.Show(false, 0, 0);
        }
        /// <summary>
        /// The counter must be reset before the first query, because OnGetResultOfPay uses it to
        /// cap the repeated queries for this order.
        /// </summary>
        public void OnPayWechat(string orderid)
        {
            m_zhifujiesuo.Close();
            m_goumaiqudao.Show(false, 0, 0);
            m_zhifujieguo.Show(true, "支付查询中", "正在查询支付结果，请稍候......", false);
            
            m_getOrderStateTimes = 0;
            GetResultOfPay(orderid);
        }
        /// <summary>
        /// Number of repeated order-state queries made for the current order; reset by OnPayWechat.
        /// </summary>
        int m_getOrderStateTimes;
        /// <summary>
        /// Only sends the request; the answer is expected in OnGetResultOfPay with the same
        /// orderid.
        /// </summary>
        public void GetResultOfPay(string orderid)
        {
            UnityEngine.Debug.Log("GetResult Of Pay orderid is "+orderid);
            GameMain.GetHttpClient().GetOrderState(orderid);
        }
        /// <summary>
        /// status 0 means the order completed and type selects what was bought; any other status
        /// queries again.
        /// </summary>
        public void OnGetResultOfPay(string orderid,string data)
        {
            LitJson.JsonData jsonData = LitJson.JsonMapper.ToObject(data);
            if (0 == (int)jsonData["status"])
            {
                int type = (int)jsonData["type"];
                // Type 1 writes the new HP and the remaining purchase count; OnTiligoumaiSure
                // reads that count to block purchases once it is 0.
                if (1 == type)
                {
                    GameDataPool.s_ud.hp = (int)jsonData["number"];
                    GameDataPool.s_ud.hpCount = (int)jsonData["hpCount"];
                    UnityEngine.Debug.Log("HpCount is" + GameDataPool.s_ud.hpCount);
                    m_zhifujieguo.Show(true, "支付成功", "体力购买成功", true);
                    UpdateHpText();
                }
                else if (2 == type)
                {
                    // Type 2 loads the unlocked sale ids and redraws the game list so unlocked
                    // entries show at once.
                    UserDataManager.Instance.UnmarshalTiku(jsonData["saleids"]);
                    m_gameList.ShowAllListInfo();
                    m_zhifujieguo.Show(true, "支付成功", "测评解锁成功", true);
                }
                else if (3 == type)
                {
                    // Type 3 stores the new match ticket count and refreshes its counters.
                    GameDataPool.s_ud.ticket_match = (int)jsonData["ticket_match"];
                    m_zhifujieguo.Show(true, "支付成功", "正式测评资格购买成功", true);
                    UpdateZigeText();
                }
            }
            else
            {
                // Queries are re-sent with no delay. If every answer fails, the first query plus
                // eleven repeats (counter 0 through 10) run, and the twelfth failure, with the
                // counter at 11, shows the failure message.
                if (m_getOrderStateTimes > 10)
                {                   
                    m_zhifujieguo.Show(true, "无法查询到订单结果", "无法查询到订单结果，若购买物品未到账，请于帮助-技术支持QQ群获取帮助", true);
                    return;
                }
                else
                {
                    m_getOrderStateTimes++;
                    GetResultOfPay(orderid);
                }
            }
        }
        /// <summary>
        /// The dialog opens only after GET_ZIGE_GOUMAI_INFO_SUCCESS arrives and OnZiGeGouMaiReturn
        /// runs.
        /// </summary>
        public void OnZiGeGouMai()
        {
            GameMain.GetHttpClient().GetZiGeOrderInfo();
        }
        /// <summary>
        /// Uses s_ud.zigeMoney, which the order info request is expected to have filled in before
        /// this message.
        /// </summary>
        public void OnZiGeGouMaiReturn()
        {
            m_zhifujiesuo.ShowZiGe(GameDataPool.s_ud.zigeMoney);
        }
        public void OnZhiFuJieGuoReturn()
        {
            m_zhifujieguo.Show(false,string.Empty,string.Empty,false);
        }
        public void OnGotoSignUp()
        {
            UnityEngine.Debug.Log("OnGotoSignUp");
            m_loginRegister.Show(false);
            m_loginSecond.Show(false);
            m_loginFirst.Show(false);
            m_loginThird.Show(true);
        }
        /// <summary>
        /// Icons are cached in persistentDataPath under the URL's GetHashCode() plus .png. A cached
        /// file is decoded and applied at once; otherwise the HTTP client downloads it and is given
        /// obj as the target.
        /// </summary>
        public void InitOnlinePicture(string iconUrl, GameObject obj)
        {
            UnityEngine.Debug.Log("InitOnlinePicture url is "+iconUrl);
            if (System.IO.File.Exists(UnityEngine.Application.persistentDataPath + "/" + iconUrl.GetHashCode() + ".png"))
            {
                byte[] bytes = System.IO.File.ReadAllBytes(UnityEngine.Application.persistentDataPath + "/" + iconUrl.GetHashCode() + ".png");
                // The texture is sized from the RectTransform, but LoadImage resizes it to the
                // decoded image's dimensions, so the sprite uses the image's own size.
                Texture2D oldTexture = new Texture2D((int)obj.GetComponent<RectTransform>().rect.width, (int)obj.GetComponent<RectTransform>().rect.height, TextureFormat.RGB24, false);
                oldTexture.filterMode = FilterMode.Bilinear;
                oldTexture.LoadImage(bytes);

                this.OnInitOnlinePicture(oldTexture, obj);
            }
            else
            {
				GameMain.GetHttpClient().DownloadOnlinePicture (iconUrl, obj);	
            }
        }
        /// <summary>
        /// Common end point for cached and downloaded icons. Returns early when obj is null, which
        /// includes a Unity object that was destroyed meanwhile.
        /// </summary>
        public void OnInitOnlinePicture(Texture2D tex, GameObject obj)
        {
            if (null == obj)
            {
                return;
            }
            // Builds a sprite covering the whole texture and keeps the pivot of the current
            // sprite, so the Image must already have one.
            obj.GetComponent<Image>().sprite = Sprite.Create(tex, new Rect(new Vector2(0, 0), new Vector2(tex.width, tex.height)), obj.GetComponent<Image>().sprite.pivot);
        }

        /// <summary>
        /// Only shows the waiting dialog; hiding it is handled elsewhere once the questions are
        /// loaded.
        /// </summary>
        public void OnStartLianXiSai()
        {
            dlg_wating.Instance.ShowWatingDlg(true, "正在加载题库...");
        }
        public void OnStartZhengShiSai()
        {
            dlg_wating.Instance.ShowWatingDlg(true, "正在加载题库...");
        }
        void OnShowDlgClickSure()
        {
            m_showDlg.Show(false);
        }
        public void OnClickAddMoney()
        {
        }
        public void OnClickAddHP()
        {
            m_zhifujiesuo.ShowTili(GameDataPool.s_ud.hpMoney);
        }
        public void OnClickAddUnknow()
        {
        }
        /// <summary>
        /// Swaps the game list for m_lxs, opened at the chosen index.
        /// </summary>
        public void OnQueryGame(int idx)
        {
            m_gameList.Show(false);
            m_lxs.Show(true,idx);
        }
        /// <summary>
        /// Role 1 opens the unlock payment panel for the index; role 2 only gets a message box;
        /// other roles do nothing.
        /// </summary>
        public void OnQueryJieSuo(int idx)
        {
            if (1 == GameDataPool.s_ud.role)
            {
                m_zhifujiesuo.ShowJiesuo(idx);
            }
            else if (2 == GameDataPool.s_ud.role)
            {
                dlg_msgbox.Instance.ShowMsgBox(false, "下周解锁《进阶测评》", null, 0);
            }

        }
        public void OnGoumaiqudaoClose()
        {
            m_goumaiqudao.Show(false, 0, 0);
        }
        /// <summary>
        /// The sale id also encodes the kind of purchase: -1 from OnTiligoumaiSure orders kind 1,
        /// -2 from OnZigegoumaiSure orders kind 3, and any other id is a unlock ordering kind 2
        /// with that id. The same numbers 1, 2 and 3 are the type values OnGetResultOfPay handles.
        /// </summary>
        public void OnGoumaiqudaoSure(int saleid,int price)
        {
            UnityEngine.Debug.Log("saleId is "+saleid);
            if (saleid == -1)
            {
                GameMain.m_httpClient.GetOrderForm(price,1,0);
            }
            else if (saleid == -2)
            {
                GameMain.m_httpClient.GetOrderForm(price, 3, 0);
            }
            else
            {
                GameMain.m_httpClient.GetOrderForm(price, 2, saleid);
            }
        }
        public void OnZhifujiesuoClose()
        {
            m_zhifujiesuo.Close();
        }
        /// <summary>
        /// Hands the chosen sale id and amount to the payment channel dialog, whose confirm leads
        /// to OnGoumaiqudaoSure.
        /// </summary>
        public void OnZhifujiesuoSure(int saleId,int money)
        {
            UnityEngine.Debug.Log("OnZhifujiesuoSure");
            m_goumaiqudao.Show(true, saleId, money);
        }
        /// <summary>
        /// Blocked when no HP purchases remain (0 or less); otherwise opens the channel dialog with
        /// sale id -1.
        /// </summary>
        public void OnTiligoumaiSure(int price)
        {
            UnityEngine.Debug.Log("OnTiligoumaiSure");
            if (GameDataPool.s_ud.hpCount <= 0)
            {
                dlg_msgbox.Instance.ShowMsgBox(false, "购买体力次数已经用完", null, 0);
                return;
            }
            else
            {
                m_goumaiqudao.Show(true, -1, price);
            }
        }
        /// <summary>
        /// Same rule using zigeCount, opening the channel dialog with sale id -2.
        /// </summary>
        public void OnZigegoumaiSure(int price)
        {
            UnityEngine.Debug.Log("OnZigegoumaiSure");
            if (GameDataPool.s_ud.zigeCount <= 0)
            {
                dlg_msgbox.Instance.ShowMsgBox(false, "购买正式测评资格次数已经用完", null, 0);
                return;
            }
            else
            {
                m_goumaiqudao.Show(true, -2, price);
            }
        }
        /// <summary>
        /// Finishes a draw after the user confirms the notice: closes it, looks up the draw item by
        /// the index it carried, and claims the prize. An unknown index returns null and nothing
        /// happens.
        /// </summary>
        void OnTishiPropClick(int param)
        {
            dlg_tishi.Instance.Close();
            DrawItemInfo info = UserDataManager.Instance.GetDrawItemByIndex(param);
            if (null != info)
            {
                // Type 1 claims an item prize; type 2 adds a resource through QueryChangeRes with
                // reason RES_ADD_CHOUJIANG, which OnChangeResNetReturn uses to refresh the draw
                // dialog and the matching counters.
                if (1 == info.type)
                {
                    GameMain.GetHttpClient().DrawPrizeItem(info.item_id,true);                 
                }
                else if (2 == info.type)
                {
                    // value_id is cast to RES_TYPE only after ValidResType accepts it; an unknown
                    // id is logged and the prize is not claimed.
                    if(!HttpClient.ValidResType(info.value_id))
                    {
                        UnityEngine.Debug.Log("策划填写有bug : id = "+info.value_id);
                        return;
                    }
                    HttpClient.RES_TYPE resType =(HttpClient.RES_TYPE)info.value_id;
                    GameMain.m_httpClient.QueryChangeRes(resType, info.count,true,true, HttpClient.REASON.RES_ADD_CHOUJIANG);
                }
            }
        }

        /// <summary>
        /// Marks the code as accepted locally, refreshes the formal match entry, closes the code
        /// dialog and resumes the flow where OnGetZSMatchConfig stopped.
        /// </summary>
        private void OnChechCodeSuccess()
        {
            GameDataPool.s_ud.buy_book = 1;
            m_mainDlg.UpdateZhengshisai();
            m_duihuanma.Show(false);
            GameMain.GetHttpClient().GetZSMatchMyScore(GameListConfig.Instance.GetZSMatchConfigByVideoType(GameDataPool.s_ud.videoType).id);
        }

        /// <summary>
        /// myScore, rankText and nextScore are cast directly and stored in UserDataManager before
        /// m_zss opens, so the dialog can read them when shown.
        /// </summary>
        private void OnGetZSMatchScore(LitJson.JsonData data)
        {
            UserDataManager.Instance.m_zs_score = (int)data["myScore"];
            UserDataManager.Instance.m_zs_rank_text = (string)data["rankText"];
            UserDataManager.Instance.m_zs_score_next = (int)data["nextScore"];
            m_zss.Show(true);
        }
        /// <summary>
        /// Only money rewards are forwarded to m_lxs; other resource types are ignored here.
        /// </summary>
        private void OnRewardNetReturn(HttpClient.RES_TYPE type)
        {          
            if(HttpClient.RES_TYPE.MONEY == type)
            {
                m_lxs.LXSGameMoneyUpdate();
            }
        }
        /// <summary>
        /// Runs in two stages: prop reasons first update m_lxs, then the switch refreshes the UI
        /// for the resource type. Both stages run for the same message.
        /// </summary>
        private void OnChangeResNetReturn(HttpClient.RES_TYPE type, int num, HttpClient.REASON reason)
        {
            // For a prop use, money charges update the money counter for that prop slot and the
            // prop's own resource updates its count; DoProp and UsePropReturn then run whatever
            // the type was.
            if (reason == HttpClient.REASON.RES_USE_PROP1)
            {
                if (HttpClient.RES_TYPE.MONEY == type)
                {
                    m_lxs.GameMoneyCountUpdate(1, num);
                }
                else if (HttpClient.RES_TYPE.TANGHULU == type)
                {
                    m_lxs.PropCountUpdate(1);
                }
                m_lxs.DoProp(1);
                m_lxs.UsePropReturn(1);
            }
            else if (reason == HttpClient.REASON.RES_USE_PROP2)
            {
                if (HttpClient.RES_TYPE.MONEY == type)
                {
                    m_lxs.GameMoneyCountUpdate(2, num);
                }
                else if (HttpClient.RES_TYPE.BINGGUN == type)
                {
                    m_lxs.PropCountUpdate(2);
                }
                m_lxs.DoProp(2);
                m_lxs.UsePropReturn(2);
            }
            switch (type)
            {
                // The draw-ticket count is refreshed for any reason, but the prize display is
                // updated only when the change came from a draw.
                case HttpClient.RES_TYPE.TICKET_PRIZE:
                    {
                        m_choujiang.UpdateWhenChoujiangjuanChange();
                        if (reason == HttpClient.REASON.RES_ADD_CHOUJIANG)
                        {
                            m_choujiang.ToUpdatePrize();
                        }
                    }
                    break;
                case HttpClient.RES_TYPE.TANGHULU:
                    {
                        if (reason == HttpClient.REASON.RES_USE_PROP1)
                        {

                        }
                    }

                    break;
                case HttpClient.RES_TYPE.BINGGUN:
                    {
                        if (reason == HttpClient.REASON.RES_USE_PROP2)
                        {

                        }
                    }
                    break;
                // Match tickets refresh their counters both after a ticket is spent and after a
                // draw prize; the draw dialog is refreshed only in the latter case.
                case HttpClient.RES_TYPE.TICKET_MATCH:
                    {
                        if (reason == HttpClient.REASON.RES_USE_TICKET)
                        {
                            UpdateZigeText();
                        }
                        else if (reason == HttpClient.REASON.RES_ADD_CHOUJIANG)
                        {
                            m_choujiang.ToUpdateRes();
                            UpdateZigeText();
                        }
                    }
                    break;
                // Money from correct answers goes to m_lxs with slot 0; money won in a draw
                // refreshes the draw dialog and every gold counter.
                case HttpClient.RES_TYPE.MONEY:
                    {
                        if (reason == HttpClient.REASON.RES_USE_PROP1)
                        { }
                        else if (reason == HttpClient.REASON.RES_USE_PROP2)
                        { }
                        else if (reason == HttpClient.REASON.RES_ADD_MONEY_RIGHT)
                        {
                            m_lxs.GameMoneyCountUpdate(0, num);
                        }
                        else if (reason == HttpClient.REASON.RES_ADD_CHOUJIANG)
                        {
                            m_choujiang.ToUpdateRes();
                            UpdateGoldText();
                        }
                    }
                    break;
                // HP counters are refreshed here only for draw prizes.
                case HttpClient.RES_TYPE.HP:
                    {
                        if (reason == HttpClient.REASON.RES_USE_TILI)
                        { }
                        else if (reason == HttpClient.REASON.RES_BUY_TILI)
                        { }
                        else if (reason == HttpClient.REASON.RES_ADD_CHOUJIANG)
                        {
                            m_choujiang.ToUpdateRes();
                            UpdateHpText();
                        }
                    }
                    break;
                default:break;
            }
        }
        /// <summary>
        /// A separate message for draw-related changes; it always refreshes the ticket display and
        /// ignores all three arguments.
        /// </summary>
        private void OnChangeResNetReturnChoujiang(HttpClient.RES_TYPE type, int num, HttpClient.REASON reason)
        {
            m_choujiang.UpdateWhenChoujiangjuanChange();
        }
        /// <summary>
        /// Same refresh as above, triggered without any resource details.
        /// </summary>
        private void OnUpdateChouJiangQuan()
        {
            UnityEngine.Debug.Log("OnUpdateChouJiangQuan");
            m_choujiang.UpdateWhenChoujiangjuanChange();
        }
    }
}
