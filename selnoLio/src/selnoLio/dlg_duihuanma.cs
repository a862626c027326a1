/*
 * Runs a redeem-code dialog. Init binds the code input and wires three buttons: one submits the
 * typed code, one opens an external web page in the system browser, and one closes the dialog.
 * Submission rejects an empty input with a message box and otherwise passes the text to the HTTP
 * client's CheckCode. Showing the dialog reloads an online picture into the image object and moves
 * the dialog on screen; hiding moves it off screen.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using LitJson;

namespace selnoLio
{
    public class dlg_duihuanma
    {
        RectTransform m_rtMain;
        InputField m_codeInput;
        GameObject m_getCodeImage;

        public dlg_duihuanma()
        {

        }

        public void Init()
        {
            // Lookup failures are only logged; fields bound after the failing lookup stay null.
            try
            {
                m_rtMain = Helper.GetComponentType<RectTransform>("UICanvas/dlgduihuanma");
                m_codeInput = Helper.GetComponentType<InputField>("UICanvas/dlgduihuanma/bg/InputField");
                var dhBtn = Helper.GetComponentType<Button>("UICanvas/dlgduihuanma/bg/ButtonDuiHuan");
                dhBtn.onClick.AddListener(() =>
                {
                    DuiHuan();
                });
                var keBtn = Helper.GetComponentType<Button>("UICanvas/dlgduihuanma/bg/ButtonGetCode");
                keBtn.onClick.AddListener(() =>
                {
                    GetCode();
                });
                var closeBtn = Helper.GetComponentType<Button>("UICanvas/dlgduihuanma/bg/ButtonClose");
                closeBtn.onClick.AddListener(() =>
                {
                    Show(false);
                });
                m_getCodeImage = Helper.GetGameObject("UICanvas/dlgduihuanma/bg/Image");
            }
            catch(Exception e)
            {
                Debug.Log(e.ToString());
            }
       
        }

        public void DuiHuan()
        {
            Debug.Log("DuiHuan");
            // Only null or empty input is rejected; text made only of spaces is sent as typed.
            if(string.IsNullOrEmpty(m_codeInput.text))
            {
                dlg_msgbox.Instance.ShowMsgBox(false, "请输入兑换码", null, 0);
                return;
            }
            GameMain.GetHttpClient().CheckCode(m_codeInput.text);
        }

        public void GetCode()
        {
            // Leaves the app for the browser; nothing is written back into the input.
            Application.OpenURL("https://shop.example/show/goods?alias=example");
        }

        public void Show(bool show)
        {
            if(show)
            {
                // The picture URL is read from user data on every show, so a changed URL takes
                // effect the next time the dialog opens.
                GameMain.GetGameClient().InitOnlinePicture(GameDataPool.s_ud.zscpImgUrl, m_getCodeImage);
               m_rtMain.anchoredPosition = Helper.CENTER_POS;
            }
            else
            {
                m_rtMain.anchoredPosition = Helper.INVALID_POS;
            }
        }
    }
}
