/*
 * Runs the mailing-information dialog in two modes sharing one RectTransform. ShowInput shows the
 * editable name, phone and address fields and binds the confirm button to upload them for a given
 * item after checking none is empty. ShowDisplay instead shows the same data plus a rule text as
 * one read-only block. Init must run before either, and Show only moves the dialog on or off
 * screen.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
namespace selnoLio
{
	public class dlg_youjixinxi
	{
		RectTransform m_rtDlg;
        public GameObject m_show;
        public Text m_show_text;
        public GameObject m_input;
        public InputField m_receiverName_input;
        public InputField m_receiverPhoneNumber_input;
        public InputField m_receiverAddress_input;
        public Button m_uploadAddress_btn;

		/// <summary>
		/// Unlike the other dialogs here, no try/catch: a failed lookup throws to the caller.
		/// </summary>
		public void Init()
		{
			m_rtDlg = Helper.GetComponentType<RectTransform>("UICanvas/dlgyoujixinxi");
            m_show = Helper.GetGameObject("UICanvas/dlgyoujixinxi/showbg");
            m_show_text = Helper.GetComponentType<Text>("UICanvas/dlgyoujixinxi/showbg/Scroll View/Viewport/Content");
            m_input = Helper.GetGameObject("UICanvas/dlgyoujixinxi/inputbg");
            m_receiverName_input = Helper.GetComponentType<InputField>("UICanvas/dlgyoujixinxi/inputbg/nameInput");
            m_receiverPhoneNumber_input = Helper.GetComponentType<InputField>("UICanvas/dlgyoujixinxi/inputbg/phoneNumberInput");
            m_receiverAddress_input = Helper.GetComponentType<InputField>("UICanvas/dlgyoujixinxi/inputbg/addressInput");
            
			Button btn_close = Helper.GetComponentType<Button>("UICanvas/dlgyoujixinxi/btn_close");
			Debug.Log("btn_close addlistener");
			// The close button only emits the return message; hiding the dialog is left to whoever
			// handles it.
			btn_close.onClick.AddListener(() =>
			                              {

                MsgManager.EmitMsg(MSG_TYPE0.YOUJIXINXI_CLICK_RETURN);
			});
            m_uploadAddress_btn = Helper.GetComponentType<Button>("UICanvas/dlgyoujixinxi/inputbg/btn_confirm");
		}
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
        public void ShowInput(string name, string phone, string address, ItemInfo item) {
            m_show.SetActive(false);
            m_input.SetActive(true);
            Debug.Log("name is " + name);
            m_receiverName_input.text = name;
            m_receiverPhoneNumber_input.text = phone;
            m_receiverAddress_input.text = address;
            // Clearing first keeps one listener per call, so confirm always uploads for the item
            // passed most recently.
            m_uploadAddress_btn.onClick.RemoveAllListeners();
            m_uploadAddress_btn.onClick.AddListener(() => {
                // Reads the fields at click time, so edits made after ShowInput are what get
                // checked and uploaded.
                if (String.IsNullOrEmpty(m_receiverName_input.text) || String.IsNullOrEmpty(m_receiverPhoneNumber_input.text) || String.IsNullOrEmpty(m_receiverAddress_input.text))
                {
                    dlg_msgbox.Instance.ShowMsgBox(false, "收件人、电话、收件地址不能为空", null, 0);
                    return;
                }
                GameMain.GetHttpClient().UploadItemAddress(m_receiverName_input.text, m_receiverPhoneNumber_input.text, m_receiverAddress_input.text, item);
            });
        }
        public void ShowDisplay(string name, string phone, string address, string rule) {
            m_show.SetActive(true);
            m_input.SetActive(false);
            // Builds one string with blank lines between entries; the rule text starts on its own
            // line after its label.
            string v = "收件人：" + name;
            v += "\n\n联系电话：" + phone;
            v += "\n\n收件地址：" + address;
            v += "\n\n领取说明：\n" + rule;
            m_show_text.text = v;
        }
	}
}
