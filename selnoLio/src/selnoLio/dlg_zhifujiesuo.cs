/*
 * Drives one dialog under UICanvas/dlgjiesuo that holds three panels: unlock (bg), stamina
 * purchase (bg2) and qualification purchase (bg3). Init must run before any other call. Each Show
 * method activates one panel, sets the price through its Init helper and moves the dialog to the
 * centre; Close moves it off screen. SetMoneyText writes the same price into all three panels and
 * rebinds all three confirm buttons, each of which sends the price in hundredths as an int.
 */
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace selnoLio
{
    class dlg_zhifujiesuo
    {
        private RectTransform m_rtDlg;
        /// <summary>
        /// Set to the match config's sale id by InitJiesuoData and reset to 0 by the other two Init
        /// helpers.
        /// </summary>
        private int m_jiesuoSaleId;

        private GameObject m_jiesuo;
        private GameObject m_tili;
        private GameObject m_zige;
        private Text m_hpCountText;
        private Text m_moneyText;
        private Text m_tiliMoneyText;
        private Text m_zigeMoneyText;
        private Text m_zigeCishuText;

        public void Init()
        {
            try
            {
                m_rtDlg = Helper.GetComponentType<RectTransform>("UICanvas/dlgjiesuo");
                m_jiesuo = Helper.GetGameObject("UICanvas/dlgjiesuo/bg");
                m_tili = Helper.GetGameObject("UICanvas/dlgjiesuo/bg2");
                m_zige = Helper.GetGameObject("UICanvas/dlgjiesuo/bg3");

                Button btnBack = Helper.GetComponentType<Button>("UICanvas/dlgjiesuo/bg/close");
                btnBack.onClick.AddListener(
                       () =>
                       {
                           MsgManager.EmitMsg(MSG_TYPE0.ZHIFUJIESUO_CLOSE);
                       });

                m_moneyText = Helper.GetComponentType<Text>("UICanvas/dlgjiesuo/bg/money_text");

                m_tiliMoneyText = Helper.GetComponentType<Text>("UICanvas/dlgjiesuo/bg2/money_text");
                Button btnTLQX = Helper.GetComponentType<Button>("UICanvas/dlgjiesuo/bg2/close");
                btnTLQX.onClick.AddListener(() =>
                {
                    MsgManager.EmitMsg(MSG_TYPE0.TILIGOUMAI_CLOSE);
                });

                m_hpCountText = Helper.GetComponentType<Text>("UICanvas/dlgjiesuo/bg2/hp_count_text");

                Button btnZGQX = Helper.GetComponentType<Button>("UICanvas/dlgjiesuo/bg3/close");
                btnZGQX.onClick.AddListener(() =>
                {
                    MsgManager.EmitMsg(MSG_TYPE0.TILIGOUMAI_CLOSE);
                });
                m_zigeMoneyText = Helper.GetComponentType<Text>("UICanvas/dlgjiesuo/bg3/money_text");
                m_zigeCishuText = Helper.GetComponentType<Text>("UICanvas/dlgjiesuo/bg3/zg_count_text");
            }
            catch (Exception e)
            {
                Debug.Log(e.ToString());
            }
        }

        /// <summary>
        /// Shows or hides by position instead of by active state, as the other dialogs here do.
        /// </summary>
        private void Show(bool show)
        {
            if (show)
            {
                m_rtDlg.anchoredPosition = Helper.CENTER_POS;
            }
            else
            {
                m_rtDlg.anchoredPosition = Helper.INVALID_POS;
            }
        }

        public void ShowJiesuo(int matchIdx)
        {
            InitJiesuoData(matchIdx);
            m_zige.SetActive(false);
            m_jiesuo.SetActive(true);
            m_tili.SetActive(false);
            Show(true);
        }

        public void ShowTili(int money)
        {
            InitTIliData(money);
            m_jiesuo.SetActive(false);
            m_tili.SetActive(true);
            m_zige.SetActive(false);
            // The remaining purchase count shown comes from GameDataPool.s_ud.
            m_hpCountText.text = "今天还能再买 " + GameDataPool.s_ud.hpCount + " 次";
            Show(true);
        }

        public void ShowZiGe(int money)
        {
            m_jiesuo.SetActive(false);
            m_tili.SetActive(false);
            m_zige.SetActive(true);
            // The price and count shown here both come from GameDataPool.s_ud.
            InitZigeData(GameDataPool.s_ud.zigeMoney);
            m_zigeCishuText.text = "您还可以购买 " + GameDataPool.s_ud.zigeCount + " 次";
            Show(true);
        }

        public void Close()
        {
            Show(false);
        }

        /// <summary>
        /// Int prices from the Init helpers arrive here as floats.
        /// </summary>
        public void SetMoneyText(float money)
        {
            Debug.Log("set money text" + money);
            m_moneyText.text = money.ToString() + "元";
            m_tiliMoneyText.text = money.ToString() + "元";
            m_zigeMoneyText.text = money.ToString() + "元";
            // Each panel's confirm button is found as a child named "sure" and has its listeners
            // cleared, so only the newest price is bound.
            Button btnsureTL = m_tili.transform.Find("sure").GetComponent<Button>();
            btnsureTL.onClick.RemoveAllListeners();
            btnsureTL.onClick.AddListener(
              () =>
              {
                  Debug.Log("sureTL.onClick");
                  // The cast truncates toward zero, so 6.5 becomes 650.
                  MsgManager.EmitMsg<int>(MSG_TYPE1.TILIGOUMAI_SURE, (int)(money * 100));
              });
            Button btnsure = m_jiesuo.transform.Find("sure").GetComponent<Button>();
            btnsure.onClick.RemoveAllListeners();
            btnsure.onClick.AddListener(
               () =>
               {
                   Debug.Log("sure.onClick");
                   // m_jiesuoSaleId is taken when the button is clicked, not when it is bound, so a
                   // later Init call changes what this button sends.
                   MsgManager.EmitMsg<int, int>(MSG_TYPE2.ZHIFUJIESUO_SURE, m_jiesuoSaleId, (int)(money * 100));
               });
            Button btnsureZige = m_zige.transform.Find("sure").GetComponent<Button>();
            btnsureZige.onClick.RemoveAllListeners();
            btnsureZige.onClick.AddListener(
               () =>
               {
                   Debug.Log("sureZige.onClick");
                   MsgManager.EmitMsg<int>(MSG_TYPE1.ZIGEGOUMAI_SURE, (int)(money * 100));
               });
        }

        /// <summary>
        /// The id sent is the match config's saleid, and 0 means no match config was found; in
        /// that case the old price and buttons stay in place.
        /// </summary>
        private void InitJiesuoData(int matchIdx)
        {
            m_jiesuoSaleId = 0;
            // When no config is found, SetMoneyText is not called, so the buttons keep their
            // earlier handlers.
            MatchConfig mfg = GameListConfig.Instance.GetMatchConfig(matchIdx);
            if (null != mfg)
            {
                SetMoneyText(mfg.lock_money);
                m_jiesuoSaleId = mfg.saleid;
            }
        }

        private void InitTIliData(int money)
        {
            // Clears the unlock sale id before all three buttons are rebound.
            m_jiesuoSaleId = 0;
            SetMoneyText(money);
        }

        private void InitZigeData(int money)
        {
            // Clears the unlock sale id in the same way before the price is set.
            m_jiesuoSaleId = 0;
            SetMoneyText(money);
        }
    }
}
