/*
 * Drives a ten-slot game list dialog. Init looks up each slot's icon, lock image, lock button and
 * item button under UICanvas/dlgsaishilibiao, hides the lock parts, and wires every button to send
 * a MsgManager message. Slot buttons carry their slot index in that message. Show moves the dialog
 * on or off screen by its anchored position and refreshes three counters from GameDataPool.s_ud
 * each time it opens. InitGameIcon sets a slot's picture and shows or hides its lock image and
 * lock button together. Init must run before Show or InitGameIcon, because those read the fields
 * it fills.
 */
using UnityEngine;
using UnityEngine.UI;

namespace selnoLio
{
    class dlg_gamelist
    {
        GameList m_gameList;
        RectTransform m_dlg;
        public dlg_gamelist(GameList gl)
        {
            m_gameList = gl;
        }
        /// <summary>
        /// Slot count: every array below is sized by it, and Init looks up item1 to item10, so the
        /// scene needs that many items.
        /// </summary>
        const int ALL_GAME = 10;
        Text m_1;
        Text m_2;
        Text m_3;
        Image[] m_allIcons = new Image[ALL_GAME];
        Image[] m_allGamesLock = new Image[ALL_GAME];
        Button[] m_allGamesBtn = new Button[ALL_GAME];
        Button[] m_allLockBtn = new Button[ALL_GAME];

        public void Init()
        {
            Debug.Log("Init GameList!!!!!!!!!!!!!!!!!!!!!");
            m_dlg = Helper.GetComponentType<RectTransform>("UICanvas/dlgsaishilibiao");
            // Paths are 1-based: slot index i maps to item(i+1), so index 0 is item1.
            for (int i = 0; i < ALL_GAME; ++i)
            {
                string itempath = "UICanvas/dlgsaishilibiao/item" + (i+1);
                string iconPath = itempath+"/icon";
                m_allIcons[i] = Helper.GetComponentType<Image>(iconPath);

                string suoPath = itempath+"/suo";
                m_allGamesLock[i] = Helper.GetComponentType<Image>(suoPath);
                // The lock image and lock button start hidden, and only InitGameIcon with locked
                // set to true shows them again.
                m_allGamesLock[i].gameObject.SetActive(false);

                string jiesuoPath = itempath+"/jiesuo";
                m_allLockBtn[i] = Helper.GetComponentType<Button>(jiesuoPath);
                m_allLockBtn[i].gameObject.SetActive(false);

                string itemclosePath = itempath+"/item";
                m_allGamesBtn[i] = Helper.GetComponentType<Button>(itemclosePath);
                m_allGamesBtn[i].gameObject.SetActive(true);

            }
            // The return button and the three buttons after it send messages with no argument, so
            // what they do depends on whoever listens for those MSG_TYPE0 values.
            Button btn = Helper.GetComponentType<Button>("UICanvas/dlgsaishilibiao/btn_fanhui");
            btn.onClick.AddListener(
            () =>
            {
                MsgManager.EmitMsg(MSG_TYPE0.GAME_LIST_RETURN);
            });

            Button btn1 = Helper.GetComponentType<Button>("UICanvas/dlgsaishilibiao/btn_1");
            btn1.onClick.AddListener(
            () =>
            {
                MsgManager.EmitMsg(MSG_TYPE0.ADD_MONEY);
            });

            Button btn2 = Helper.GetComponentType<Button>("UICanvas/dlgsaishilibiao/btn_2");
            btn2.onClick.AddListener(
            () =>
            {
                MsgManager.EmitMsg(MSG_TYPE0.ADD_HP);
            });
            Button btn3 = Helper.GetComponentType<Button>("UICanvas/dlgsaishilibiao/btn_3");
            btn3.onClick.AddListener(
            () =>
            {
                MsgManager.EmitMsg(MSG_TYPE0.ADD_UNKNOW);
            });

            m_1 = Helper.GetComponentType<Text>("UICanvas/dlgsaishilibiao/text_1");
            m_2 = Helper.GetComponentType<Text>("UICanvas/dlgsaishilibiao/text_2");
            m_3 = Helper.GetComponentType<Text>("UICanvas/dlgsaishilibiao/text_3");

            // The counters start at 0 here and get real values on each Show(true).
            m_1.text = "0";
            m_2.text = "0";
            m_3.text = "0";
            // Each slot gets its own listener with its index written out, so a click on slot 3's
            // item button emits QUERY_GAME with 3. These ten registrations match ALL_GAME and
            // would need to change with it.
            m_allGamesBtn[0].onClick.AddListener(() =>
            {
                MsgManager.EmitMsg(MSG_TYPE1.QUERY_GAME, 0);
            });
            m_allGamesBtn[1].onClick.AddListener(() =>
            {
                MsgManager.EmitMsg(MSG_TYPE1.QUERY_GAME, 1);
            });
            m_allGamesBtn[2].onClick.AddListener(() =>
            {
                MsgManager.EmitMsg(MSG_TYPE1.QUERY_GAME, 2);
            });
            m_allGamesBtn[3].onClick.AddListener(() =>
            {
                MsgManager.EmitMsg(MSG_TYPE1.QUERY_GAME, 3);
            });
            m_allGamesBtn[4].onClick.AddListener(() =>
            {
                MsgManager.EmitMsg(MSG_TYPE1.QUERY_GAME, 4);
            });
            m_allGamesBtn[5].onClick.AddListener(() =>
            {
                MsgManager.EmitMsg(MSG_TYPE1.QUERY_GAME, 5);
            });
            m_allGamesBtn[6].onClick.AddListener(() =>
            {
                MsgManager.EmitMsg(MSG_TYPE1.QUERY_GAME, 6);
            });
            m_allGamesBtn[7].onClick.AddListener(() =>
            {
                MsgManager.EmitMsg(MSG_TYPE1.QUERY_GAME, 7);
            });
            m_allGamesBtn[8].onClick.AddListener(() =>
            {
                MsgManager.EmitMsg(MSG_TYPE1.QUERY_GAME, 8);
            });
            m_allGamesBtn[9].onClick.AddListener(() =>
            {
                MsgManager.EmitMsg(MSG_TYPE1.QUERY_GAME, 9);
            });

            // The lock buttons follow the same pattern, sending QUERY_JIESUO with the slot index.
            // They stay hidden until a slot is marked locked.
            m_allLockBtn[0].onClick.AddListener(() =>
            {
                MsgManager.EmitMsg(MSG_TYPE1.QUERY_JIESUO, 0);
            });
            m_allLockBtn[1].onClick.AddListener(() =>
            {
                MsgManager.EmitMsg(MSG_TYPE1.QUERY_JIESUO, 1);
            });
            m_allLockBtn[2].onClick.AddListener(() =>
            {
                MsgManager.EmitMsg(MSG_TYPE1.QUERY_JIESUO, 2);
            });
            m_allLockBtn[3].onClick.AddListener(() =>
            {
                MsgManager.EmitMsg(MSG_TYPE1.QUERY_JIESUO, 3);
            });
            m_allLockBtn[4].onClick.AddListener(() =>
            {
                MsgManager.EmitMsg(MSG_TYPE1.QUERY_JIESUO, 4);
            });
            m_allLockBtn[5].onClick.AddListener(() =>
            {
                MsgManager.EmitMsg(MSG_TYPE1.QUERY_JIESUO, 5);
            });
            m_allLockBtn[6].onClick.AddListener(() =>
            {
                MsgManager.EmitMsg(MSG_TYPE1.QUERY_JIESUO, 6);
            });
            m_allLockBtn[7].onClick.AddListener(() =>
            {
                MsgManager.EmitMsg(MSG_TYPE1.QUERY_JIESUO, 7);
            });
            m_allLockBtn[8].onClick.AddListener(() =>
            {
                MsgManager.EmitMsg(MSG_TYPE1.QUERY_JIESUO, 8);
            });
            m_allLockBtn[9].onClick.AddListener(() =>
            {
                MsgManager.EmitMsg(MSG_TYPE1.QUERY_JIESUO, 9);
            });
            

            // Replaces the static defaults with the measured size of slot 0's item button, so
            // s_GameIconW and s_GameIconH reflect the scene only after Init has run.
            s_GameIconW = (int)m_allGamesBtn[0].GetComponent<RectTransform>().rect.width;
            s_GameIconH = (int)m_allGamesBtn[0].GetComponent<RectTransform>().rect.height;
        }

        /// <summary>
        /// These sizes are static, so every instance shares them, and they hold these values until
        /// Init replaces them.
        /// </summary>
        public static int s_GameIconW = 218;
        public static int s_GameIconH = 265;
        /// <summary>
        /// The dialog is never deactivated; it is moved to CENTER_POS to show it and to INVALID_POS
        /// to hide it.
        /// </summary>
        public void Show(bool show)
        {
            if (show)
            {
                m_dlg.anchoredPosition = Helper.CENTER_POS;
                // Counters are read fresh on every show, so values changed while the dialog was
                // hidden appear on the next Show(true).
                m_1.text = GameDataPool.s_ud.Money.ToString();
                m_2.text = GameDataPool.s_ud.hp.ToString();
                // The third counter reads 0 whenever buy_book is 0, whatever ticket_match holds;
                // otherwise it shows ticket_match.
                if (GameDataPool.s_ud.buy_book == 0) m_3.text = "0";
                else m_3.text = GameDataPool.s_ud.ticket_match.ToString();
            }
            else
            {
                m_dlg.anchoredPosition = Helper.INVALID_POS;
            }
        }
        /// <summary>
        /// An index outside 0..9 is ignored without error. The new sprite covers the whole texture,
        /// so a 218x265 texture gives Rect(0,0,218,265), and it takes the pivot of the slot's
        /// current sprite.
        /// </summary>
        public void InitGameIcon(int idx, Texture2D tex, bool locked)
        {
            if (idx < 0 || idx >= ALL_GAME) return;
            m_allIcons[idx].sprite = Sprite.Create(tex, new Rect(new Vector2(0, 0), new Vector2(tex.width, tex.height)), m_allIcons[idx].sprite.pivot);
            // The lock image and lock button are always switched together, so a locked slot shows
            // both and an unlocked slot shows neither.
            if (locked)
            {
                m_allGamesLock[idx].gameObject.SetActive(true);
                m_allLockBtn[idx].gameObject.SetActive(true);
            }
            else
            {
                m_allGamesLock[idx].gameObject.SetActive(false);
                m_allLockBtn[idx].gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// Works like the texture overload, but assigns the given sprite directly instead of
        /// building one.
        /// </summary>
        public void InitGameIcon(int idx, Sprite sprite, bool locked)
        {
            if (idx < 0 || idx >= ALL_GAME) return;
            m_allIcons[idx].sprite = sprite;
            if (locked)
            {
                m_allGamesLock[idx].gameObject.SetActive(true);
                m_allLockBtn[idx].gameObject.SetActive(true);
            }
            else
            {
                m_allGamesLock[idx].gameObject.SetActive(false);
                m_allLockBtn[idx].gameObject.SetActive(false);
            }
        }
    }
}
