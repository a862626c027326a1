/*
 * Drives the practice match panel: resource counters, a countdown, a game icon, and a leaderboard
 * and reward table that share one area and are toggled between. Init looks up the widgets and row
 * templates and forwards start clicks to the lianxisai object given to the constructor. The public
 * methods InitTimer, InitGameIcon, UpdateRank, initRewardData and SetEnableStartGame let the
 * caller push data in. UpdateRank records the user's score in myscore, and initRewardData reads it
 * to decide which rewards are claimable, so rank data should be applied before the reward table is
 * built. Cloned rows are destroyed on rebuild and when the panel is hidden.
 */
using LitJson;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace selnoLio
{
    class dlg_lianxisai
    {
        public static int s_ICON_W = 271;
        public static int s_ICON_H = 117;

        private lianxisai m_lxs;

        /// <summary>
        /// While false, every switch to the reward view asks m_lxs to query reward information
        /// again.
        /// </summary>
        bool m_rewardInfoGot;
        /// <summary>
        /// Tracks the clones added to the leaderboard and reward lists so they can be destroyed
        /// before a rebuild and when the panel is hidden.
        /// </summary>
        private List<GameObject> m_needDeleteRank  = new List<GameObject>();
        private List<GameObject> m_needDeleteReward = new List<GameObject>();
        private RectTransform m_dlg;

        /// <summary>
        /// A second start button object. SetEnableStartGame turns it on when starting is disabled
        /// and off when starting is enabled.
        /// </summary>
        private GameObject m_dissableBtn;
        private Text m_countdown;
        private Text m_ranking;
        private Text m_score;
        private Text m_1;
        private Text m_2;
        private Text m_3;
        private Image m_gameicon;
        private GameObject m_rank;
        private RectTransform m_content;
        private GameObject m_goRanks;
        private GameObject m_goRank1;
        private GameObject m_reward;
        private RectTransform m_rewardContent;
        private GameObject m_rewardRankItem;
        /// <summary>
        /// Holds the user's score from the last UpdateRank call, or 0 when no rank data was found.
        /// initRewardData compares it with each reward's rank_start.
        /// </summary>
        private float myscore;

        public dlg_lianxisai(lianxisai lxs)
        {
            m_lxs = lxs;
            m_needDeleteRank.Clear();
            m_needDeleteReward.Clear();
        }

        ~dlg_lianxisai()
        {

        }


        public void Init()
        {
            try
            {
                m_dlg = Helper.GetComponentType<RectTransform>("UICanvas/dlglianxisai");

                Button adding_money_button = Helper.GetComponentType<Button>("UICanvas/dlglianxisai/bg/btn_1");
                adding_money_button.onClick.AddListener(() => { MsgManager.EmitMsg(MSG_TYPE0.ADD_MONEY); });

                Button adding_hp_button = Helper.GetComponentType<Button>("UICanvas/dlglianxisai/bg/btn_2");
                adding_hp_button.onClick.AddListener(() => { MsgManager.EmitMsg(MSG_TYPE0.ADD_HP); });

                Button adding_uknow_button = Helper.GetComponentType<Button>("UICanvas/dlglianxisai/bg/btn_3");
                adding_uknow_button.onClick.AddListener(() => { MsgManager.EmitMsg(MSG_TYPE0.ADD_UNKNOW); });

                Button start_game_button = Helper.GetComponentType<Button>("UICanvas/dlglianxisai/bg/btn_kaishibisai");
                // The start click goes straight to the lianxisai instance instead of through
                // MsgManager, unlike the other buttons.
                start_game_button.onClick.AddListener(() => { m_lxs.QueryStart(); });

                m_dissableBtn = Helper.GetGameObject("UICanvas/dlglianxisai/bg/btn_kaishibisai2");

                Button btn = Helper.GetComponentType<Button>("UICanvas/dlglianxisai/bg/btn_fanhui");
                btn.onClick.AddListener(() => { MsgManager.EmitMsg(MSG_TYPE0.LXS_RETURN); });

                m_countdown = Helper.GetComponentType<Text>("UICanvas/dlglianxisai/bg/text_daojishi");
                m_ranking = Helper.GetComponentType<Text>("UICanvas/dlglianxisai/bg/text_paiming");

                m_1 = Helper.GetComponentType<Text>("UICanvas/dlglianxisai/bg/text_1");
                m_2 = Helper.GetComponentType<Text>("UICanvas/dlglianxisai/bg/text_2");
                m_3 = Helper.GetComponentType<Text>("UICanvas/dlglianxisai/bg/text_3");
                m_score = Helper.GetComponentType<Text>("UICanvas/dlglianxisai/bg/jiangli_bg/score");
                m_gameicon = Helper.GetComponentType<Image>("UICanvas/dlglianxisai/bg/gameicon");

                initRank();
                initReward();
            }
            catch (System.Exception e)
            {
                // An exception stops the remaining lookups, including initRank and initReward, and
                // is only logged, so later calls can meet null fields.
                Debug.LogError("初始化练习赛出错！"+e.Message);
            }
        }

        private void initRank()
        {
            m_rank = Helper.GetGameObject("UICanvas/dlglianxisai/bg/paihangbang_bg");
            m_content = Helper.GetComponentType<RectTransform>("UICanvas/dlglianxisai/bg/paihangbang_bg/Scroll View/Viewport/Content");
            m_goRanks = Helper.GetGameObject("UICanvas/dlglianxisai/bg/paihangbang_bg/Scroll View/Viewport/Content/item1");
            // Both rows are templates: item1 is used for the user's own rank and item2 for
            // everyone else. Both stay hidden, and only their clones are shown.
            m_goRanks.SetActive(false);
            m_goRank1 = Helper.GetGameObject("UICanvas/dlglianxisai/bg/paihangbang_bg/Scroll View/Viewport/Content/item2");
            m_goRank1.SetActive(false);

            Button btn = Helper.GetComponentType<Button>("UICanvas/dlglianxisai/bg/paihangbang_bg/gotoreward");
            // Removing listeners first keeps a single handler if Init runs more than once.
            btn.onClick.RemoveAllListeners();
            btn.onClick.AddListener(() => { ChangeRankReward(false); });
        }

        private void initReward()
        {
            m_reward = Helper.GetGameObject("UICanvas/dlglianxisai/bg/jiangli_bg");
            m_rewardContent = Helper.GetComponentType<RectTransform>("UICanvas/dlglianxisai/bg/jiangli_bg/Scroll View/Viewport/Content");
            m_rewardRankItem = Helper.GetGameObject("UICanvas/dlglianxisai/bg/jiangli_bg/Scroll View/Viewport/Content/item");
            m_rewardRankItem.SetActive(false);

            Button btn = Helper.GetComponentType<Button>("UICanvas/dlglianxisai/bg/jiangli_bg/gotorank");
            btn.onClick.RemoveAllListeners();
            btn.onClick.AddListener(() => { ChangeRankReward(true); });
        }


        //Start按钮禁用
        public void SetEnableStartGame( bool b )
        {
            if (b)
            {
                m_dissableBtn.SetActive(false);
            }
            else
            {
                m_dissableBtn.SetActive(true);
            }
        }

        public void Show( bool show )
        {
            if( show )
            {
                // Each show opens on the leaderboard view, whichever view was visible when the
                // panel was last hidden.
                m_dlg.anchoredPosition = Helper.CENTER_POS;
                m_1.text    = GameDataPool.s_ud.Money.ToString() ;
                m_2.text    = GameDataPool.s_ud.hp.ToString();
                if (GameDataPool.s_ud.buy_book == 0)
                {
                    m_3.text = "0";
                }
                else
                {
                    m_3.text = GameDataPool.s_ud.ticket_match.ToString();
                }

                //进来初始化左右两个版块
                m_rank.SetActive(true);
                m_reward.SetActive(false);
            }
            else
            {
                m_dlg.anchoredPosition = Helper.INVALID_POS;

                // Cloned rows are destroyed on hide, so the next show has empty lists until
                // UpdateRank and initRewardData run again.
                foreach (GameObject go in m_needDeleteRank)
                {
                    GameObject.Destroy(go);
                }
                foreach (GameObject go in m_needDeleteReward)
                {
                    GameObject.Destroy(go);
                }
            }
        }

        /// <summary>
        /// Refreshes the same three counters as Show(true) without moving the panel or touching the
        /// lists.
        /// </summary>
        public void ResUpdate()
        {
            m_1.text = GameDataPool.s_ud.Money.ToString();
            m_2.text = GameDataPool.s_ud.hp.ToString();
            if (GameDataPool.s_ud.buy_book == 0)
            {
                m_3.text = "0";
            }
            else
            {
                m_3.text = GameDataPool.s_ud.ticket_match.ToString();
            }
        }

        //切换到排名还是奖励
        private void ChangeRankReward(bool rank)
        {
            if (rank)
            {
                m_reward.SetActive(false);
                m_rank.SetActive(true);
            }
            else
            {
                m_rank.SetActive(false);
                m_reward.SetActive(true);
                if ( !m_rewardInfoGot)
                {
                    m_lxs.DoQueryRewardInfos();
                }
            }
        }

        //设置游戏icon
        public void InitGameIcon( Texture2D tex )
        {
            // The new sprite covers the whole texture and reuses the pivot of the sprite already
            // on the image, so the image must have a sprite before this is called.
            m_gameicon.sprite = Sprite.Create(tex, new Rect(new Vector2(0, 0), new Vector2(tex.width, tex.height)), m_gameicon.sprite.pivot);
        }

        //倒计时
        public void InitTimer( string t )
        {
            m_countdown.text = t ;
        }

        //排名
        public void UpdateRank(int matchid)
        {
            // Reset first, so a matchid with no entry in IndivTournamentRankList leaves the score
            // at 0 and the lists untouched.
            myscore = 0;
            MatchRankListData mrd = null;
            if(RankManager.Instance.IndivTournamentRankList.TryGetValue(matchid,out mrd))
            {
                foreach (GameObject go in m_needDeleteRank)
                {
                    GameObject.Destroy(go);
                }
                for (int i = 0, c = mrd.RankList.Count; i < c; ++i)
                {
                    MatchRankData rank = mrd.RankList[i];

                    // Rows are matched to the user by RankIndex. With the user at rank 5, the row
                    // whose RankIndex is 5 is built from the item1 template and every other row
                    // from item2.
                    bool  rankself = (rank.RankIndex == mrd.UserRank.RankIndex);
                    var obj = GameObject.Instantiate<GameObject>(rankself ? m_goRanks : m_goRank1, Vector3.zero, Quaternion.identity);
                    obj.transform.SetParent(m_content.transform,false);
                    obj.name = "itemcopy" +i;
                    obj.SetActive(true);
                    m_needDeleteRank.Add(obj);

                    Transform index = obj.transform.Find("index");
                    Text idx = index.gameObject.GetComponent<Text>();
                    idx.text = rank.RankIndex.ToString();

                    Transform name = obj.transform.Find("name");
                    Text na = name.gameObject.GetComponent<Text>();
                    na.text = rank.Name;

                    Transform score = obj.transform.Find("score");
                    Text s = score.gameObject.GetComponent<Text>();
                    s.text = rank.Score.ToString();

                }
                // A user RankIndex of -1 is shown as 0; any other index is shown as it is.
                if (mrd.UserRank.RankIndex == -1)
                {
                    m_ranking.text = "0";
                }
                else
                {
                    m_ranking.text = mrd.UserRank.RankIndex.ToString();
                }
                myscore = mrd.UserRank.Score;
            }
        }

        public void initRewardData()
        {
            // Returns before touching any rows when the config or its reward_columns list is
            // missing, so the existing rows stay as they are.
            if (m_lxs == null) return ;
            if (m_lxs.m_config == null) return ;
            if (m_lxs.m_config.reward_columns == null) return ;

            foreach (GameObject go in m_needDeleteReward)
            {
                GameObject.Destroy(go);
            }

            for (int i = 0, c = m_lxs.m_config.reward_columns.Count; i < c; ++i)
            {
                Reward reward = m_lxs.m_config.reward_columns[i];
                
                // Each reward row takes one of three states, checked in order: already claimed,
                // score too low, or claimable. Only the claimable state gets a click handler.
                bool rewarded =  UserDataManager.Instance.GetRewardMissionLingquByID(reward.rank_id);

                var obj = GameObject.Instantiate<GameObject>(m_rewardRankItem, Vector3.zero, Quaternion.identity);
                obj.transform.SetParent(m_rewardContent.transform, false);
                obj.name = "itemcopy" + i;
                obj.SetActive(true);
                m_needDeleteReward.Add(obj);

                //名称
                Transform name = obj.transform.Find("content");
                Text temp1 = name.gameObject.GetComponent<Text>();
                temp1.text = reward.column_desc;

                //奖励物品数量
                Transform itemcount = obj.transform.Find("itemcount");
                Text temp2 = itemcount.gameObject.GetComponent<Text>();
                temp2.text = reward.item_value.ToString();

                //奖励按钮
                Transform lingqu = obj.transform.Find("lingqu");
                Button btn = lingqu.gameObject.GetComponent<Button>();
                
                // Claimed status wins over score, so a claimed reward shows award1 even when the
                // score qualifies. Otherwise, with myscore 80 and rank_start 100 the row shows
                // award2 and gets no handler, while with myscore 100 it is claimable.
                if (rewarded)
                {
                    //已经领取过了
                    string path2 = "award1";
                    // Resources.Load returns null when no asset has that name, and the null check
                    // then leaves the template's sprite on the button.
                    Texture2D tex2 = (Texture2D)Resources.Load(path2);
                    if (tex2 != null)
                    {
                        Sprite sprite2 = Sprite.Create(tex2, new Rect(0, 0, tex2.width, tex2.height), new Vector2(0.5F, 0.5F));
                        btn.image.sprite = sprite2;
                    }
                }
                else if (myscore < reward.rank_start)
                {
                    //积分不满足
                    string path2 = "award2";
                    Texture2D tex2 = (Texture2D)Resources.Load(path2);//这边是不可领取的图片
                    if (tex2 != null)
                    {
                        Sprite sprite2 = Sprite.Create(tex2, new Rect(0, 0, tex2.width, tex2.height), new Vector2(0.5F, 0.5F));
                        btn.image.sprite = sprite2;
                    }
                }
                else
                {
                    //积分满足
                    string path2 = "jiangli_lingqu";
                    Texture2D tex2 = (Texture2D)Resources.Load(path2);
                    if (tex2 != null)
                    {
                        Sprite sprite2 = Sprite.Create(tex2, new Rect(0, 0, tex2.width, tex2.height), new Vector2(0.5F, 0.5F));
                        btn.image.sprite = sprite2;
                    }
                        
                    //添加领取方法
                    Debug.Log("奖励领取");
                    // A click emits CLICK_REWARD_ with the reward's rank_id, item_type and
                    // item_value. Clearing first leaves this as the button's only handler.
                    btn.onClick.RemoveAllListeners();
                    btn.onClick.AddListener(()=> { Debug.Log("奖励领取 Click  "+reward.rank_id); MsgManager.EmitMsg(MSG_TYPE3.CLICK_REWARD_, reward.rank_id, reward.item_type, reward.item_value); });
                }
            }
            // Shows the score used for the checks above, which is 0 if UpdateRank found no data
            // for the match.
            m_score.text = myscore.ToString();
        }
    }
}
