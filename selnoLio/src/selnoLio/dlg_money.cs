/*
 * Manages the dlgmoney dialog, which has three number texts. Init finds the dialog and its texts,
 * zeroes them, and registers SetMoney1 to SetMoney3 as int handlers for MSG_TYPE1.VALUE_1 to
 * VALUE_3, so messages set each text. Show moves the dialog on or off screen.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace selnoLio
{
    class dlg_money
    {
        RectTransform m_rtDlg;

        Text m_1;
        Text m_2;
        Text m_3;

        public dlg_money()
        {

        }

        /// <summary>
        /// Must run before Show or any message arrives. If a lookup throws, the rest is skipped and
        /// the handlers are never registered.
        /// </summary>
        public void Init()
        {
            try
            {
                m_rtDlg = Helper.GetComponentType<RectTransform>("UICanvas/dlgmoney");

                Button btn_1 = Helper.GetComponentType<Button>("UICanvas/dlgmoney/btn_1");
                btn_1.onClick.AddListener(()=> {
                    });

                Button btn_2 = Helper.GetComponentType<Button>("UICanvas/dlgmoney/btn_2");
                btn_2.onClick.AddListener(()=> {
                    });

                Button btn_3 = Helper.GetComponentType<Button>("UICanvas/dlgmoney/btn_3");
                btn_3.onClick.AddListener(()=> {
                    });

                m_1 = Helper.GetComponentType<Text>("UICanvas/dlgmoney/text_1");
                m_2 = Helper.GetComponentType<Text>("UICanvas/dlgmoney/text_2");
                m_3 = Helper.GetComponentType<Text>("UICanvas/dlgmoney/text_3");

                m_1.text = "0";
                m_2.text = "0";
                m_3.text = "0";

                // Each message maps to one text. For example, VALUE_2 carrying 30 makes m_2 read
                // "30".
                MsgManager.Register<int>(MSG_TYPE1.VALUE_1, SetMoney1);
                MsgManager.Register<int>(MSG_TYPE1.VALUE_2, SetMoney2);
                MsgManager.Register<int>(MSG_TYPE1.VALUE_3, SetMoney3);
            }
            catch(Exception ex)
            {
                Debug.Log(ex.ToString());
            }
        }

        /// <summary>
        /// Moves the dialog to CENTER_POS or INVALID_POS. Unlike dlg_main, it leaves the numbers
        /// unchanged, so they keep the last values that arrived by message.
        /// </summary>
        public void Show(bool show)
        {
            if(show)
            {
                m_rtDlg.anchoredPosition = Helper.CENTER_POS;
            }
            else
            {
                m_rtDlg.anchoredPosition = Helper.INVALID_POS;
            }
        }

        /// <summary>
        /// Called through the VALUE_1 registration in Init. It writes the value as decimal text.
        /// </summary>
        public void SetMoney1(int value)
        {
            m_1.text = value.ToString();
        }

        public void SetMoney2(int value)
        {
            m_2.text = value.ToString();
        }

        public void SetMoney3(int value)
        {
            m_3.text = value.ToString();
        }
    }
}
