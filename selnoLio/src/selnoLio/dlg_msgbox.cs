/*
 * Drives one shared message panel under UICanvas/dlgMsgBox in four modes: a two-button confirm, a
 * one-button notice, an error notice with a hidden error code, and an update prompt. Init must run
 * once first to cache the panel and its buttons. Every show method then writes the message text,
 * hides the error details, picks which buttons are active and moves the panel to
 * Helper.CENTER_POS. Hiding never deactivates the panel; it is moved to Helper.INVALID_POS. Each
 * show call replaces the button listeners, so only the latest call's callback and parameter can
 * fire.
 */
using UnityEngine;
using UnityEngine.UI;

namespace selnoLio
{
    public class dlg_msgbox
    {
        /// <summary>
        /// Single shared instance. Its fields stay null until Init is called, so calling any show
        /// method before that throws a NullReferenceException.
        /// </summary>
        public static dlg_msgbox Instance = new dlg_msgbox();

        //dlgMsgBox
        RectTransform m_rtMsgBox;
        /// <summary>
        /// OK and Cancel make up the two-button layout, and Sure is the only button of the
        /// one-button layout. The confirm methods keep exactly one layout active, and the update
        /// prompt hides all three.
        /// </summary>
        Button m_okBtn;
        Button m_backBtn;
        Button m_sureBtn;
        
        //dlgVersionUpdate;
        Button m_updateBtn;
        /// <summary>
        /// Update and help belong only to the update prompt. Every other show method deactivates
        /// them because all modes share the same panel.
        /// </summary>
        Button m_helpBtn;

        /// <summary>
        /// Caches the panel and buttons and gives OK, Cancel and Sure a default listener that only
        /// hides the panel. Those defaults last only until the first show call, whose
        /// RemoveAllListeners clears them.
        /// </summary>
        public void Init()
        {

            m_rtMsgBox = Helper.GetComponentType<RectTransform>("UICanvas/dlgMsgBox");
            GameObject o = Helper.GetGameObject("UICanvas/dlgMsgBox/bg/ButtonOK");
            m_okBtn = o.GetComponent<Button>();
            // AddListener appends, so calling Init a second time would add a second copy of each
            // of these listeners.
            m_okBtn.onClick.AddListener(() => {
                m_rtMsgBox.anchoredPosition = Helper.INVALID_POS;
                    });

            GameObject o1 = Helper.GetGameObject("UICanvas/dlgMsgBox/bg/ButtonCancel");
            m_backBtn = o1.GetComponent<Button>();
            m_backBtn.onClick.AddListener(() => {
                m_rtMsgBox.anchoredPosition = Helper.INVALID_POS;
                    });

            GameObject o2 = Helper.GetGameObject("UICanvas/dlgMsgBox/bg/ButtonSure");
            m_sureBtn = o2.GetComponent<Button>();
            m_sureBtn.onClick.AddListener(() => {
                m_rtMsgBox.anchoredPosition = Helper.INVALID_POS;
                    });

            //加入群
            GameObject oQQ = Helper.GetGameObject("UICanvas/dlgMsgBox/bg/ButtonQQGroup");
            Button mQQBtn = oQQ.GetComponent<Button>();
            // The show methods never rewire this button, so this listener stays for the object's
            // lifetime. It only emits a message and leaves the panel where it is.
            mQQBtn.onClick.AddListener(() =>
            {
                MsgManager.EmitMsg(selnoLio.MSG_TYPE0.CLICK_JOIN_QQ_GROUP);
            });

            //dlgVersionUpdate;
            GameObject oUpdate = Helper.GetGameObject("UICanvas/dlgMsgBox/bg/ButtonUpdate");
            // No listener is attached here. ShowMsgUpdateBox wires update and help with the URLs
            // passed to each call.
            m_updateBtn = oUpdate.GetComponent<Button>();

            GameObject oHelp = Helper.GetGameObject("UICanvas/dlgMsgBox/bg/ButtonHelp");
            m_helpBtn = oHelp.GetComponent<Button>();
        }


        /// <summary>
        /// Only moves the panel and leaves text and buttons untouched, so showing it again reuses
        /// whatever the last show call set up.
        /// </summary>
        public void Show(bool show)
        {
            if (show)
            {

                m_rtMsgBox.anchoredPosition = Helper.CENTER_POS;
            }

            else
            {
                m_rtMsgBox.anchoredPosition = Helper.INVALID_POS;
            }
        }

        /// <summary>
        /// The value handed back is the param given to the show call, captured unchanged by the
        /// listener.
        /// </summary>
        public delegate void MsgBoxCallBack(int param);
        public delegate void MsgBoxCallBackString(string param);

        /// <summary>
        /// Same flow as ShowMsgBox but passes back a string. With twoOrOne true, OK and Cancel are
        /// shown and the callback fires on OK only. With false, the single Sure button is shown and
        /// carries the callback.
        /// </summary>
        public void ShowMsgBoxWithStringCallBack(bool twoOrOne, string info, MsgBoxCallBackString callback = null, string param = "")
        {
            m_helpBtn.gameObject.SetActive(false);
            m_updateBtn.gameObject.SetActive(false);

            GameObject o = Helper.GetGameObject("UICanvas/dlgMsgBox/bg/Text");
            Text text = o.GetComponent<Text>();
            text.text = info;

            m_rtMsgBox.anchoredPosition = Helper.CENTER_POS;

            // The details line is hidden on every show so that an error code from an earlier
            // ShowMsgErrorBox does not stay visible.
            GameObject errortext = m_rtMsgBox.Find("bg/ErrorText").gameObject;
            errortext.gameObject.SetActive(false);

            if (twoOrOne)
            {
                GameObject oO = m_okBtn.gameObject;
                oO.SetActive(true);
                Button OK = oO.GetComponent<Button>();
                // Drops the previous call's listener. Without this, one click would also run every
                // earlier callback with its old param.
                OK.onClick.RemoveAllListeners();
                OK.onClick.AddListener(() =>
                {
                    // The panel is moved away before the callback runs, so a callback that opens
                    // another message box is not hidden again by this listener.
                    m_rtMsgBox.anchoredPosition = Helper.INVALID_POS;

                    if (callback != null)
                    {
                        callback(param);
                    }
                    });


                GameObject oC = m_backBtn.gameObject;
                oC.SetActive(true);
                Button CancelB = oC.GetComponent<Button>();
                CancelB.onClick.RemoveAllListeners();
                // Cancel only hides the panel and never invokes the callback.
                CancelB.onClick.AddListener(() =>
                {
                    m_rtMsgBox.anchoredPosition = Helper.INVALID_POS;
                });

                GameObject oS = m_sureBtn.gameObject;
                oS.SetActive(false);
            }
            else 
            {
                GameObject oO = m_okBtn.gameObject;
                oO.SetActive(false);

                GameObject oC = m_backBtn.gameObject;
                oC.SetActive(false);

                GameObject oS = m_sureBtn.gameObject;
                // In the one-button layout the callback fires from Sure, so a plain
                // acknowledgement still reports back with param.
                oS.SetActive(true);
                Button SureBtn = oS.GetComponent<Button>();
                SureBtn.onClick.RemoveAllListeners();
                SureBtn.onClick.AddListener(() =>
                {
                    m_rtMsgBox.anchoredPosition = Helper.INVALID_POS;

                    if (callback != null)
                    {
                        callback(param);
                    }
                });

                
            }
        }

        /// <summary>
        /// Integer variant. For example, ShowMsgBox(true, text, cb, 3) shows OK and Cancel:
        /// pressing OK hides the panel and then calls cb(3), and pressing Cancel only hides it.
        /// </summary>
        public void ShowMsgBox(bool twoOrOne,string info, MsgBoxCallBack callback = null,int param = 0)
        {

            m_helpBtn.gameObject.SetActive(false);
            m_updateBtn.gameObject.SetActive(false);

            GameObject o = Helper.GetGameObject("UICanvas/dlgMsgBox/bg/Text");
            Text text = o.GetComponent<Text>();
            text.text = info;

            m_rtMsgBox.anchoredPosition = Helper.CENTER_POS;

            GameObject errortext = m_rtMsgBox.Find("bg/ErrorText").gameObject;
            errortext.gameObject.SetActive(false);

            if (twoOrOne)
            {
                GameObject oO = m_okBtn.gameObject;
                oO.SetActive(true);
                Button OK = oO.GetComponent<Button>();
                OK.onClick.RemoveAllListeners();
                OK.onClick.AddListener(() =>
                {
                    m_rtMsgBox.anchoredPosition = Helper.INVALID_POS;

                    if (callback != null)
                    {
                        callback(param);
                    }
                    });


                GameObject oC = m_backBtn.gameObject;
                oC.SetActive(true);
                Button CancelB = oC.GetComponent<Button>();
                CancelB.onClick.RemoveAllListeners();
                CancelB.onClick.AddListener(() => {
                    m_rtMsgBox.anchoredPosition = Helper.INVALID_POS;
                    });

                GameObject oS = m_sureBtn.gameObject;
                oS.SetActive(false);
            }
            else 
            {
                GameObject oO = m_okBtn.gameObject;
                oO.SetActive(false);

                GameObject oC = m_backBtn.gameObject;
                oC.SetActive(false);

                GameObject oS = m_sureBtn.gameObject;
                oS.SetActive(true);
                Button SureBtn = oS.GetComponent<Button>();
                SureBtn.onClick.RemoveAllListeners();
                SureBtn.onClick.AddListener(() =>
                {
                    m_rtMsgBox.anchoredPosition = Helper.INVALID_POS;

                    if (callback != null)
                    {
                        callback(param);
                    }
                });

                
            }

        }

        /// <summary>
        /// Fills the error details here but keeps them hidden until ErrorButton is pressed. The
        /// buttons then follow the same twoOrOne layout as ShowMsgBox.
        /// </summary>
        public void ShowMsgErrorBox(bool twoOrOne, string info,string error, MsgBoxCallBack callback = null, int param = 0)
        {
            m_helpBtn.gameObject.SetActive(false);
            m_updateBtn.gameObject.SetActive(false);

            GameObject o = Helper.GetGameObject("UICanvas/dlgMsgBox/bg/Text");
            Text text = o.GetComponent<Text>();
            text.text = info;

            m_rtMsgBox.anchoredPosition = Helper.CENTER_POS;

            GameObject errortext = m_rtMsgBox.Find("bg/ErrorText").gameObject;
            errortext.gameObject.SetActive(false);
            var etext = errortext.GetComponent<Text>();
            // The error string follows a label and a line break. For example, error "1001" is
            // shown as the label with 1001 on the next line.
            etext.text = "错误代码：\n" + error;

            GameObject errorB = Helper.GetGameObject("UICanvas/dlgMsgBox/bg/ErrorButton");
            Button EBtn = errorB.GetComponent<Button>();
            // Rewired on each call because the listener refers to this call's details object. The
            // button's own active state is not changed here or in the other show methods.
            EBtn.onClick.RemoveAllListeners();
            EBtn.onClick.AddListener(() =>
            {
                Debug.Log("Error touch");
                errortext.gameObject.SetActive(true);
            });

            if (twoOrOne)
            {
                GameObject oO = m_okBtn.gameObject;
                oO.SetActive(true);
                Button OK = oO.GetComponent<Button>();
                OK.onClick.RemoveAllListeners();
                OK.onClick.AddListener(() =>
                {
                    m_rtMsgBox.anchoredPosition = Helper.INVALID_POS;

                    if (callback != null)
                    {
                        callback(param);
                    }
                });


                GameObject oC = m_backBtn.gameObject;
                oC.SetActive(true);
                Button CancelB = oC.GetComponent<Button>();
                CancelB.onClick.RemoveAllListeners();
                CancelB.onClick.AddListener(() => {
                    m_rtMsgBox.anchoredPosition = Helper.INVALID_POS;
                });

                GameObject oS = m_sureBtn.gameObject;
                oS.SetActive(false);
            }
            else
            {
                GameObject oO = m_okBtn.gameObject;
                oO.SetActive(false);

                GameObject oC = m_backBtn.gameObject;
                oC.SetActive(false);

                GameObject oS = m_sureBtn.gameObject;
                oS.SetActive(true);
                Button SureBtn = oS.GetComponent<Button>();
                SureBtn.onClick.RemoveAllListeners();
                SureBtn.onClick.AddListener(() =>
                {
                    m_rtMsgBox.anchoredPosition = Helper.INVALID_POS;

                    if (callback != null)
                    {
                        callback(param);
                    }
                });


            }

        }

        /// <summary>
        /// update;
        /// </summary>
        public void ShowMsgUpdateBox(string info,string updateurl,string helpurl)
        {
            m_helpBtn.gameObject.SetActive(true);
            m_updateBtn.gameObject.SetActive(true);

            // All three confirm buttons are hidden, so no button in this mode moves the panel
            // away. It stays until Show(false) or another show call.
            m_okBtn.gameObject.SetActive(false);
            m_backBtn.gameObject.SetActive(false);
            m_sureBtn.gameObject.SetActive(false);

            GameObject o = Helper.GetGameObject("UICanvas/dlgMsgBox/bg/Text");
            Text text = o.GetComponent<Text>();
            text.text = info;

            m_rtMsgBox.anchoredPosition = Helper.CENTER_POS;

            GameObject errortext = m_rtMsgBox.Find("bg/ErrorText").gameObject;
            errortext.gameObject.SetActive(false);

            m_updateBtn.onClick.RemoveAllListeners();
            m_updateBtn.onClick.AddListener(()=>{

                // Opens the update link and then quits the application, so pressing update ends
                // the session.
                Application.OpenURL(updateurl);
                Application.Quit();

            });

            m_helpBtn.onClick.RemoveAllListeners();
            m_helpBtn.onClick.AddListener(()=>{
                // Help only opens its link and leaves the panel and the application running, so it
                // can be pressed repeatedly.
                Application.OpenURL(helpurl);
            });

        }

    }

}
