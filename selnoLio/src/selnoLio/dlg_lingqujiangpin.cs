/*
 * Shows a prize detail popup. ShowDisplay puts an item's info text in the scroll content and binds
 * the claim button to close the popup and open the item's url. The close button emits
 * LINGQUJIANGPIN_CLICK_RETURN.
 */
using UnityEngine;
using UnityEngine.UI;
namespace selnoLio
{
    public class dlg_lingqujiangpin
    {
        private RectTransform m_rtDlg;
        public Text m_show_text;
        public Button m_getreward_btn;
        public dlg_lingqujiangpin()
        {

        }

        public void Init()
        {
            m_rtDlg = Helper.GetComponentType<RectTransform>("UICanvas/dlglingqujiangpin");
            m_show_text = Helper.GetComponentType<Text>("UICanvas/dlglingqujiangpin/showbg/Scroll View/Viewport/Content");
            m_getreward_btn = Helper.GetComponentType<Button>("UICanvas/dlglingqujiangpin/showbg/Button");
            Button btn =  Helper.GetComponentType<Button>("UICanvas/dlglingqujiangpin/btn_close");
            Debug.Log("btn_close addlistener");
            btn.onClick.AddListener(() => { MsgManager.EmitMsg(MSG_TYPE0.LINGQUJIANGPIN_CLICK_RETURN); });
        }

        public void Show(bool show)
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

        public void ShowDisplay(ItemInfo item)
        {
            m_show_text.text = item.info;
            // Clearing first keeps only the current item's action; otherwise the urls of earlier
            // items would also open on one click.
            m_getreward_btn.onClick.RemoveAllListeners();
            m_getreward_btn.onClick.AddListener(() => {
                // The popup is hidden before Application.OpenURL hands the url to the platform.
                Show(false);
                Application.OpenURL(item.url);
            });
        }
    }
}
