/*
 * Keeps one shared waiting dialog: Init wires its join-group button to emit a message and caches
 * the dialog's RectTransform, while Show and ShowWatingDlg move that transform on or off screen,
 * the latter also setting the message text.
 */
using UnityEngine;
using UnityEngine.UI;

namespace selnoLio
{
    internal class dlg_wating
    {
        private RectTransform m_rtWating;
        public static dlg_wating Instance = new dlg_wating();

        /// <summary>
        /// The button listener is added before the transform lookup, so a failure finding the
        /// button leaves m_rtWating unset.
        /// </summary>
        public void Init()
        {
            try
            {
                GameObject obj = Helper.GetGameObject("UICanvas/dlgwating/bg/ButtonQQGroup");
                Button btnQQGroup = obj.GetComponent<Button>();
                btnQQGroup.onClick.AddListener(() => {
                    MsgManager.EmitMsg(MSG_TYPE0.CLICK_JOIN_QQ_GROUP);
                });

                m_rtWating = Helper.GetComponentType<RectTransform>("UICanvas/dlgwating");
            }
            catch (System.Exception e)
            {
                Debug.Log(e.ToString());
            }
        }

        public void Show(bool show)
        {
            if (show)
            {
                m_rtWating.anchoredPosition = Helper.CENTER_POS;
            }
            else
            {
                m_rtWating.anchoredPosition = Helper.INVALID_POS;
            }
        }

        /// <summary>
        /// Looks the text label up on every show; hiding moves the dialog to a fixed off-screen
        /// offset rather than Helper.INVALID_POS.
        /// </summary>
        public void ShowWatingDlg(bool show, string infomation = "等待：正在验证版本...")
        {
            if (show)
            {
                GameObject obj = Helper.GetGameObject("UICanvas/dlgwating/bg/Text");
                Text textWatting = obj.GetComponent<Text>();
                textWatting.text = infomation;

                m_rtWating.anchoredPosition = new Vector2(0, 0);
            }
            else
            {
                m_rtWating.anchoredPosition = new Vector2(5000, 5000);
            }
        }
    }
}
