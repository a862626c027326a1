/*
 * Drives the dialog under UICanvas/dlggoumaiqudao, shown or hidden by moving it between
 * Helper.CENTER_POS and Helper.INVALID_POS. Init must run first to find the dialog and bind its
 * close button to GOUMAIQUDAO_CLOSE. Show stores the sale id and price and rebinds the confirm
 * button to send them with GOUMAIQUDAO_SURE.
 */
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using LitJson;

namespace selnoLio
{
    class dlg_goumaiqudao
    {
        private RectTransform m_rtDlg;

        private int saleid;
        private int price;

        public void Init()
        {
            try
            {


                m_rtDlg = Helper.GetComponentType<RectTransform>("UICanvas/dlggoumaiqudao");

                Button btnBack = Helper.GetComponentType<Button>("UICanvas/dlggoumaiqudao/bg/close");

                btnBack.onClick.AddListener(
                       () =>
                       {
                           MsgManager.EmitMsg(MSG_TYPE0.GOUMAIQUDAO_CLOSE);
                       });

            }
            catch (Exception e)
            {
                Debug.Log(e.ToString());
            }
        }

        public void Show(bool show, int saleId = 0, int salePrice = 0)
        {
            saleid = saleId;
            price = salePrice;

            if (show)
            {
                saleid = saleId;
                price = salePrice;


                m_rtDlg.anchoredPosition = Helper.CENTER_POS;
                Button btnsure = Helper.GetComponentType<Button>("UICanvas/dlggoumaiqudao/bg/sure");
                // Clearing first keeps repeated Show calls from stacking handlers. The handler
                // reads saleid and price at click time, so it sends the values from the latest
                // Show.
                btnsure.onClick.RemoveAllListeners();
                btnsure.onClick.AddListener(
                   () =>
                   {
                       MsgManager.EmitMsg<int, int>(MSG_TYPE2.GOUMAIQUDAO_SURE, saleid, price);
                   });
            }
            else
            {
                m_rtDlg.anchoredPosition = Helper.INVALID_POS;
            }
        } //end Show

    }
}
