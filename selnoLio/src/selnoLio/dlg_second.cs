/*
 * Wires the second login panel's buttons and moves the panel into or out of view. Init stores the
 * panel's RectTransform and attaches four click handlers. The login handler reads the name and
 * password fields on each click and rejects the first empty one with a message box. Otherwise it
 * emits both texts as an ACCOUNT_PASSWORD_LOGIN message, so the login request itself is made by
 * whichever listener handles that message. The register, group and return buttons each emit a
 * parameterless message. Init must run before Show.
 */
using System;
using System.Timers;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace selnoLio
{
    class dlg_second
    {
        /// <summary>
        /// Null until Init succeeds at this lookup; Show dereferences it without a check.
        /// </summary>
        private RectTransform m_rtLoginSecond;

        public dlg_second()
        {
        }

        // INITIALIZATION
        public bool Init()
        {
            // Exceptions are only logged. Buttons after the failing lookup stay unwired, and Init
            // still returns true.
            try
            {
                m_rtLoginSecond = Helper.GetComponentType<RectTransform>("UICanvas/dlgloginsecond");

                GameObject buttonLogin = Helper.GetGameObject("UICanvas/dlgloginsecond/bg/Button_Login");
                Button btnLogin        = buttonLogin.GetComponent<UnityEngine.UI.Button>();

                btnLogin.onClick.AddListener(() =>
                {
                    Debug.Log("login btn");

                    // The name is checked before the password, so if both are empty the user sees
                    // only the name message.
                    GameObject gameObjectInputName    = Helper.GetGameObject("UICanvas/dlgloginsecond/bg/UIGroup_Input/InputField_Name");
                    InputField inputFieldName         = gameObjectInputName.GetComponent<UnityEngine.UI.InputField>();
                    // Only null or "" fails this test; whitespace-only input is accepted.
                    if (string.IsNullOrEmpty(inputFieldName.text))
                    {
                        dlg_msgbox.Instance.ShowMsgBox(false, "\u7528\u6237\u540d\u4e0d\u80fd\u4e3a\u7a7a", null, 0);
                        return;
                    }

                    GameObject gameObjectInputPwd     = Helper.GetGameObject("UICanvas/dlgloginsecond/bg/UIGroup_Input/InputField_Pwd");
                    InputField inputFieldPwd          = gameObjectInputPwd.GetComponent<UnityEngine.UI.InputField>();
                    if (string.IsNullOrEmpty(inputFieldPwd.text))
                    {
                        dlg_msgbox.Instance.ShowMsgBox(false, "\u5bc6\u7801\u4e0d\u80fd\u4e3a\u7a7a", null, 0);
                        return;
                    }

                    // Uses the two-argument MSG_TYPE2 overload. The order is name first, then
                    // password, and listeners must read the arguments in that order.
                    MsgManager.EmitMsg<string, string>(MSG_TYPE2.ACCOUNT_PASSWORD_LOGIN, inputFieldName.text, inputFieldPwd.text);
                });

                GameObject buttonRegister = Helper.GetGameObject("UICanvas/dlgloginsecond/bg/Button_Register");
                Button     btnRegister    = buttonRegister.GetComponent<UnityEngine.UI.Button>();
                btnRegister.onClick.AddListener(() =>
                {
                    // Register only emits SECOND_CLICK_REGISTER. Nothing here hides this panel or
                    // shows the register panel.
                    MsgManager.EmitMsg(MSG_TYPE0.SECOND_CLICK_REGISTER);
                });

                GameObject buttonJoinQQGroup = Helper.GetGameObject("UICanvas/dlgloginsecond/bg/ButtonQQGroup");
                Button     btnJoinQQGroup    = buttonJoinQQGroup.GetComponent<UnityEngine.UI.Button>();
                btnJoinQQGroup.onClick.AddListener(() =>
                {
                    MsgManager.EmitMsg(MSG_TYPE0.CLICK_JOIN_QQ_GROUP);
                });

                GameObject buttonReturn = Helper.GetGameObject("UICanvas/dlgloginsecond/bg/Button_Return");
                Button     btnReturn    = buttonReturn.GetComponent<UnityEngine.UI.Button>();
                btnReturn.onClick.AddListener(() =>
                {
                    // Like the other buttons, return changes no position here; it only emits a
                    // message.
                    MsgManager.EmitMsg(MSG_TYPE0.SECOND_CLICK_RETURN);
                });
            }
            catch (System.Exception ex)
            {
                Debug.Log(ex.ToString());
            }

            // True is returned whether or not the catch ran.
            return true;
        }

        public void Show(bool show)
        {
            if (show)
            {
                // Show(true) and Show(false) just move the panel between the two fixed positions
                // on Helper.
                m_rtLoginSecond.anchoredPosition = Helper.CENTER_POS;
            }
            else
            {
                m_rtLoginSecond.anchoredPosition = Helper.INVALID_POS;
            }
        }
    }
}
