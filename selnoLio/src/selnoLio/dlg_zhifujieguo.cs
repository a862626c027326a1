/*
 * Drives a result panel found by fixed scene paths. Init caches its texts and back button and
 * wires the group button and the back button to emit messages through MsgManager. Show moves the
 * panel on or off screen and fills in its title and tip. Init must run before Show.
 */
using UnityEngine;
using UnityEngine.UI;
using LitJson;
using UnityEngine.Events;

namespace selnoLio
{
    public class dlg_zhifujieguo
    {
        private RectTransform m_dlg = null;
        private Text m_titleText = null;
        private Text m_tipText = null;
        Button m_backButton = null;

        public dlg_zhifujieguo()
        {

        }
        

        public void Init()
        {
            m_titleText = Helper.GetComponentType<Text>("UICanvas/dlgzhifujieguo/bg/TitleText");
            m_tipText = Helper.GetComponentType<Text>("UICanvas/dlgzhifujieguo/bg/Text");
            m_dlg = Helper.GetComponentType<RectTransform>("UICanvas/dlgzhifujieguo");
            m_backButton = Helper.GetComponentType<Button>("UICanvas/dlgzhifujieguo/bg/backButton");

            GameObject btnJoinQQGroup = Helper.GetGameObject("UICanvas/dlgzhifujieguo/ButtonQQGroup");
            Button button = btnJoinQQGroup.GetComponent<Button>();
            button.onClick.AddListener(delegate (){
                MsgManager.EmitMsg(MSG_TYPE0.CLICK_JOIN_QQ_GROUP);
            }
            );
            
            m_backButton.onClick.AddListener(delegate ()
            {
                MsgManager.EmitMsg(MSG_TYPE0.ZHIFUJIEGUO_RETURN);
            }
            );
        }

        /// <summary>
        /// The panel is shown or hidden by moving it between CENTER_POS and INVALID_POS, not by
        /// activating it. The texts change only when showing, but the back button's visibility is
        /// set either way, so hiding with the default arguments also deactivates the button.
        /// </summary>
        public void Show(bool show, string titleStr = "", string tipStr = "",bool showBackButton = false)
        {
            if (show)
            {
                m_dlg.anchoredPosition = Helper.CENTER_POS;
                m_titleText.text = titleStr;
                m_tipText.text = tipStr;
            }
            else
            {
                m_dlg.anchoredPosition = Helper.INVALID_POS;
            }
            m_backButton.gameObject.SetActive(showBackButton);
        }
    }
}
