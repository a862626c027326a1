/*
 * Runs a notice dialog with up to five tabs under UICanvas/dlggonggao. Each left button selects
 * its tab, and the close button emits GONGGAO_CLICK_RETURN. The first tab selection fills titles
 * and contents once from UserDataManager.Instance.m_activitys and hides the tabs beyond the list's
 * length. Every selection then shows only the chosen item panel and recolors the titles.
 * Show(true) centers the dialog and selects tab 1.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

namespace selnoLio
{
    class dlg_gonggao
    {
        const int ITEMS_COUNT = 5;
        RectTransform m_rtDlg;
        /// <summary>
        /// Title colors for the selected tab and for all the others, applied in OnSelectTab.
        /// </summary>
        Color m_selectedColor = new Color(0.96862745f, 0.92156863f, 0.6313726f);
        Color m_unselectedColor = new Color(0.39607844f, 0.2f, 0.09411765f);

        GameObject[] m_bg = new GameObject[ITEMS_COUNT];
        Button[] leftBtn = new Button[ITEMS_COUNT];
        GameObject[] m_item = new GameObject[ITEMS_COUNT];
        Text[] m_title = new Text[ITEMS_COUNT];
        Text[] m_itemInfo = new Text[ITEMS_COUNT];

        public dlg_gonggao()
        {
        }

        public void Init()
        {
            // Any exception during the lookups is logged rather than thrown, and the elements
            // after the failing lookup stay unassigned.
            try
            {
                m_rtDlg = Helper.GetComponentType<RectTransform>("UICanvas/dlggonggao");
                leftBtn[0] = Helper.GetComponentType<Button>("UICanvas/dlggonggao/leftBtn1");
                leftBtn[0].onClick.AddListener(() =>
                    {
                        // Tab numbers are 1-based: leftBtn[0] selects tab 1, which matches the i +
                        // 1 == idx test in OnSelectTab.
                        OnSelectTab(1);
                    });
                leftBtn[1] = Helper.GetComponentType<Button>("UICanvas/dlggonggao/leftBtn2");
                leftBtn[1].onClick.AddListener(() =>
                    {
                        OnSelectTab(2);
                    });
                leftBtn[2] = Helper.GetComponentType<Button>("UICanvas/dlggonggao/leftBtn3");
                leftBtn[2].onClick.AddListener(() =>
                    {
                        OnSelectTab(3);
                    });
                leftBtn[3] = Helper.GetComponentType<Button>("UICanvas/dlggonggao/leftBtn4");
                leftBtn[3].onClick.AddListener(() =>
                    {
                        OnSelectTab(4);
                    });
                leftBtn[4] = Helper.GetComponentType<Button>("UICanvas/dlggonggao/leftBtn5");
                leftBtn[4].onClick.AddListener(() =>
                    {
                        OnSelectTab(5);
                    });

                Button btn = Helper.GetComponentType<Button>("UICanvas/dlggonggao/close");
                btn.onClick.AddListener(
                () =>
                {
                    MsgManager.EmitMsg(MSG_TYPE0.GONGGAO_CLICK_RETURN);
                });

                for (int i = 0; i < ITEMS_COUNT; ++i)
                {
                    string descPath = "UICanvas/dlggonggao/item" + (i+1) + "/info";
                    m_itemInfo[i] = Helper.GetComponentType<Text>(descPath);
                    // Titles and contents start empty; InitData fills them on the first tab
                    // selection.
                    m_itemInfo[i].text = string.Empty;
                    string itemPath = "UICanvas/dlggonggao/item" + (i+1);
                    m_item[i] = Helper.GetGameObject(itemPath);
                    string titlePath = "UICanvas/dlggonggao/leftBtn" + (i+1) + "/Text";
                    m_title[i] = Helper.GetComponentType<Text>(titlePath);
                    m_title[i].text = string.Empty;

                    string bgPath = "UICanvas/dlggonggao/bg" + (i+1);
                    m_bg[i] = Helper.GetGameObject(bgPath);
				}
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
                m_rtDlg.anchoredPosition = Helper.CENTER_POS;
                // Selecting tab 1 here also triggers the one-time data fill the first time the
                // dialog is shown.
                OnSelectTab(1);
            }
            else
            {
                m_rtDlg.anchoredPosition = Helper.INVALID_POS;
            }
        }

        /// <summary>
        /// This flag is set after the first InitData and never cleared, so activities are read only
        /// once and later changes to m_activitys do not appear.
        /// </summary>
        bool m_inited = false;
        void InitData()
        {
            List<ActivityInfo> acs = UserDataManager.Instance.m_activitys;
            int i = 0;
            // Fills min(Count, 5) tabs and leaves out activities past the fifth. With 3
            // activities, tabs 1 to 3 get a title and content, and the second loop hides the
            // button and bg of tabs 4 and 5.
            for (; i < acs.Count && i < ITEMS_COUNT; ++i)
            {
                ActivityInfo thisac = acs[i];
                m_title[i].text = thisac.title;
                m_itemInfo[i].text = thisac.content;
                leftBtn[i].gameObject.SetActive(true);
                m_bg[i].SetActive(true);
            }
            for (; i < ITEMS_COUNT; ++i)
            {
                leftBtn[i].gameObject.SetActive(false);
                m_bg[i].SetActive(false);
            }

        }

        void OnSelectTab(int idx)
        {
            if (!m_inited)
            {
                InitData();
                m_inited = true;
            }
            // Afterwards exactly one item panel is active, unless idx is outside 1..5, in which
            // case every panel is hidden. With an empty activity list, tab 1's panel still shows,
            // with empty text.
            for (int i = 0; i < ITEMS_COUNT; ++i)
            {
                if (i + 1 == idx)
                {
                    m_item[i].SetActive(true);
                    m_title[i].color = m_selectedColor;
                }
                else
                {
                    m_item[i].SetActive(false);
                    m_title[i].color = m_unselectedColor;
                }
            }
        }

    }
}
