/*
 * Loads the game list in two steps. QueryTiKu posts the user id to the purchase endpoint and
 * stores the returned sale ids. On the first success only, GetConfigs then downloads the match
 * configuration, and each later purchase query just redraws the list. ShowAllListInfo walks every
 * configured match, marks it locked when its sale id is not opened, and passes its icon to
 * dlg_gamelist. Init must run before Show or any query.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using LitJson;
using UnityEngine.Events;

namespace selnoLio
{
    class GameList
    {
        private dlg_gamelist m_list = null;
        /// <summary>
        /// Set only after the match configuration has been parsed. While it is false, each
        /// successful purchase query also requests the configuration.
        /// </summary>
        bool m_configGot = false;
        public GameList()
        {

        }

        public void Init()
        {
            m_list = new dlg_gamelist(this);
            m_list.Init();
        }

        public void Show(bool bshow)
        {
            m_list.Show(bshow);
        }

        public void QueryConfigs()
        {
            QueryTiKu();
        }

        #region 查询题库是否已经购买
        /// <summary>
        /// Builds a form holding a single uid field; passing a form to WWW makes the request a
        /// POST.
        /// </summary>
        public void QueryTiKu()
        {
            Dictionary<string, string> paramUri = new Dictionary<string, string>();
            paramUri["uid"] = GameDataPool.s_ud.id.ToString();

            WWWForm form = new WWWForm();
            foreach (KeyValuePair<string, string> kvp in paramUri)
            {
                form.AddField(kvp.Key, kvp.Value);
            }

            string uri = GameDataPool.s_ud.HttpURL + "/match/buy";

            WWW www = new WWW(uri, form);

            // This class is not a MonoBehaviour, so GameDoor.Instance runs the coroutine that
            // waits for the response.
            GameDoor.Instance.StartCoroutine(OnQueryTiKu(www));
        }

        System.Collections.IEnumerator OnQueryTiKu(WWW www)
        {
            yield return www;

            if (www.error == null)
            {
                HttpClient.PrintRespondContent("OnQueryTiKu", www.text);
                string json = www.text;
                JsonData jo = LitJson.JsonMapper.ToObject(json);
                // Only status 0 moves on to storing sale ids and loading the list. Any other
                // status shows the server's message and leaves the list unchanged.
                int status = (int)jo["status"];
                if(0 == status)
                {
                    // Without saleids the opened data stays as it was, and the flow still goes on
                    // to fetch the configuration or redraw the list.
                    if(jo.Keys.Contains("saleids"))
                    {
                        UserDataManager.Instance.UnmarshalTiku(jo["saleids"]);
                    }
                    else
                    {
                        Debug.Log("OnQueryRewardInfos Json里面没有 mission 字段");
                    }

                    //游戏答题奖励参数是否已经取到
                    if (!m_configGot)
                    {
                        GetConfigs();
                    }
                    else
                    {
                        //若请求成功 则刷新列表右侧信息 锁图标去除
                        ShowAllListInfo();
                        
                    }

                }
                else
                {
                    string message = jo["message"].ToString();
                    dlg_msgbox.Instance.ShowMsgBox(false, message, null);
                }
            }
            else
            {
                dlg_msgbox.Instance.ShowMsgErrorBox(false, "网络连接错误\n请点击确定后重试", www.error, HttpClient.OnDealWithConnectFailureDoNothing, 0);
            }
        }
        #endregion

        #region 联系赛
        //获取列表配置信息
        void GetConfigs()
        {
            WWW www = new WWW(GameDataPool.s_ud.MatchURL + HttpClient.GetTimeStampUrl());
            GameDoor.Instance.StartCoroutine(OnGetGameListConfigs(www));
        }

        System.Collections.IEnumerator OnGetGameListConfigs(WWW www)
        {
            yield return www;

            // A failed config fetch shows the network error; the configs are asked for again on
            // the next visit.
            if (www.error != null)
            {
                HttpClient.PrintRespondError("OnGetGameListConfigs", www.error);
                dlg_wating.Instance.Show(false);
                dlg_msgbox.Instance.ShowMsgErrorBox(false, "网络连接错误\n请点击确定后重试", www.error, HttpClient.OnDealWithConnectFailureDoNothing, 0);
            }
            else
            {
                JsonData jo = JsonMapper.ToObject(www.text);
                GameListConfig.Instance.Unmarshal(jo);
                m_configGot = true;
                ShowAllListInfo();
            }
        }

        //显示所有联系赛
        public void ShowAllListInfo()
        {
            //显示隐藏提示
            MsgManager.EmitMsg(MSG_TYPE0.MAIN_LIANXISAI_LOADED_RETURN);
            //设置解锁数据
            int count = GameListConfig.Instance.m_matchs.Count;
            // The index i is the match's position in GameListConfig, so the icon slots follow the
            // configuration order.
            for (int i = 0; i < count; ++i)
            {
                MatchConfig mc = GameListConfig.Instance.m_matchs[i];

                bool bLocked = false;
                if (UserDataManager.Instance.GetTikuOpened(mc.saleid))
                {
                    bLocked = false;
                }
                else
                {
                    bLocked = true;
                }

                //加载图片
                string tname = "gxp/" + mc.icon;
                // Drops the last four characters, which assumes a four-character extension such as
                // ".png". For example, "a.png" becomes "gxp/a", the extension-free form
                // Resources.Load expects.
                tname = tname.Substring(0, tname.Length - 4);
                Texture2D tex = (Texture2D)Resources.Load(tname);
                // A match whose icon cannot be loaded is skipped entirely, so its slot gets
                // neither a sprite nor a lock state.
                if (tex != null && tex != default(Texture2D))
                {
                    Sprite sprite = Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), new Vector2(0.5f, 0.5f));
                    initGameIcon(i, sprite, bLocked);
                }
            }
        }

        void initGameIcon(int idx, Sprite sprite, bool locked)
        {
            m_list.InitGameIcon(idx, sprite, locked);
        }
        #endregion
    }
}
