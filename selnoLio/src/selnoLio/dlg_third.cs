/*
 * Wires the third login panel, a sign-up form, and moves it into or out of view. Init stores the
 * panel's RectTransform and attaches handlers to the sign-up, return and group buttons. On each
 * sign-up click, the handler reads the fields in order: real name, phone, age, then the sex
 * toggles. It stops at the first failing check with a message box. When every check passes, it
 * sends all four values as strings to the HTTP client's SignUp. Init must run before Show.
 */
using System;
using System.Timers;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace selnoLio
{
    class dlg_third
    {
        /// <summary>
        /// Assigned only in Init; Show throws while it is still null.
        /// </summary>
        private RectTransform m_rtLoginThird;

        public dlg_third()
        {
        }

        // INITIALIZATION
        public bool Init()
        {
            // A lookup failure is only logged. Handlers registered up to that point remain, and
            // Init still returns true.
            try
            {
                m_rtLoginThird = Helper.GetComponentType<RectTransform>("UICanvas/dlgloginthird");

                GameObject buttonSignUp  = Helper.GetGameObject("UICanvas/dlgloginthird/bg/Button_SignUp");
                Button btnSignUp         = buttonSignUp.GetComponent<UnityEngine.UI.Button>();
                btnSignUp.onClick.AddListener(() =>
                {
                    Debug.Log("login btn");

                    GameObject gameObjectInputRealName    = Helper.GetGameObject("UICanvas/dlgloginthird/bg/UIGroup_Input/InputField_RealName");
                    InputField inputFieldRealName         = gameObjectInputRealName.GetComponent<UnityEngine.UI.InputField>();
                    // Only null or "" is rejected here; a name made of spaces passes.
                    if (string.IsNullOrEmpty(inputFieldRealName.text))
                    {
                        dlg_msgbox.Instance.ShowMsgBox(false, "\u771f\u5b9e\u59d3\u540d\u4e0d\u80fd\u4e3a\u7a7a", null, 0);
                        return;
                    }

                    GameObject gameObjectInputPhone       = Helper.GetGameObject("UICanvas/dlgloginthird/bg/UIGroup_Input/InputField_PhoneNumber");
                    InputField inputFieldPhone            = gameObjectInputPhone.GetComponent<UnityEngine.UI.InputField>();
                    if (string.IsNullOrEmpty(inputFieldPhone.text))
                    {
                        dlg_msgbox.Instance.ShowMsgBox(false, "\u7535\u8bdd\u53f7\u7801\u4e0d\u80fd\u4e3a\u7a7a", null, 0);
                        return;
                    }
                    // Counts characters only, with no digit check: "12345678901" passes, and so
                    // would any 11 letters. "1234567890" (10 characters) shows the length message.
                    if (inputFieldPhone.text.Length != 11)
                    {
                        dlg_msgbox.Instance.ShowMsgBox(false, "电话号码应当为十一位", null, 0);
                        return;
                    }

                    GameObject gameObjectInputAge         = Helper.GetGameObject("UICanvas/dlgloginthird/bg/UIGroup_Input/InputField_Age");
                    InputField inputFieldAge              = gameObjectInputAge.GetComponent<UnityEngine.UI.InputField>();
                    if (string.IsNullOrEmpty(inputFieldAge.text))
                    {
                        dlg_msgbox.Instance.ShowMsgBox(false, "\u5e74\u9f84\u4e0d\u80fd\u4e3a\u7a7a", null, 0);
                        return;
                    }
                    int nAge;
                    // The range is inclusive on both ends. "5" and "17" fail, "6" and "16" pass,
                    // and non-numeric text such as "x" fails TryParse first.
                    if (!int.TryParse(inputFieldAge.text, out nAge) || nAge < 6 || nAge > 16)
                    {
                        dlg_msgbox.Instance.ShowMsgBox(false, "年龄应当为6到16", null, 0);
                        return;
                    }

                    // 0 stands for no selection, 1 for the Boy toggle and 2 for the Girl toggle.
                    int nSex = 0;
                    GameObject gameObjectBabyBoy          = Helper.GetGameObject("UICanvas/dlgloginthird/bg/UIGroup_Input/Sex/Boy");
                    Toggle boyToggle                      = gameObjectBabyBoy.GetComponent<UnityEngine.UI.Toggle>();
                    if (boyToggle.isOn)
                    {
                        nSex = 1;
                    }

                    GameObject gameObjectBabyGirl         = Helper.GetGameObject("UICanvas/dlgloginthird/bg/UIGroup_Input/Sex/Girl");
                    Toggle girlToggle                     = gameObjectBabyGirl.GetComponent<UnityEngine.UI.Toggle>();
                    // Girl is checked after Boy. If both toggles are on, nSex ends as 2.
                    if (girlToggle.isOn)
                    {
                        nSex = 2;
                    }

                    // Neither toggle on leaves nSex at 0, which stops the sign-up with a message
                    // box.
                    if (nSex == 0)
                    {
                        dlg_msgbox.Instance.ShowMsgBox(false, "\u8bf7\u9009\u62e9\u6027\u522b", null, 0);
                        return;
                    }

                    // Age is sent as the raw field text, not as nAge. Input " 7" parses to 7 and
                    // passes the range check, yet " 7" is what SignUp receives. Sex goes as "1" or
                    // "2".
                    GameMain.GetHttpClient().SignUp(inputFieldRealName.text, inputFieldPhone.text, inputFieldAge.text, nSex.ToString());
                });

                GameObject buttonReturn  = Helper.GetGameObject("UICanvas/dlgloginthird/bg/Button_Return");
                Button btnReturn         = buttonReturn.GetComponent<UnityEngine.UI.Button>();
                btnReturn.onClick.AddListener(() =>
                {
                    Debug.Log("back btn");

                    // Return only emits THIRD_CLICK_RETURN and does not move this panel.
                    MsgManager.EmitMsg(MSG_TYPE0.THIRD_CLICK_RETURN);
                });

                GameObject buttonJoinQQGroup = Helper.GetGameObject("UICanvas/dlgloginthird/bg/ButtonQQGroup");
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

            // Returns true even when setup stopped in the catch block.
            return true;
        }

        public void Show(bool show)
        {
            if (show)
            {
                // Visibility is purely positional: the panel moves to CENTER_POS or INVALID_POS.
                m_rtLoginThird.anchoredPosition = Helper.CENTER_POS;
            }
            else
            {
                m_rtLoginThird.anchoredPosition = Helper.INVALID_POS;
            }
        }
    }
}
