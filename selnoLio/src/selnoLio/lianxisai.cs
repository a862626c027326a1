/*
 * Coordinates one lianxisai match screen. Show loads the match config and fires three requests in
 * parallel: the flag icon (from a local PNG cache or the network), the server time and the rank
 * list. The match dialog appears only after all three have replied. It owns the countdown view
 * (answercbjt), the question view (answer) and the reward view, and links them through MsgManager:
 * loaded questions lead to the guide or the start prompt, CBJT_321_TIMEUP opens the questions, and
 * the stop and balance messages move on to the reward screen. It also sends score, reward and prop
 * requests as WWW coroutines on GameDoor. Init must run before Show.
 */
using System.Collections;
using System.Net.Security;
using System.Collections.Generic;
using System.Security.Cryptography.X509Certificates;
using System;
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using LitJson;

namespace selnoLio
{
    class lianxisai
    {
        /// <summary>
        /// Money charged per paid prop use, multiplied by that prop's purchase counter. After two
        /// GameMoneyCountUpdate(1, ...) calls, prop 1 costs 3 * 10 = 30.
        /// </summary>
        public static int BUY = 10;

        private GameState m_gamestate;
        private dlg_lianxisai m_lianxisai;
        private answercbjt m_acbjt;
        private answer m_answer;
        private answerreward m_reward;
        public MatchConfig m_config;
        /// <summary>
        /// Counts down to the match end time. OnGetServerTime starts it; Show(false) and OnTimeup
        /// stop it.
        /// </summary>
        private CountDownTimer m_timer = new CountDownTimer();

        //状态
        private enum NET_QUERY_FLAG
        {
            /// <summary>
            /// One bit per startup query. QUERY_OK is ICON | TIME | RANK = 0x01 | 0x02 | 0x04 =
            /// 0x07.
            /// </summary>
            QUERY_FLAG_NULL = 0,
            QUERY_FLAG_ICON = 0x01,
            QUERY_FLAG_TIME = 0x02,
            QUERY_FLAG_RANK = 0x04,
            QUERY_OK = 0x07
        };
        /// <summary>
        /// Collects the flags of the startup queries that have replied. initDlgGUI clears it before
        /// each round.
        /// </summary>
        NET_QUERY_FLAG m_queryRetFlag;

        /// <summary>
        /// Purchase multipliers for props 1 and 2. They are reset to 1 at the start of each
        /// answering session in OnCBJT321TimeUp.
        /// </summary>
        public int m_perBuy1Count = 1;
        public int m_perBuy2Count = 1;

        //构造函数
        public lianxisai(GameState gs)
        {
            m_gamestate = gs;
        }
        //dlg
        public void Init()
        {
            m_lianxisai = new dlg_lianxisai(this);
            m_lianxisai.Init();
            m_lianxisai.Show(false);

            m_acbjt = new answercbjt(this);
            m_acbjt.Init();

            m_answer = new answer(this);
            m_answer.Init();

            m_reward = new answerreward();
            m_reward.Init();

            MsgManager.Register(MSG_TYPE0.LOADED_QUESTION, OnLoadedQuestion);
            MsgManager.Register(MSG_TYPE0.SHOWNED_GUIDE, OnShownedGuide);
            MsgManager.Register(MSG_TYPE0.CBJT_321_TIMEUP, OnCBJT321TimeUp);
            MsgManager.Register(MSG_TYPE0.ANSWER_STOP, OnAnswerStop);
            MsgManager.Register<int, int>(MSG_TYPE2.ANSWER_STOP_2_BALANCE, OnAnswerStop2Balance);
            MsgManager.Register(MSG_TYPE0.REWARD_RETURN, OnClickRewardReturn);
            MsgManager.Register(MSG_TYPE0.ANSWER_START, OnAnswerStart);

            MsgManager.Register<int, int, int>(MSG_TYPE3.CLICK_REWARD_, OnClickReward_);
            MsgManager.Register(MSG_TYPE0.USE_PROP1, OnClickProp1);
            MsgManager.Register(MSG_TYPE0.USE_PROP2, OnClickProp2);

            MsgManager.Register<int, int, int, int>(MSG_TYPE4.TISHI_LINGQUJIANGLI_CLICK, OnTishiLingqujiangliClick);
        }

        public void Show(bool s, int gameIdx = 0)
        {
            // Showing does not open the match dialog directly. It shows the waiting dialog and
            // starts the queries, and QueryRet opens the match dialog later.
            if (s)
            {
                //赛事需要当前参赛人数继续入库等需求. 20150611
                dlg_tishi.Instance.SetIsZSMatch(false);

                dlg_wating.Instance.ShowWatingDlg(true, "等待：正在初始化赛事信息...");
                initDlgGUI(gameIdx);
            }
            else
            {
                // Hiding stops the end-time countdown so it no longer updates the hidden dialog.
                if (m_timer != null)
                {
                    m_timer.Stop();
                }

                m_lianxisai.Show(s);
            }
        }

        void QueryRet(NET_QUERY_FLAG flag)
        {
            // Each reply ORs in its own flag, on success and on failure alike. Icon then rank
            // gives 0x05, and the time reply makes it 0x07, which closes the waiting dialog and
            // shows the match. A repeated flag does not move it forward.
            m_queryRetFlag |= flag;
            if (m_queryRetFlag == NET_QUERY_FLAG.QUERY_OK)
            {
                dlg_wating.Instance.Show(false);
                m_lianxisai.Show(true);
            }
        }

        void initDlgGUI(int gameIdx)
        {
            // Cleared first, so replies from this round alone can reach QUERY_OK.
            m_queryRetFlag = NET_QUERY_FLAG.QUERY_FLAG_NULL;

            MatchConfig config = GameListConfig.Instance.GetMatchConfig(gameIdx);
            // With no config for gameIdx, no query is started and QueryRet is never reached from
            // here.
            if (config != null)
            {
                this.m_config = config;
                // The cache file is named by the URL's string hash. OnQueryIcon saves under the
                // same name, so a downloaded icon is read from disk the next time.
                string path = Application.persistentDataPath + "/" + config.flagIconUrl.GetHashCode() + ".png";
                if (System.IO.File.Exists(path))
                {
                    byte[] pic = System.IO.File.ReadAllBytes(path);
                    // The starting size comes from the dialog's icon size. LoadImage then replaces
                    // it with the decoded PNG's own size.
                    Texture2D tex = new Texture2D(dlg_lianxisai.s_ICON_W, dlg_lianxisai.s_ICON_H, TextureFormat.ARGB32, false);
                    tex.filterMode = FilterMode.Bilinear;
                    tex.LoadImage(pic);
                    initGameIcon(tex);
                    QueryRet(NET_QUERY_FLAG.QUERY_FLAG_ICON);
                }
                else
                {
                    QueryIcon(config.flagIconUrl);
                }
                GetServerTime();
                reQueryRank();
            }
        }
        /// <summary>
        /// Asks for the top 10 ranks and refreshes the reward panel. This runs when the screen
        /// first loads and again after returning from the reward view.
        /// </summary>
        void reQueryRank()
        {
            QueryRank(10);
            m_lianxisai.initRewardData();
        }

        void initGameIcon(Texture2D tex)
        {
            m_lianxisai.InitGameIcon(tex);
        }

        /// <summary>
        /// Uses m_config, so it is only valid after initDlgGUI has set a config.
        /// </summary>
        public void DoQueryRewardInfos()
        {
            QueryRewardInfos(this.m_config.id);
        }

        public void PropCountUpdate(int idx)
        {
            m_answer.PropCountUpdate(idx);
        }

        public void GameMoneyCountUpdate(int type, int num)
        {
            // Types 1 and 2 raise that prop's purchase multiplier. Any other type is passed on
            // with bcj set to true.
            bool bcj = false;
            if (type == 1)
            {
                m_perBuy1Count++;
            }
            else if (type == 2)
            {
                m_perBuy2Count++;
            }
            else
            {
                bcj = true;
            }

            m_answer.GameMoneyCountUpdate(type, bcj, num);
        }
        
        //由外部调用，更新赛事界面上的 铜币与银币数量
        public void LXSGameMoneyUpdate()
        {
            m_lianxisai.ResUpdate();
        }

        public void UsePropReturn(int i)
        {
            m_answer.UsePropReturn(i);
        }

        public void OnLoadedQuestion()
        {
            dlg_wating.Instance.ShowWatingDlg(false, "等待：正在验证版本...");
            // If the guide was seen before, this goes straight to the start prompt, shows the
            // countdown view and spends 1 HP. Otherwise it shows the guide, and its SHOWNED_GUIDE
            // message leads to OnShownedGuide.
            if (GameDataPool.s_ud.m_showguide)
            {
                dlg_tishi.Instance.DoModel(dlg_tishi.STATE_TYPE.KAISHIDAOJISHI, 0, 0, 0, 0);
                m_acbjt.Show(true);
                GameMain.m_httpClient.QueryChangeRes(HttpClient.RES_TYPE.HP, 1, false, false, HttpClient.REASON.RES_USE_TILI);
            }
            else
            {
                dlg_guide.Instance.Show(true);
            }
        }
        public void OnShownedGuide()
        {
            // The saved flag makes later runs skip the guide, then it starts the same way as
            // OnLoadedQuestion does.
            GameDataPool.s_ud.m_showguide = true;
            GameDataPool.s_ud.SaveUserDataToLocal();

            dlg_tishi.Instance.DoModel(dlg_tishi.STATE_TYPE.KAISHIDAOJISHI, 0, 0, 0, 0);
            m_acbjt.Show(true);
            GameMain.m_httpClient.QueryChangeRes(HttpClient.RES_TYPE.HP, 1, false, false, HttpClient.REASON.RES_USE_TILI);
        }

        void OnCBJT321TimeUp()
        {
            // A new answering session starts, so each prop's paid price goes back to 1 * BUY.
            m_perBuy1Count = m_perBuy2Count = 1;
            m_answer.Show(true);
        }

        public void OnAnswerStop()
        {
            m_answer.SetAnswerStop();
        }

        /// <summary>
        /// Leaves the question and countdown views and shows the reward view with the totals from
        /// answercbjt.
        /// </summary>
        void OnAnswerStop2Balance(int score, int money)
        {
            m_answer.Show(false);
            m_acbjt.Show(false);
            m_reward.InitData(score, money);
            m_reward.Show(true);
        }

        public void OnAnswerStart()
        {
            m_answer.SetAnswerStart();
        }
        public void OnClickRewardReturn()
        {
            m_reward.Show(false);
            // Refreshes the ranks and rewards, since the score that was just reported may change
            // them.
            reQueryRank();
        }

        void OnClickReward_(int rankid, int type, int num)
        {
            // Opens a prompt carrying the match id, rank, resource type and amount. Its
            // TISHI_LINGQUJIANGLI_CLICK message is handled by OnTishiLingqujiangliClick, which
            // sends the claim.
            dlg_tishi.Instance.DoModel(dlg_tishi.STATE_TYPE.LINGQU_JIANGLI, m_config.id, rankid, type, num);
        }

        void OnTishiLingqujiangliClick(int matchid, int rankid, int type, int num)
        {
            QueryReceiveReward(matchid, rankid, type, num);
        }

        void OnClickProp1()
        {
            // An owned tanghulu is spent first. When there are none, the use is paid for with
            // m_perBuy1Count * BUY money.
            if (GameDataPool.s_ud.tanghulu <= 0)
            {
                GameMain.m_httpClient.QueryChangeRes(HttpClient.RES_TYPE.MONEY, m_perBuy1Count * BUY, false, false, HttpClient.REASON.RES_USE_PROP1);
            }
            else
            {
                GameMain.m_httpClient.QueryChangeRes(HttpClient.RES_TYPE.TANGHULU, 1, false, false, HttpClient.REASON.RES_USE_PROP1);
            }
        }

        void OnClickProp2()
        {
            // Same rule for prop 2: use an owned binggun if there is one, otherwise pay
            // m_perBuy2Count * BUY money.
            if (GameDataPool.s_ud.binggun <= 0)
            {
                GameMain.m_httpClient.QueryChangeRes(HttpClient.RES_TYPE.MONEY, m_perBuy2Count * BUY, false, false, HttpClient.REASON.RES_USE_PROP2);
            }
            else
            {
                GameMain.m_httpClient.QueryChangeRes(HttpClient.RES_TYPE.BINGGUN, 1, false, false, HttpClient.REASON.RES_USE_PROP2);
            }
        }

        public void DoProp(int type)
        {
            // Prop 1 hides one wrong choice. Prop 2 adds 10 seconds to the session timer, capped
            // at its full length, and notifies the answer view. Other types do nothing.
            if (type == 1)
            {
                m_answer.HideOneWrongAnswer();
                SoundManager.Instance.PlaySfx(SFX_TYPE.BOMB);
            }
            else if (type == 2)
            {
                m_acbjt.AddExtraTime(10);
                m_answer.AddExtraTime();
                SoundManager.Instance.PlaySfx(SFX_TYPE.ICE);
            }
        }

        void QueryIcon(string iconURL)
        {
            WWW www = new WWW(iconURL);
            GameDoor.Instance.StartCoroutine(OnQueryIcon(www, iconURL));
        }
        IEnumerator OnQueryIcon(WWW www, String imgUrl)
        {
            yield return www;
            // On success the texture is saved as PNG under the hashed-URL name used by initDlgGUI.
            // On failure the icon flag is still reported, so the screen opens without an icon.
            if (www.error == null)
            {
                Texture2D tex = www.texture;

                byte[] bytes = tex.EncodeToPNG();
                string path = Application.persistentDataPath + "/" + imgUrl.GetHashCode() + ".png";
                System.IO.File.WriteAllBytes(path, bytes);

                initGameIcon(tex);
                QueryRet(NET_QUERY_FLAG.QUERY_FLAG_ICON);
            }
            else
            {
                HttpClient.PrintRespondError("OnQueryIcon", www.error);
                QueryRet(NET_QUERY_FLAG.QUERY_FLAG_ICON);
            }
        }

        void GetServerTime()
        {
            String url = GameDataPool.s_ud.HttpURL + "/gettime";
            WWW www = new WWW(url);
            GameDoor.Instance.StartCoroutine(OnGetServerTime(www));            
        }
        IEnumerator OnGetServerTime(WWW www)
        {
            yield return www;
            if (www.error == null)
            {
                JsonData json = JsonMapper.ToObject(www.text);
                ServerTime.Instance.Unmarshal(json);

                // Seconds left equals the config end_time minus the server's unix time. For
                // example, end 1000 and server 400 gives a 600-second countdown.
                int ctime = m_config.end_time;
                int stime = (int)ServerTime.Instance.unix_time;
                int timeCount = ctime - stime;
                Debug.Log(string.Format("ctime{0} stime{1} diff={2}\n", ctime, stime, timeCount));
                // Zero or less means the match is over: the timer shows zeros and the start button
                // is turned off.
                if (timeCount <= 0)
                {
                    this.m_lianxisai.InitTimer("00:00:00");
                    this.m_lianxisai.SetEnableStartGame(false);
                }
                else {
                    this.m_lianxisai.SetEnableStartGame(true);
                    // The countdown calls OnTime1s with the seconds left and OnTimeup when it runs
                    // out.
                    m_timer.Start(timeCount, OnTime1s, OnTimeup);
                }

                QueryRet(NET_QUERY_FLAG.QUERY_FLAG_TIME);
            }
            else
            {
                HttpClient.PrintRespondError("OnGetServerTime", www.error);
                // A failed time request still reports its flag, so the screen opens, though the
                // timer and the start state stay unset.
                QueryRet(NET_QUERY_FLAG.QUERY_FLAG_TIME);
            }
        }
        void QueryRank(int rangemax)
        {
            // The query carries the match id, the user id and how many ranks to return.
            string p0 = string.Format("id={0}&uid={1}&range_max={2}",
                m_config.id,
                GameDataPool.s_ud.id,
                rangemax);
            
            String url = GameDataPool.s_ud.HttpURL + "/match/newrank?" + p0;
            WWW www = new WWW(url);
            GameDoor.Instance.StartCoroutine(OnQueryRank(www));
        }
        IEnumerator OnQueryRank(WWW www)
        {
            yield return www;
            if (www.error == null)
            {
                JsonData json = JsonMapper.ToObject(www.text);
                RankManager.Instance.LianxisaiUnmarshal(json);
                this.m_lianxisai.UpdateRank(m_config.id);
                QueryRet(NET_QUERY_FLAG.QUERY_FLAG_RANK);
            }
            else
            {
                HttpClient.PrintRespondError("OnQueryRank", www.error);
                QueryRet(NET_QUERY_FLAG.QUERY_FLAG_RANK);
            }
        }

        public void ReportScore(int score)
        {
            // Posts one score increment for this match with the user's id, name and avatar.
            // answercbjt calls it with 5 for each right answer.
            Dictionary<string, string> dic = new Dictionary<string, string>();
            dic["uid"] = GameDataPool.s_ud.id.ToString();
            dic["name"] = GameDataPool.s_ud.realName;
            dic["headurl"] = GameDataPool.s_ud.head;
            dic["score"] = score.ToString();
            dic["matchid"] = m_config.id.ToString();
            dic["matchName"] = m_config.name;

            WWWForm wwwForm = new WWWForm();
            foreach (KeyValuePair<string, string> kvp in dic)
            {
                wwwForm.AddField(kvp.Key, kvp.Value);
            }

            String url = GameDataPool.s_ud.HttpURL + "/match/score/save";

            WWW www = new WWW(url, wwwForm);
            HttpClient.PrintRespondContent("ReportScore", www.url);
            GameDoor.Instance.StartCoroutine(onReportScore(www));
        }
        IEnumerator onReportScore(WWW www)
        {
            yield return www;
            if (www.error == null)
            {
                //{"status":0}
                JsonData json = JsonMapper.ToObject(www.text);

                // A status of 0 means the score was saved. Any other status logs the server's
                // message, or a fixed note if the message is empty.
                int status = GameDataPool.GetIntJsonData(json, "status");
                if (0 == status)
                {
                    Debug.Log("保存分数成功!");
                }
                else
                {
                    string message = GameDataPool.GetStringJsonData(json, "message");
                    if (!string.IsNullOrEmpty(message))
                    {
                        Debug.Log("保存分数失败!" + message);
                    }
                    else
                    {
                        Debug.Log("保存分数失败，并且message为null");
                    }
                }
            }
            else
            {
                HttpClient.PrintRespondError("onReportScore", www.error);
            }
        }// end onReportScore coroutine

        // ==========================================

        public void QueryRewardInfos(int matchID)
        {
            // 在这里自动去查询一个奖励信息
            Dictionary<string, string> dic = new Dictionary<string, string>();
            // Asks the server for this user's reward missions in the given match.
            dic["uid"] = GameDataPool.s_ud.id.ToString();
            dic["matchid"] = matchID.ToString();

            WWWForm wwwForm = new WWWForm();
            foreach (KeyValuePair<string, string> kvp in dic)
            {
                wwwForm.AddField(kvp.Key, kvp.Value);
            }

            String url = GameDataPool.s_ud.HttpURL + "/match/mission";

            WWW www = new WWW(url, wwwForm);
            GameDoor.Instance.StartCoroutine(OnQueryRewardInfos(www));
        }

        //查询奖励信息
        IEnumerator OnQueryRewardInfos(WWW www)
        {
            yield return www;
            if (www.error == null)
            {
                HttpClient.PrintRespondContent("OnQueryRewardInfos", www.text);
                String validJson = www.text;
                JsonData json = JsonMapper.ToObject(validJson);
                int code = (int)json["status"];
                if (0 == code)
                {
                    // The reward panel is refreshed only when the reply carries a mission field.
                    if (json.Keys.Contains("mission"))
                    {
                        UserDataManager.Instance.UnmarshalRewardMission(json["mission"]);
                        //更新奖励界面
                        this.m_lianxisai.initRewardData();
                    }
                    else
                    {
                        Debug.Log("OnQueryRewardInfos Json里面没有 mission 字段");
                    }
                }
                else
                {
                    // A nonzero status shows the server's message in a message box.
                    dlg_msgbox.Instance.ShowMsgBox(false, json["message"].ToString());
                }
            }
            else
            {
                dlg_msgbox.Instance.ShowMsgErrorBox(false, "网络连接错误\n请点击确定后重试", www.error, HttpClient.OnDealWithConnectFailureDoNothing);
            }
        }

        //领取资源，可能是铜币，银币，或是 体力
        public void QueryReceiveReward(int matchID, int rankID, int type, int num)
        {
            // Claims a reward. The type index is turned into a resource name through
            // HttpClient.RET_NAME before it is posted.
            Dictionary<string, string> dic = new Dictionary<string, string>();
            dic["uid"] = GameDataPool.s_ud.id.ToString();
            dic["matchid"] = matchID.ToString();
            dic["rankid"] = rankID.ToString();
            dic["type"] = HttpClient.RET_NAME[type];
            //接口文档第9.1
            dic["num"] = num.ToString();

            WWWForm wwwForm = new WWWForm();
            foreach (KeyValuePair<string, string> kvp in dic)
            {
                wwwForm.AddField(kvp.Key, kvp.Value);
            }

            String url = GameDataPool.s_ud.HttpURL + "/match/mission/save";

            WWW www = new WWW(url, wwwForm);
            GameDoor.Instance.StartCoroutine(OnQueryReceiveReward(www));
        }

        IEnumerator OnQueryReceiveReward(WWW www)
        {
            yield return www;
            if (www.error == null)
            {
                HttpClient.PrintRespondContent("OnQueryReceiveReward", www.text);
                String validJson = www.text;
                JsonData json = JsonMapper.ToObject(validJson);
                int code = (int)json["status"];
                if (0 == code)
                {
                    // After a claim succeeds, it parses the changed resource, asks for the
                    // missions again so the claimed state refreshes, and emits REWARD_NET_RETURN
                    // with the resource type.
                    HttpClient.RES_TYPE type = HttpClient.ParseResResult(json);
                    QueryRewardInfos(m_config.id);
                    MsgManager.EmitMsg(MSG_TYPE1.REWARD_NET_RETURN, type);
                }
                else
                {
                    dlg_msgbox.Instance.ShowMsgBox(false, json["message"].ToString());
                }
            }
            else
            {
                dlg_msgbox.Instance.ShowMsgErrorBox(false, "网络连接错误\n请点击确定后重试", www.error, HttpClient.OnDealWithConnectFailureDoNothing);
            }
        }//end OnQueryReceiveReward


        // ===========================================

        public void QueryStart()
        {
            // Asks the player to confirm first. The callback ignores its argument and only checks
            // HP.
            dlg_msgbox.Instance.ShowMsgBox(true, "是否要参赛消耗一个体力", QueryStartMsgBoxCallBack);
        }

        public void QueryStartMsgBoxCallBack(int param)
        {
            // At least 1 HP is needed, because starting spends 1 HP in OnLoadedQuestion or
            // OnShownedGuide.
            if (GameDataPool.s_ud.hp < 1)
            {
                dlg_msgbox.Instance.ShowMsgBox(false, "您的体力已不足，请购买体力或者完成相关任务获得体力.");
                return;
            }

            QueryStart1();
        }

        public void QueryStart1()
        {
            // Loads this match's question bank with false as the second argument, while
            // zhengshisai passes true. LOADED_QUESTION then goes on to OnLoadedQuestion.
            QuestionManager.Instance.GetQuestions(this.m_config.question_bank, false);

            MsgManager.EmitMsg(MSG_TYPE0.START_LIANXISAI);
        }

        // 剩余多少秒
        public void OnTime1s(float leftSecond)
        {
            // Splits the seconds into two-digit fields. For 3725.4: hour 1, remainder 125.4;
            // minute 2, remainder 5.4; second 5; result "01:02:05". Hours of 100 or more print in
            // full.
            int hour = (int)(leftSecond / 3600);
            leftSecond %= 3600;
            int minute = (int)(leftSecond / 60);
            leftSecond %= 60;
            int second = (int)leftSecond;
            string str0 = hour.ToString();
            if (str0.Length < 2)
            {
                str0 = "0" + str0;
            }
            string str1 = minute.ToString();
            if (str1.Length < 2)
            {
                str1 = "0" + str1;
            }
            string str2 = second.ToString();
            if (str2.Length < 2)
            {
                str2 = "0" + str2;
            }

            string all = str0 + ":" + str1 + ":" + str2;
            if (m_lianxisai != null)
            {
                m_lianxisai.InitTimer(all);
            }

        }

        public void OnTimeup(float f)
        {
            // When the match end time is reached, the countdown stops and starting is turned off.
            this.m_timer.Stop();
            this.m_lianxisai.SetEnableStartGame(false);
        }

    }





}
