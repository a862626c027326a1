/*
 * Wires the first login screen's five buttons to messages sent through MsgManager, and shows or
 * hides that screen by moving its RectTransform between Helper.CENTER_POS and Helper.INVALID_POS
 * instead of deactivating it. Init has to run before Show, because Show uses the RectTransform
 * that Init looks up.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace selnoLio
{
    class dlg_first
    {
        private RectTransform m_rtLoginFirst;

        public dlg_first()
        {

        }

        public bool Init()
        {
            // If a lookup fails or a Button component is missing, the error is logged and every
            // binding after it is skipped. Init still returns true, so the caller cannot tell a
            // partial setup from a full one.
            try
            {
                m_rtLoginFirst = Helper.GetComponentType<RectTransform>("UICanvas/dlgloginfirst");
                GameObject btnmainlogin = Helper.GetGameObject("UICanvas/dlgloginfirst/bg/ButtonMainLogin");
                Button button_main_login = btnmainlogin.GetComponent<Button>();
                button_main_login.onClick.AddListener(() => { MsgManager.EmitMsg(MSG_TYPE0.CLICK_ACCOUNT_PASSWORD_LOGIN); });
                GameObject btnqqlogin = Helper.GetGameObject("UICanvas/dlgloginfirst/bg/ButtonQQLogin");
                Button button_qq_login = btnqqlogin.GetComponent<Button>();
                button_qq_login.onClick.AddListener(() => { MsgManager.EmitMsg(MSG_TYPE0.CLICK_QQ_LOGIN); });
                GameObject btnwxlogin = Helper.GetGameObject("UICanvas/dlgloginfirst/bg/ButtonWechat");
                Button button_wx_login = btnwxlogin.GetComponent<Button>();
                button_wx_login.onClick.AddListener(() => { MsgManager.EmitMsg(MSG_TYPE0.CLICK_WX_LOGIN); });
                GameObject btnregister = Helper.GetGameObject("UICanvas/dlgloginfirst/bg/Button_Return");
                Button button_register = btnregister.GetComponent<Button>();
                button_register.onClick.AddListener(() => { MsgManager.EmitMsg(MSG_TYPE0.CLICK_REGISTER); });
                GameObject btnjoinqqgroup = Helper.GetGameObject("UICanvas/dlgloginfirst/bg/ButtonQQGroup");
                Button button_join_qq_group = btnjoinqqgroup.GetComponent<Button>();
                button_join_qq_group.onClick.AddListener(() => { MsgManager.EmitMsg(MSG_TYPE0.CLICK_JOIN_QQ_GROUP); });
            }

            catch (System.Exception e)
            {
                Debug.Log(e.ToString());
            }

            return true;
        }

        public void Show(bool show)
        {
            if (show)
            {
                // The panel stays active when hidden; only its anchored position changes, so its
                // button listeners stay attached across Show calls.
                m_rtLoginFirst.anchoredPosition = Helper.CENTER_POS;
            }
            else
            {
                m_rtLoginFirst.anchoredPosition = Helper.INVALID_POS;
            }
        }
    }
}
