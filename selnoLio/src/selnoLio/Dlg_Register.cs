/*
 * Wires the register panel's buttons and moves the panel into or out of view. Init stores the
 * panel's RectTransform and attaches click handlers. The register handler reads the name and
 * password fields at click time, stops at the first empty one with a message box, and otherwise
 * passes both texts to the HTTP client's Register. The return and group buttons only emit messages
 * for other listeners. Init must run before Show, because Show uses the stored RectTransform.
 */
using System;
using System.Timers;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace selnoLio
{
    class dlg_register
    {
        /// <summary>
        /// Set by Init; Show dereferences it, so calling Show before Init throws.
        /// </summary>
        private RectTransform m_rtRegister;
        public dlg_register()
        {
        }

        // INITIALIZATION
        public bool Init()
        {
            // A failed lookup is only logged. Handlers attached before it stay registered, and
            // those after it are never added.
            try
            {
                m_rtRegister = Helper.GetComponentType<RectTransform>("UICanvas/dlgregister");

                GameObject buttonRegister  = Helper.GetGameObject("UICanvas/dlgregister/bg/Button_Register");
                Button btnRegister         = buttonRegister.GetComponent<UnityEngine.UI.Button>();

                btnRegister.onClick.AddListener(() =>
                {
                    Debug.Log("register btn");

                    // Fields are looked up on every click, so the handler always reads the text as
                    // it is at that moment.
                    GameObject gameObjectInputName    = Helper.GetGameObject("UICanvas/dlgregister/bg/UIGroup_Input/InputField_Name");
                    InputField inputFieldName         = gameObjectInputName.GetComponent<UnityEngine.UI.InputField>();
                    // IsNullOrEmpty rejects only null and "", so a name of spaces passes through
                    // to Register.
                    if (string.IsNullOrEmpty(inputFieldName.text))
                    {
                        dlg_msgbox.Instance.ShowMsgBox(false, "\u7528\u6237\u540d\u4e0d\u80fd\u4e3a\u7a7a", null, 0);
                        return;
                    }

                    GameObject gameObjectInputPwd     = Helper.GetGameObject("UICanvas/dlgregister/bg/UIGroup_Input/InputField_Pwd");
                    InputField inputFieldPwd          = gameObjectInputPwd.GetComponent<UnityEngine.UI.InputField>();
                    if (string.IsNullOrEmpty(inputFieldPwd.text))
                    {
                        dlg_msgbox.Instance.ShowMsgBox(false, "\u5bc6\u7801\u4e0d\u80fd\u4e3a\u7a7a", null, 0);
                        return;
                    }

                    // Nothing here waits for or reads a result from this call.
                    GameMain.GetHttpClient().Register(inputFieldName.text, inputFieldPwd.text);
                });

                GameObject buttonReturn  = Helper.GetGameObject("UICanvas/dlgregister/bg/Button_Return");
                Button btnReturn         = buttonReturn.GetComponent<UnityEngine.UI.Button>();
                btnReturn.onClick.AddListener(() =>
                {
                    Debug.Log("back btn");

                    // The panel changes no position here; any switch of views rests with the
                    // listeners of REGISTER_CLICK_RETURN.
                    MsgManager.EmitMsg(MSG_TYPE0.REGISTER_CLICK_RETURN);
                });

                GameObject buttonJoinQQGroup = Helper.GetGameObject("UICanvas/dlgregister/bg/ButtonQQGroup");
                Button     btnJoinQQGroup    = buttonJoinQQGroup.GetComponent<UnityEngine.UI.Button>();
                btnJoinQQGroup.onClick.AddListener(() =>
                {
                    MsgManager.EmitMsg(MSG_TYPE0.CLICK_JOIN_QQ_GROUP);
                });

            }
            catch (System.Exception ex)
            {
                Debug.Log(ex.ToString());
            }

            // Returns true even after the catch ran, so the caller cannot tell a partial setup
            // from a full one.
            return true;
        }

        public void Show(bool show)
        {
            if (show)
            {
                // Showing and hiding move the panel between two fixed anchored positions rather
                // than changing its active state.
                m_rtRegister.anchoredPosition = Helper.CENTER_POS;
            }
            else
            {
                m_rtRegister.anchoredPosition = Helper.INVALID_POS;
            }
        }
    }
}
