/*
 * Controls a simple panel under UICanvas/dlgshow. Init caches the panel and makes its button emit
 * DLG_SHOW_CLICK_SURE, and Show moves the panel to the centre or to Helper.INVALID_POS.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace selnoLio
{
    class dlg_show
    {
        RectTransform m_rtDlg;
        public void Init()
        {
            try
            {
                m_rtDlg = Helper.GetComponentType<RectTransform>("UICanvas/dlgshow");

                //exit 
                Button btn = Helper.GetComponentType<Button>("UICanvas/dlgshow/Button");
                // The listener only emits a message, so the panel stays in place until Show(false)
                // is called.
                btn.onClick.AddListener(() =>
                {
                    MsgManager.EmitMsg(MSG_TYPE0.DLG_SHOW_CLICK_SURE);
                });
            }
            catch (Exception e)
            {
                Debug.Log(e.ToString());
            }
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
    }
}
