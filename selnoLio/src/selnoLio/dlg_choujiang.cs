/*
 * Drives a 14-slot prize-draw dialog. Init binds UI objects by hierarchy path and turns button
 * clicks into MsgManager messages. InitData fills each slot's icon, count and rarity frame from
 * UserDataManager's item list. Start, Next and Update animate a highlight that circles the slots:
 * Start moves the pending draw results into a queue, Next pops one and starts a spin, and the
 * per-frame Update steps the highlight until it lands on that slot, then emits CHOUJIANG_RESULT. A
 * further spin begins only when Next is called again, and the dialog is shown or hidden by moving
 * its anchored position.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using LitJson;

namespace selnoLio
{
    class dlg_choujiang
    {
        /// <summary>
        /// Slot count; it sizes every per-slot array and bounds the highlight index in Update.
        /// </summary>
        static ushort ITEM_SIZE = 14;

        RectTransform m_dlg;
        GameObject m_activeBG;
        /// <summary>
        /// Highlight overlay for each slot; once UpdateRound has run, only one of them is active.
        /// </summary>
        GameObject[] m_itemBG = new GameObject[ITEM_SIZE]; 
        Button m_return;
        Button[] m_iconBtn = new Button[ITEM_SIZE];
        Text[] m_iconNum = new Text[ITEM_SIZE];
        Image[] m_rarity = new Image[ITEM_SIZE];
        Image[] m_icon = new Image[ITEM_SIZE];
        Button m_once;
        Text m_title;
        Text m_1;
        Text m_2;
        Text m_3;

        /// <summary>
        /// Pending draw results, filled by Start and consumed one per Next call; each value is a
        /// 1-based slot number, matched in Update against m_roundIndex + 1.
        /// </summary>
        Queue<int> m_result = new Queue<int>();
        /// <summary>
        /// True while the highlight is spinning; it gates Update and makes the draw button ignore
        /// clicks.
        /// </summary>
        bool m_startRound = false;
        float m_roundTimer;
        /// <summary>
        /// The highlighted 0-based slot; it is not reset between spins, so each spin starts where
        /// the last one stopped.
        /// </summary>
        int m_roundIndex;
        /// <summary>
        /// Number of times the highlight has wrapped past the last slot in the current spin.
        /// </summary>
        int m_roundCounter;
        int current_idx;

        public dlg_choujiang()
        {
        }

        public bool Init()
        {
            // Init returns true even when a lookup throws; the exception is only logged, and
            // fields bound after the failing lookup stay null.
            try
            {
                m_dlg = Helper.GetComponentType<RectTransform>("UICanvas/dlgchoujiang");
                m_activeBG = Helper.GetGameObject("UICanvas/dlgchoujiang/bg/huodong_bg");

                for (int i = 0; i < ITEM_SIZE; ++i)
                {
                    m_itemBG[i] = Helper.GetGameObject("UICanvas/dlgchoujiang/bg/items/item" + (i + 1) + "/item");
                    // Only slot 0 starts highlighted, matching m_roundIndex's initial value of 0.
                    if (i > 0)
                    {
                        m_itemBG[i].SetActive(false);
                    }
                    string prefix = "UICanvas/dlgchoujiang/bg/items/item" + (i + 1);
                    m_icon[i] = Helper.GetComponentType<Image>(prefix + "/img");
                    m_iconBtn[i] = Helper.GetComponentType<Button>(prefix + "/Button");
                    m_iconNum[i] = Helper.GetComponentType<Text>(prefix + "/Button/Text");
                    m_rarity[i] = Helper.GetComponentType<Image>(prefix + "/Image");
                }

                for (int i = 0; i < ITEM_SIZE; ++i)
                {
                    // Clearing first means a repeated Init leaves each slot button with a single
                    // handler.
                    m_iconBtn[i].onClick.RemoveAllListeners();
                }

                // Each slot button reports its own 0-based index with CHOUJIANG_ITEM_CLICK.
                m_iconBtn[0].onClick.AddListener(() =>
                {
                    MsgManager.EmitMsg<int>(MSG_TYPE1.CHOUJIANG_ITEM_CLICK, 0);
                });
                m_iconBtn[1].onClick.AddListener(() =>
                {
                    MsgManager.EmitMsg<int>(MSG_TYPE1.CHOUJIANG_ITEM_CLICK, 1);
                });
                m_iconBtn[2].onClick.AddListener(() =>
                {
                    MsgManager.EmitMsg<int>(MSG_TYPE1.CHOUJIANG_ITEM_CLICK, 2);
                });
                m_iconBtn[3].onClick.AddListener(() =>
                {
                    MsgManager.EmitMsg<int>(MSG_TYPE1.CHOUJIANG_ITEM_CLICK, 3);
                });
                m_iconBtn[4].onClick.AddListener(() =>
                {
                    MsgManager.EmitMsg<int>(MSG_TYPE1.CHOUJIANG_ITEM_CLICK, 4);
                });
                m_iconBtn[5].onClick.AddListener(() =>
                {
                    MsgManager.EmitMsg<int>(MSG_TYPE1.CHOUJIANG_ITEM_CLICK, 5);
                });
                m_iconBtn[6].onClick.AddListener(() =>
                {
                    MsgManager.EmitMsg<int>(MSG_TYPE1.CHOUJIANG_ITEM_CLICK, 6);
                });
                m_iconBtn[7].onClick.AddListener(() =>
                {
                    MsgManager.EmitMsg<int>(MSG_TYPE1.CHOUJIANG_ITEM_CLICK, 7);
                });
                m_iconBtn[8].onClick.AddListener(() =>
                {
                    MsgManager.EmitMsg<int>(MSG_TYPE1.CHOUJIANG_ITEM_CLICK, 8);
                });
                m_iconBtn[9].onClick.AddListener(() =>
                {
                    MsgManager.EmitMsg<int>(MSG_TYPE1.CHOUJIANG_ITEM_CLICK, 9);
                });
                m_iconBtn[10].onClick.AddListener(() =>
                {
                    MsgManager.EmitMsg<int>(MSG_TYPE1.CHOUJIANG_ITEM_CLICK, 10);
                });
                m_iconBtn[11].onClick.AddListener(() =>
                {
                    MsgManager.EmitMsg<int>(MSG_TYPE1.CHOUJIANG_ITEM_CLICK, 11);
                });
                m_iconBtn[12].onClick.AddListener(() =>
                {
                    MsgManager.EmitMsg<int>(MSG_TYPE1.CHOUJIANG_ITEM_CLICK, 12);
                });
                m_iconBtn[13].onClick.AddListener(() =>
                {
                    MsgManager.EmitMsg<int>(MSG_TYPE1.CHOUJIANG_ITEM_CLICK, 13);
                });
                  
                m_return = Helper.GetComponentType<Button>("UICanvas/dlgchoujiang/bg/btn_fanhui");
                m_return.onClick.AddListener(() =>
                {
                    MsgManager.EmitMsg(MSG_TYPE0.CHOUJIANG_CLICK_RETURN);
                });

                // Buttons 1 to 3 only emit ADD_MONEY, ADD_HP and ADD_UNKNOW; this dialog changes
                // no value itself.
                Button btn_1 = Helper.GetComponentType<Button>("UICanvas/dlgchoujiang/bg/btn_1");
                btn_1.onClick.AddListener(() =>
                {
                    MsgManager.EmitMsg(MSG_TYPE0.ADD_MONEY);
                });

                Button btn_2 = Helper.GetComponentType<Button>("UICanvas/dlgchoujiang/bg/btn_2");
                btn_2.onClick.AddListener(() =>
                {
                    MsgManager.EmitMsg(MSG_TYPE0.ADD_HP);
                });

                Button btn_3 = Helper.GetComponentType<Button>("UICanvas/dlgchoujiang/bg/btn_3");
                btn_3.onClick.AddListener(() =>
                {
                    MsgManager.EmitMsg(MSG_TYPE0.ADD_UNKNOW);
                });

                m_once = Helper.GetComponentType<Button>("UICanvas/dlgchoujiang/bg/btn_chouyici");
                m_once.onClick.AddListener(() =>
                {
                    // Clicks during a spin are dropped, so no new draw is requested until the
                    // current one has emitted its result.
                    if(m_startRound == true)
                    {
                        return;
                    }   
                    MsgManager.EmitMsg<int>(MSG_TYPE1.CHOUJIANG_BUTTON_CLICK, 1);
                });
                // Label of the draw button, rewritten by SetLestCount with the remaining ticket
                // count.
                m_title = Helper.GetComponentType<Text>("UICanvas/dlgchoujiang/bg/btn_chouyici/Text");

                m_1 = Helper.GetComponentType<Text>("UICanvas/dlgchoujiang/bg/text_1");
                m_2 = Helper.GetComponentType<Text>("UICanvas/dlgchoujiang/bg/text_2");
                m_3 = Helper.GetComponentType<Text>("UICanvas/dlgchoujiang/bg/text_3");
            }
            catch(Exception e)
            {
                Debug.LogError("抽奖活动界面 init 失败: " + e.Message);
            }
            return true;
        }

        void SetLestCount(int count)
        {
            // For example, a count of 3 puts 3 inside the label's parentheses.
            m_title.text = "马上抽奖(剩余" + count + ")";
        }

        public void UpdateWhenChoujiangjuanChange()
        {
            SetLestCount(GameDataPool.s_ud.ticket_prize);
        }

        /// <summary>
        /// Slot i takes the i-th entry of m_drawItems; type 1 pictures load from a URL through the
        /// game client, type 2 from Resources, and any other type keeps the slot's current icon.
        /// </summary>
        public void InitData()
        {
            List<DrawItemInfo> items = UserDataManager.Instance.m_drawItems;
            for (int i = 0; i < items.Count; ++i)
            {
                DrawItemInfo itemInfo = items[i];
                if (itemInfo.type == 1)
                {
                    GameMain.GetGameClient().InitOnlinePicture(itemInfo.pic, m_icon[i].gameObject);
                }
                else if (itemInfo.type == 2)
                {
                    string localPath = "props/" + itemInfo.pic;
                    // Drops the last four characters, expecting a four-character extension such as
                    // .png, because Resources.Load takes paths without one: pic "gem.png" becomes
                    // "props/gem".
                    localPath = localPath.Substring(0, localPath.Length - 4);
                    Debug.Log(localPath);
                    // A missing asset gives null, and the slot then keeps its previous sprite.
                    Texture2D temp = (Texture2D)Resources.Load(localPath);
                    if (temp != null)
                    {
                        Sprite sp = Sprite.Create(temp, new Rect(0, 0, temp.width, temp.height), new Vector2(0.5f, 0.5f));
                        m_icon[i].sprite = sp;
                    }
                }
                m_iconNum[i].text = itemInfo.count.ToString();
                // Levels 1 to 4 pick one of four frames; any other level falls back to the level-1
                // frame.
                string rarity_pic = "item/item";
                if (itemInfo.level == 1)
                {
                    rarity_pic = "item/item";
                }
                else if (itemInfo.level == 2)
                {
                    rarity_pic = "item/item1";
                }
                else if (itemInfo.level == 3)
                {
                    rarity_pic = "item/item2";
                }
                else if (itemInfo.level == 4)
                {
                    rarity_pic = "item/item3";
                }
                Texture2D pic_temp = (Texture2D)Resources.Load(rarity_pic);
                if (pic_temp != null)
                {
                    Sprite sp = Sprite.Create(pic_temp, new Rect(0, 0, pic_temp.width, pic_temp.height), new Vector2(0.5f, 0.5f));
                    m_rarity[i].sprite = sp;
                }
            }
            // Refreshes the draw button's remaining count after the slots are filled.
            SetLestCount(GameDataPool.s_ud.ticket_prize); 
        }

        // 开始随机
        public void Start()
        {
            // Results are copied into the queue and the shared list is cleared, so a second Start
            // without new results adds nothing, and results left over from an earlier Start stay
            // queued ahead of the new ones.
            List<int> result = UserDataManager.Instance.m_drawResult;
            foreach(var r in result)
            {
                m_result.Enqueue(r);
            }
            UserDataManager.Instance.m_drawResult.Clear();

            // Starts the first spin at once; the remaining results wait for later Next calls.
            Next();
        }

        public bool Next()
        {
            // With an empty queue no spin starts and the dialog stays idle.
            if (m_result.Count <= 0)
            {
                return false;
            }
            current_idx = m_result.Dequeue();

            // 开始循环
            m_startRound = true;
            // The wrap count restarts for each spin, but the highlight position does not.
            m_roundCounter = 0;

            return true;
        }

        public void UpdateRound(int index)
        {
            // Lights exactly the given slot and hides every other overlay.
            for (int i = 0; i < ITEM_SIZE; ++i)
            {
                if (i == index)
                {
                    m_itemBG[i].SetActive(true);
                }
                else
                {
                    m_itemBG[i].SetActive(false);
                }
            }
        }

        public void Show(bool show)
        {
            if (show)
            {
                // Showing also refreshes the resource counters through ToUpdateRes.
                m_dlg.anchoredPosition = Helper.CENTER_POS;
                ToUpdateRes();
            }
            else
            {
                m_dlg.anchoredPosition = Helper.INVALID_POS;
            }
        }
        public void Update()
        {
            if(m_startRound == true)
            {
                // Steps once the accumulated frame time exceeds 0.1 s; the timer resets to 0
                // instead of subtracting, so each step lasts at least 0.1 s and a little longer at
                // low frame rates.
                if((m_roundTimer += Time.deltaTime) > 0.1)
                {
                    m_roundTimer = 0;
                    ++m_roundIndex;
                    if(m_roundIndex >= ITEM_SIZE)
                    {
                        m_roundIndex = 0;
                        ++m_roundCounter;
                    }
                    // The spin ends after two wraps, the first time the highlight reaches slot
                    // current_idx - 1. For example, with current_idx 5 and a start at index 0, it
                    // takes 14 steps to wrap once, 14 more to wrap twice, then 4 more to reach
                    // index 4: 32 steps, about 3.2 s.
                    if(m_roundCounter == 2 && m_roundIndex == (current_idx - 1))
                    {
                        m_roundCounter = 0;
                        m_startRound = false;

                        // Reports the landing slot as a 0-based index, one less than the queued
                        // value.
                        MsgManager.EmitMsg<int>(MSG_TYPE1.CHOUJIANG_RESULT, m_roundIndex);
                    }
                    // Runs on the final step too, so the landing slot stays lit after the spin
                    // stops.
                    UpdateRound(m_roundIndex);
                }
            }
        }
        
        public void ToUpdateRes()
        {
            m_1.text = GameDataPool.s_ud.Money.ToString();
            m_2.text = GameDataPool.s_ud.hp.ToString();
            // When buy_book is 0, the third counter shows 0 whatever ticket_match holds.
            if (GameDataPool.s_ud.buy_book == 0)
            {
                m_3.text = "0";
            }
            else
            {
                m_3.text = GameDataPool.s_ud.ticket_match.ToString();
            }
        }

        public void ToUpdatePrize()
        {
            // Same refresh as UpdateWhenChoujiangjuanChange: it rewrites the draw button label
            // from ticket_prize.
            UpdateWhenChoujiangjuanChange();
        }
    }
}
