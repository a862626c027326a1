/*
 * Runs the zhengshisai match screen with zs-prefixed dialogs and messages. Show picks the match
 * config by the user's video type. While the screen is shown, it asks for server time every two
 * seconds and sets the start area to before, open or ended. Loaded questions go straight to the
 * start prompt and spend one TICKET_MATCH. After that, the countdown timeout, the answer start and
 * stop messages and the balance message drive the answer and reward views. Returning from rewards
 * asks HttpClient for this match's score again.
 */
using System.Collections;
using System.Net.Security;
using System.Collections.Generic;
using System.Security.Cryptography.X509Certificates;
using System;
using UnityEngine;
using UnityEngine.UI;
using LitJson;

namespace selnoLio
{
    class zhengshisai
    {
        static public int BUY = 10;

        /// <summary>
        /// Purchase multipliers, reset to 1 at the start of each answering session in
        /// OnCBJT321TimeUp.
        /// </summary>
        public int m_perBuy1Count = 1;
        public int m_perBuy2Count = 1;

        private GameState m_gamestate;
        private dlg_zhengshisai m_zhengshisai;
        private zsanswercbjt m_acbjt;
        private zsanswer m_answer;
        private zsanswerreward m_reward;
        public MatchConfig m_config;
        /// <summary>
        /// Holds the server-time polling coroutine, so it can be stopped when the screen is hidden
        /// or restarted.
        /// </summary>
        private IEnumerator m_watcher;



        public zhengshisai(GameState gs)
        {
            m_gamestate = gs;
        }

        public void Init()
        {
            m_zhengshisai = new dlg_zhengshisai(this);
            m_zhengshisai.Init();
            m_zhengshisai.Show(false);

            m_acbjt = new zsanswercbjt(this);
            m_acbjt.Init();

            m_answer = new zsanswer(this);
            m_answer.Init();

            m_reward = new zsanswerreward();
            m_reward.Init();


            MsgManager.Register(MSG_TYPE0.LOADED_ZSQUESTION, OnLoadedQuestion);
            MsgManager.Register(MSG_TYPE0.ZSCBJT_321_TIMEUP, OnCBJT321TimeUp);

            MsgManager.Register(MSG_TYPE0.ZSANSWER_STOP, OnAnswerStop);
            MsgManager.Register<int, int>(MSG_TYPE2.ZSANSWER_STOP_2_BALANCE, OnAnswerStop2Balance);
            MsgManager.Register(MSG_TYPE0.ZSANSWER_START, OnAnswerStart);
            //这里是正式赛的 返回按钮
            MsgManager.Register(MSG_TYPE0.ZSREWARD_RETURN, OnClickRewardReturn);
        }

        public void Show(bool s)
        {
            m_zhengshisai.Show(s);
            // The config is looked up again on every Show, for hiding as well as showing.
            this.m_config = GameListConfig.Instance.GetZSMatchConfigByVideoType(GameDataPool.s_ud.videoType);
            if (!s)
            {
                if (m_watcher != null)
                {
                    GameDoor.Instance.StopCoroutine(m_watcher);
                    m_watcher = null;
                }

            }
            else
            {
                //赛事需要当前参赛人数继续入库等需求. 20150611
                dlg_tishi.Instance.SetIsZSMatch(true);

                // An immediate time request sets the start state without waiting for the first
                // two-second tick.
                this.GetServerTime();
                // Any earlier poller is stopped first, so at most one runs even if Show(true) is
                // called twice.
                if (m_watcher != null)
                {
                    GameDoor.Instance.StopCoroutine(m_watcher);
                }
                m_watcher = timerWatcher();
                GameDoor.Instance.StartCoroutine(m_watcher);
            }
        }

        //开始的测试口令验证通过后，加载完题库后，调用该回调函数
        public void OnLoadedQuestion()
        {
            dlg_wating.Instance.ShowWatingDlg(false, "等待：正在验证版本...");
            // 没有新手引导的情况，直接开始
            dlg_tishi.Instance.DoModel(dlg_tishi.STATE_TYPE.KAISHIDAOJISHI, 0, 0, 0, 0);
            m_acbjt.Show(true);
            // There is no guide step here: the countdown starts at once and one match ticket is
            // spent.
            GameMain.m_httpClient.QueryChangeRes(HttpClient.RES_TYPE.TICKET_MATCH, 1, false, false, HttpClient.REASON.RES_USE_TICKET);

        }

        void OnCBJT321TimeUp()
        {
            m_perBuy1Count = m_perBuy2Count = 1;
            m_answer.Show(true);
        }

        public void OnAnswerStop()
        {
            m_answer.SetAnswerStop();
        }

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
                int endTime = m_config.end_time;
                int startTime = m_config.start_time;
                int serverTime = (int)ServerTime.Instance.unix_time;
                // The comparisons are strict. With start 100 and end 200, server 150 opens the
                // match, 50 is before it and 250 has ended. At exactly 100 or 200 no branch runs,
                // and the last state stays.
                if (serverTime > startTime && serverTime < endTime)
                {
                    m_zhengshisai.SetEnableStartGame();
                }
                else if (serverTime < startTime)
                {
                    m_zhengshisai.SetBeforeGame();
                }
                else if (serverTime > endTime)
                {
                    m_zhengshisai.SetEndGame();
                }
            }
            else
            {
                // Errors are only logged; the watcher tries again on its next tick.
                HttpClient.PrintRespondError("OnGetServerTime", www.error);
            }
        }

        public void ReportScore(int score)
        {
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
        public void QueryStart()
        {
            dlg_msgbox.Instance.ShowMsgBox(true, "是否要消耗一个测评资格", QueryStartMsgBoxCallBack);
        }
        public void QueryStartMsgBoxCallBack(int param)
        {
            // At least one match ticket is needed, because OnLoadedQuestion spends one.
            if (GameDataPool.s_ud.ticket_match < 1)
            {
                dlg_msgbox.Instance.ShowMsgBox(false, "您的测评资格已不足，请购买或者完成相关任务获得测评资格.");
                return;
            }

            QueryStart1();
        }

        public void QueryStart1()
        {
            // The second argument is true here, unlike lianxisai. LOADED_ZSQUESTION then goes on
            // to OnLoadedQuestion.
            QuestionManager.Instance.GetQuestions(this.m_config.question_bank, true);

            MsgManager.EmitMsg(MSG_TYPE0.START_ZHENGSHISAI);
        }
        public void OnClickRewardReturn()
        {
            // The match id is looked up again from the current video type, not taken from
            // m_config.
            m_reward.Show(false);
            //通过返回重新请求以获取排行榜数据的刷新. 
            GameMain.GetHttpClient().GetZSMatchMyScore(GameListConfig.Instance.GetZSMatchConfigByVideoType(GameDataPool.s_ud.videoType).id);

        }
        private IEnumerator timerWatcher()
        {
            // Every two seconds, for as long as the screen is shown, it starts another server-time
            // request coroutine.
            while (true)
            {
                yield return new WaitForSeconds(2);
                GetServerTime();
            }


        }
    }

}
