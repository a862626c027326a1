/*
 * Drives the ranked-match screen. Init looks up every UI element by path once, wires the fixed
 * buttons to MsgManager messages or to the owning zhengshisai, and subscribes to three value
 * messages. Each Show(true) call fills the counters, category art, score text and rank icons from
 * GameDataPool.s_ud and UserDataManager, then moves the dialog on screen. SetEnableStartGame,
 * SetEndGame and SetBeforeGame switch between two overlays and rebind the join button. Init must
 * run before Show or the state setters, because they use only fields that Init assigns.
 */
using UnityEngine;
using UnityEngine.UI;

namespace selnoLio
{
    // 正式赛
    class dlg_zhengshisai
    {
        RectTransform m_dlg;
        GameObject haventplay;
        Button m_return;
        Button m_joinGame;
        Button m_addCount;
        Button m_practice;
        Button m_share;
        Text m_score;
        Text m_info;
        Text m_chanceCount;
        Text m_1;
        Text m_2;
        Text m_3;

        GameObject m_lishi;
        GameObject m_minshu;
        GameObject m_wenxue;
        GameObject m_chuantongyishu;
        GameObject m_zhuzibaijia;

        GameObject m_jijiangkaishi;
        GameObject m_jieshuzhuangtai;

        /// <summary>
        /// Sizes both icon arrays and the Image0 to Image4 path suffixes, so it must match the
        /// number of child images under both left and right.
        /// </summary>
        const int ICON_COUNT = 5;
        GameObject[] leftIcon = new GameObject[ICON_COUNT];
        GameObject[] rightIcon = new GameObject[ICON_COUNT];
        zhengshisai m_zss;

        /// <summary>
        /// The owning zhengshisai receives QueryStart when the join button is enabled.
        /// </summary>
        public dlg_zhengshisai(zhengshisai zss)
        {
            // Never checked for null; the return button, the practice button and the join listener
            // all call through it.
            m_zss = zss;
        }

        /// <summary>
        /// The true result does not prove every lookup worked: an exception thrown after the icon
        /// arrays are filled is only logged, and Init still returns true.
        /// </summary>
        public bool Init()
        {
            try
            {
                haventplay = Helper.GetGameObject("UICanvas/dlgzhengshisai/bg/weice");
                m_lishi = Helper.GetGameObject("UICanvas/dlgzhengshisai/bg/lishi");
                m_minshu = Helper.GetGameObject("UICanvas/dlgzhengshisai/bg/minshu");
                m_wenxue = Helper.GetGameObject("UICanvas/dlgzhengshisai/bg/wenxue");
                m_chuantongyishu = Helper.GetGameObject("UICanvas/dlgzhengshisai/bg/chuantongyishu");
                m_zhuzibaijia = Helper.GetGameObject("UICanvas/dlgzhengshisai/bg/zhuzibaijia");

                m_jijiangkaishi = Helper.GetGameObject("UICanvas/dlgzhengshisai/bg/jijiangkaishi");
                m_jieshuzhuangtai = Helper.GetGameObject("UICanvas/dlgzhengshisai/bg/jieshuzhuangtai");
                
                m_dlg = Helper.GetComponentType<RectTransform>("UICanvas/dlgzhengshisai");

                for(int i = 0; i < ICON_COUNT; i ++){
					leftIcon[i] = Helper.GetGameObject("UICanvas/dlgzhengshisai/bg/left/Image" + i.ToString());
					rightIcon[i] = Helper.GetGameObject("UICanvas/dlgzhengshisai/bg/right/Image" + i.ToString());
                }
                m_return = Helper.GetComponentType<Button>("UICanvas/dlgzhengshisai/bg/btn_fanhui");
                // Hiding goes through the owning zhengshisai rather than through this class's own
                // Show.
                m_return.onClick.AddListener(
                    () =>
                    {
                        m_zss.Show(false);
                    }
                    );

                // These buttons are locals, and their listeners are never removed, so calling Init
                // twice would emit each message twice per click.
                Button btn_1 = Helper.GetComponentType<Button>("UICanvas/dlgzhengshisai/bg/btn_1");
                btn_1.onClick.AddListener(() => { MsgManager.EmitMsg(MSG_TYPE0.ADD_MONEY); }
                    );
                Button btn_2 =  Helper.GetComponentType<Button>("UICanvas/dlgzhengshisai/bg/btn_2");
                btn_2.onClick.AddListener(() => { MsgManager.EmitMsg(MSG_TYPE0.ADD_HP); }
                    );
                Button btn_3 = Helper.GetComponentType<Button>("UICanvas/dlgzhengshisai/bg/btn_3");
                btn_3.onClick.AddListener(() => { MsgManager.EmitMsg(MSG_TYPE0.ADD_UNKNOW); }
                    );
                // 参加比赛
                m_joinGame = Helper.GetComponentType<Button>("UICanvas/dlgzhengshisai/bg/btn_canjiabisai");

                // 参加机会
                m_addCount = Helper.GetComponentType<Button>("UICanvas/dlgzhengshisai/bg/btn_canjiajihui");
                m_addCount.onClick.AddListener(() => { MsgManager.EmitMsg(MSG_TYPE0.ADD_ZIGE); }
                    );

                // 参加练习赛
                m_practice = Helper.GetComponentType<Button>("UICanvas/dlgzhengshisai/bg/btn_canjialianxisai");
                // The dialog is hidden before MAIN_LIANXISAI is emitted, so any handler of that
                // message runs with this screen already closed.
                m_practice.onClick.AddListener(() => { m_zss.Show(false); MsgManager.EmitMsg(MSG_TYPE0.MAIN_LIANXISAI); }
                    );

                m_score = Helper.GetComponentType<Text>("UICanvas/dlgzhengshisai/bg/text_chengji");
                m_info = Helper.GetComponentType<Text>("UICanvas/dlgzhengshisai/bg/text_tishi");
                m_chanceCount = Helper.GetComponentType<Text>("UICanvas/dlgzhengshisai/bg/text_jihui");
                m_1 = Helper.GetComponentType<Text>("UICanvas/dlgzhengshisai/bg/text_1");
                m_2 = Helper.GetComponentType<Text>("UICanvas/dlgzhengshisai/bg/text_2");
                m_3 = Helper.GetComponentType<Text>("UICanvas/dlgzhengshisai/bg/text_3");
            }
            catch (System.Exception ex) {
                Debug.LogError("正式赛初始化失败:" + ex.Message);
            }
            // Runs outside the try, so a failed lookup above makes this loop throw and the value
            // handlers are never registered.
            for (int i = 0; i < ICON_COUNT; i++)
            {
                rightIcon[i].SetActive(false);
            }

			// The three counters update live while the dialog exists, without waiting for Show to
			// run again.
			MsgManager.Register<uint>(MSG_TYPE1.VALUE_1, new Callback<uint>(Value1Change));
			MsgManager.Register<uint>(MSG_TYPE1.VALUE_2, new Callback<uint>(Value2Change));
			MsgManager.Register<uint>(MSG_TYPE1.VALUE_3, new Callback<uint>(Value3Change));
            // The value handlers are registered on every Init call, so a second Init registers
            // them again.
            return true;
        }

        /// <summary>
        /// The join button works only in this state; SetEndGame and SetBeforeGame remove its
        /// listener, so clicking then does nothing.
        /// </summary>
        public void SetEnableStartGame()
        {
            m_jieshuzhuangtai.SetActive(false);
            m_jijiangkaishi.SetActive(false);
            // Clearing first keeps exactly one QueryStart listener; without it, each repeated call
            // would add another and one click would call QueryStart several times.
            m_joinGame.onClick.RemoveAllListeners();
            m_joinGame.onClick.AddListener(() =>
                {
                    m_zss.QueryStart();
                });
        }

        public void SetEndGame()
        {
            // Across these three setters the end and upcoming overlays are never left active
            // together.
            m_jieshuzhuangtai.SetActive(true);
            m_jijiangkaishi.SetActive(false);
            m_joinGame.onClick.RemoveAllListeners();
        }

        public void SetBeforeGame()
        {
            m_jieshuzhuangtai.SetActive(false);
            m_jijiangkaishi.SetActive(true);
            m_joinGame.onClick.RemoveAllListeners();
        }

        /// <summary>
        /// Hiding only moves the dialog off screen; panels, texts and icons keep their state until
        /// the next Show(true) rewrites them.
        /// </summary>
        public void Show(bool show)
        {
            if(show)
            {
                // Only videoType 1 to 5 switch the category art; any other value leaves the
                // previous category showing.
                switch (GameDataPool.s_ud.videoType)
                {
                    case 1: // 历史
                        m_lishi.SetActive(true);
                        m_minshu.SetActive(false);
                        m_wenxue.SetActive(false);
                        m_chuantongyishu.SetActive(false);
                        m_zhuzibaijia.SetActive(false);
                        break;
                    case 2:     // 文学
                        m_lishi.SetActive(false);
                        m_minshu.SetActive(false);
                        m_wenxue.SetActive(true);
                        m_chuantongyishu.SetActive(false);
                        m_zhuzibaijia.SetActive(false);
                        break;
                    case 3:     // 艺术
                        // Value 3 turns on the minshu object, while value 5 is the one that turns
                        // on chuantongyishu.
                        m_lishi.SetActive(false);
                        m_minshu.SetActive(true);
                        m_wenxue.SetActive(false);
                        m_chuantongyishu.SetActive(false);
                        m_zhuzibaijia.SetActive(false);
                        break;
                    case 4:   // 诸子百家
                        m_lishi.SetActive(false);
                        m_minshu.SetActive(false);
                        m_wenxue.SetActive(false);
                        m_chuantongyishu.SetActive(false);
                        m_zhuzibaijia.SetActive(true);
                        break;
                    case 5:   // 传统艺术
                        m_lishi.SetActive(false);
                        m_minshu.SetActive(false);
                        m_wenxue.SetActive(false);
                        m_chuantongyishu.SetActive(true);
                        m_zhuzibaijia.SetActive(false);
                        break;
                }


                m_dlg.anchoredPosition = Helper.CENTER_POS;
                // Money and hp are read fresh on each open; later VALUE_1 and VALUE_2 messages
                // overwrite these texts through Value1Change and Value2Change.
                m_1.text = GameDataPool.s_ud.Money.ToString();
                m_2.text = GameDataPool.s_ud.hp.ToString();
                // When buy_book is 0 the chance count text is left unchanged and only m_3 shows
                // zero.
                if (GameDataPool.s_ud.buy_book == 0)
                {
                    m_3.text = "0";
                }
                else
                {
                    // Both texts show the same ticket_match value in this branch.
                    m_3.text = GameDataPool.s_ud.ticket_match.ToString();
                    m_chanceCount.text = GameDataPool.s_ud.ticket_match.ToString();
                }

                // grade indexes the five icons: -1 means no score yet and hides them all, while 0
                // to 4 follow the rank names from 入门 to 特级.
                int grade = 0;
                m_score.text = UserDataManager.Instance.m_zs_score.ToString();
                // A score of exactly zero counts as never played, whatever the rank text says.
                if (UserDataManager.Instance.m_zs_score == 0)
                {
                    grade = -1;
                    m_info.text = "您还没有参加过 正式测评";
                    haventplay.SetActive(true);
                }
                else
                {
                    haventplay.SetActive(false);
                    // A rank text not listed here keeps grade 0 and leaves m_info showing whatever
                    // it showed before.
                    switch (UserDataManager.Instance.m_zs_rank_text)
                    {
                        case "入门":
                            // For example, with m_zs_score_next at 20 and rank 入门, the text reads
                            // 再提高20分升入初级阶段.
                            m_info.text = "再提高" + UserDataManager.Instance.m_zs_score_next + "分升入初级阶段";
                            grade = 0;
                            break;
                        case "初级":
                            m_info.text = "再提高" + UserDataManager.Instance.m_zs_score_next + "分升入中级阶段";
                            grade = 1;
                            break;
                        case "中级":
                            m_info.text = "再提高" + UserDataManager.Instance.m_zs_score_next + "分升入高级阶段";
                            grade = 2;
                            break;
                        case "高级":
                            m_info.text = "再提高" + UserDataManager.Instance.m_zs_score_next + "分升入特级阶段";
                            grade = 3;
                            break;
                        case "特级":
                            m_info.text = "";
                            grade = 4;
                            break;
                    }
                }

                // Example: grade 2 turns on only leftIcon[2]; grade -1 matches no index, so all
                // five icons are hidden.
                for (int i = 0; i < leftIcon.Length; i++)
                {
                    if (i != grade)
                    {
                        leftIcon[i].SetActive(false);
                    }
                    else
                    {
                        leftIcon[i].SetActive(true);
                    }
                }

                // These icons were hidden in Init but still follow the grade here, matching the
                // left side.
                for (int i = 0; i < rightIcon.Length; i++)
                {
                    if (i != grade)
                    {
                        rightIcon[i].SetActive(false);
                    }
                    else
                    {
                        rightIcon[i].SetActive(true);
                    }
                }
            }
            else
            {
                m_dlg.anchoredPosition = Helper.INVALID_POS;
            }
        }

		/// <summary>
		/// Writes the pushed value straight into the text, even while the dialog is off screen; the
		/// next Show(true) replaces it with the value read from GameDataPool.
		/// </summary>
		public void Value1Change(uint value)
		{
            m_1.text = value.ToString();
		}	
		
		public void Value2Change(uint value)
		{
            m_2.text = value.ToString();
		}	
		
		/// <summary>
		/// Updates only m_3, not m_chanceCount, so the two texts can disagree until Show recomputes
		/// them from ticket_match.
		/// </summary>
		public void Value3Change(uint value)
		{
            m_3.text = value.ToString();
		}
    }
}
