/*
 * Drives the prize panel: a scrolling list of the user's items on the left and a detail pane with
 * a claim button on the right. Init looks up the widgets and hides the list's template row.
 * Show(true) centres the panel, rebuilds the list through InitData and fills the three counters
 * from GameDataPool.s_ud. InitData clones the template once per entry in
 * UserDataManager.Instance.m_items; each clone's click marks it selected and emits
 * REWARD_ITEM_CLICK, and the first entry is selected and shown through ShowItem straight away.
 * ShowItem fills the right pane and rebinds the claim button to the item shown.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

namespace selnoLio
{
    class dlg_jiangpingbao
    {
        private RectTransform m_rtDlg;
        private Text m_1;
        private Text m_2;
        private Text m_3;

        //left
        private GameObject m_leftFrame1;
        private GameObject m_leftFrame2;
        private GameObject m_leftFrame3;
        private GameObject m_leftFrame4;
        private RectTransform m_content1;
        private RectTransform m_content2;
        private RectTransform m_content3;
        private RectTransform m_content4;
        private GameObject m_item1;
        private GameObject m_item2;
        private GameObject m_item3;
        private GameObject m_item4;
        //右侧详情
        private Text m_itemName;
        private Text m_itemCount;
        private Text m_itemDesc;
        private Image m_bigIcon;
        private Button m_lingjiangbtn;
        private Text m_lingjiangbtn_text;

        /// <summary>
        /// Holds the clones made by InitData, in the same order as the items they show. The click
        /// handlers depend on this order to map a clone back to its item through IndexOf.
        /// </summary>
        private List<GameObject> m_cacheObject = new List<GameObject>();

        public dlg_jiangpingbao() {}

        public void Init()
        {
            try
            {
                m_rtDlg = Helper.GetComponentType<RectTransform>("UICanvas/dlgjiangpingbao");
                m_1 = Helper.GetComponentType<Text>("UICanvas/dlgjiangpingbao/text_1");
                m_2 = Helper.GetComponentType<Text>("UICanvas/dlgjiangpingbao/text_2");
                m_3 = Helper.GetComponentType<Text>("UICanvas/dlgjiangpingbao/text_3");

                Button adding_money_button = Helper.GetComponentType<Button>("UICanvas/dlgjiangpingbao/btn_1");
                adding_money_button.onClick.AddListener(() => { MsgManager.EmitMsg(MSG_TYPE0.ADD_MONEY); });

                Button adding_hp_button = Helper.GetComponentType<Button>("UICanvas/dlgjiangpingbao/btn_2");
                adding_hp_button.onClick.AddListener(() => { MsgManager.EmitMsg(MSG_TYPE0.ADD_HP); });

                Button adding_unknow_button = Helper.GetComponentType<Button>("UICanvas/dlgjiangpingbao/btn_3");
                adding_unknow_button.onClick.AddListener(() => { MsgManager.EmitMsg(MSG_TYPE0.ADD_UNKNOW); });

                Button btn = Helper.GetComponentType<Button>("UICanvas/dlgjiangpingbao/btn_fanhui");
                btn.onClick.AddListener(() => { MsgManager.EmitMsg(MSG_TYPE0.JIANGPINBAO_CLICK_RETURN); });
                //左侧
                m_leftFrame1 = Helper.GetGameObject("UICanvas/dlgjiangpingbao/frame/item1");
                m_leftFrame2 = Helper.GetGameObject("UICanvas/dlgjiangpingbao/frame/item2");
                m_leftFrame3 = Helper.GetGameObject("UICanvas/dlgjiangpingbao/frame/item3");
                m_leftFrame4 = Helper.GetGameObject("UICanvas/dlgjiangpingbao/frame/item4");


                m_content1 = Helper.GetComponentType<RectTransform>("UICanvas/dlgjiangpingbao/frame/item1/Scroll View/Viewport/Content");
                m_item1 = Helper.GetGameObject("UICanvas/dlgjiangpingbao/frame/item1/Scroll View/Viewport/Content/item1");
                // The template row stays inactive so it never appears in the list itself; each
                // clone is activated separately in InitData.
                m_item1.SetActive(false);

                    //右侧详情
                m_itemName = Helper.GetComponentType<Text>("UICanvas/dlgjiangpingbao/frame/right/name");
                m_itemCount = Helper.GetComponentType<Text>("UICanvas/dlgjiangpingbao/frame/right/num");
                m_itemDesc  = Helper.GetComponentType<Text>("UICanvas/dlgjiangpingbao/frame/right/desc");
                m_bigIcon   = Helper.GetComponentType<Image>("UICanvas/dlgjiangpingbao/frame/right/bigicon");
                m_lingjiangbtn  = Helper.GetComponentType<Button>("UICanvas/dlgjiangpingbao/frame/right/btn_getReward");
                m_lingjiangbtn_text = Helper.GetComponentType<Text>("UICanvas/dlgjiangpingbao/frame/right/btn_getReward/Text");
            }
            catch (System.Exception e)
            {
                Debug.LogError(e.ToString());
            }
        }

        public void ShowItem(ItemInfo item)
        {
            m_itemName.text     = item.name;
            m_itemCount.text    = item.count.ToString();
            m_itemDesc.text     = item.desc;
            GameMain.GetGameClient().InitOnlinePicture(item.pic, m_bigIcon.gameObject);

            // The label reads as unclaimed when item.used is false and as claimed otherwise. The
            // button stays clickable and emits REWARD_LINGJIANG_CLICK in both cases.
            if (!item.used){
                m_lingjiangbtn_text.text = "领取奖励";
            }
            else if (item.used){
                m_lingjiangbtn_text.text = "已领取";
            }

            // Clearing first keeps a single handler. Without it, each earlier ShowItem call would
            // leave its own listener, and one click would emit the message once for every item
            // shown before.
            m_lingjiangbtn.onClick.RemoveAllListeners();
            m_lingjiangbtn.onClick.AddListener(() => { MsgManager.EmitMsg(MSG_TYPE1.REWARD_LINGJIANG_CLICK, item); });
        }
        
        public void Show(bool show)
        {
            if (show){
                m_rtDlg.anchoredPosition = Helper.CENTER_POS;
                // The list is rebuilt on every show, so changes to the item list since the last
                // show appear without a separate refresh call.
                InitData();

                m_1.text = GameDataPool.s_ud.Money.ToString();
                m_2.text = GameDataPool.s_ud.hp.ToString();
                // With buy_book at 0 the third counter shows 0 whatever ticket_match holds; any
                // other value shows ticket_match.
                if (GameDataPool.s_ud.buy_book == 0)
                {
                    m_3.text = "0";
                }
                else
                {
                    m_3.text = GameDataPool.s_ud.ticket_match.ToString();
                }
            }
            else{
                m_rtDlg.anchoredPosition = Helper.INVALID_POS;
            }
        }

        public void InitData()
        {
            // Unity's Destroy takes effect at the end of the frame, so the old clones can still
            // exist while the new ones are added. Clearing the list right away keeps the old
            // clones out of the click handlers' deselect pass.
            foreach (GameObject go in m_cacheObject)
            {
                GameObject.Destroy(go);
            }
            m_cacheObject.Clear();
            List<ItemInfo> items = UserDataManager.Instance.m_items;
            Debug.Log("items.Count is" + items.Count);
            //初始化第一个板块
            for (int i = 0; i < items.Count; i++)
            {
                GameObject copygo = GameObject.Instantiate<GameObject>(m_item1);
                // Passing false keeps the template's local position and scale under the content,
                // instead of preserving its world placement.
                copygo.transform.SetParent(m_content1.transform, false);
                copygo.name = "jiangpinitemcopy" + i;
                copygo.SetActive(true);
                m_cacheObject.Add(copygo);//这个.不放在一块是因为以后做删除容易 
                Transform itemSelect = copygo.transform.Find("select");
                itemSelect.gameObject.SetActive(false);
                Transform itemIcon = copygo.transform.Find("icon");
                Text itemCount = copygo.transform.Find("Text").GetComponent<Text>();
                ItemInfo item = items[i];
                itemCount.text = item.count.ToString(); 
                Image item_icon = itemIcon.gameObject.GetComponent<Image>();
                GameMain.GetGameClient().InitOnlinePicture(item.pic, itemIcon.gameObject);//原图
                //点击事件
                Button btn = copygo.GetComponent<Button>();
                // copygo and itemSelect are declared inside the loop body, so each closure keeps
                // its own row rather than the last one built.
                btn.onClick.AddListener(() =>
                {
                    //首先把之前的改成unselect
                    foreach (GameObject itemGo in m_cacheObject)
                    {

                        if (itemGo != copygo)
                        {
                            itemGo.transform.Find("select").gameObject.SetActive(false);
                        }
                    }
                    itemSelect.gameObject.SetActive(true);
                    // A row's position in m_cacheObject equals its position in items because both
                    // are filled by the same loop. For example, the third clone gives index 2, so
                    // the message carries items[2].
                    MsgManager.EmitMsg<ItemInfo>(MSG_TYPE1.REWARD_ITEM_CLICK, items[m_cacheObject.IndexOf(copygo)]);
                });
            }
            // On an empty item list nothing is selected, and the right pane keeps whatever the
            // previous ShowItem call wrote.
            if (m_cacheObject.Count != 0)
            {
                m_cacheObject[0].transform.Find("select").gameObject.SetActive(true);
                ShowItem(items[0]);
            }
        }

        /// <summary>
        /// For idx 1 to 4 this activates exactly one of the four left frames and hides the other
        /// three; any other value leaves all four as they were.
        /// </summary>
        private void ChangeSelect(int idx)
        {
            switch (idx)
            {
                case 1:
                    m_leftFrame1.SetActive(true);
                    m_leftFrame2.SetActive(false);
                    m_leftFrame3.SetActive(false);
                    m_leftFrame4.SetActive(false);
                    break;
                case 2:
                    m_leftFrame1.SetActive(false);
                    m_leftFrame2.SetActive(true);
                    m_leftFrame3.SetActive(false);
                    m_leftFrame4.SetActive(false);
                    break;
                case 3:
                    m_leftFrame1.SetActive(false);
                    m_leftFrame2.SetActive(false);
                    m_leftFrame3.SetActive(true);
                    m_leftFrame4.SetActive(false);
                    break;
                case 4:
                    m_leftFrame1.SetActive(false);
                    m_leftFrame2.SetActive(false);
                    m_leftFrame3.SetActive(false);
                    m_leftFrame4.SetActive(true);
                    break;
            }
        }
    }

}
