/*
 * Shows a three-page guide through the shared Instance. Init finds the dialog, three tip objects,
 * the page label and the previous, next and finish buttons under UICanvas/dlgguide, and wires
 * those buttons to the page methods. m_curIndex, from 0 to 2, picks the page, and ShowCurPage
 * redraws the tips, buttons and label from it. Finish moves the dialog off screen and emits
 * SHOWNED_GUIDE.
 */
using UnityEngine;
using UnityEngine.UI;

namespace selnoLio
{
    public class dlg_guide
    {
        public static dlg_guide Instance = new dlg_guide();
        RectTransform m_rtGuide;
        GameObject m_tip1;
        GameObject m_tip2;
        GameObject m_tip3;
        Button m_lastBtn;
        Button m_nextBtn;
        Button m_finishBtn;
        Text m_pageText;
        /// <summary>
        /// Current page, kept within 0..2 by OnNextPage and OnLastPage; Init resets it to 0.
        /// </summary>
        int m_curIndex = 0;

        public void Init()
        {
            m_curIndex = 0;
            m_rtGuide = Helper.GetComponentType<RectTransform>("UICanvas/dlgguide");

            GameObject m_goLastBtn = Helper.GetGameObject("UICanvas/dlgguide/LastButton");
            m_lastBtn = m_goLastBtn.GetComponent<Button>();
            m_lastBtn.onClick.AddListener(delegate
                {
                    OnLastPage();
                });
            GameObject m_goNextBtn = Helper.GetGameObject("UICanvas/dlgguide/NextButton");
            m_nextBtn = m_goNextBtn.GetComponent<Button>();
            m_nextBtn.onClick.AddListener(delegate
                {
                    OnNextPage();
                });
            GameObject m_goFinishBtn = Helper.GetGameObject("UICanvas/dlgguide/FinishButton");
            m_finishBtn = m_goFinishBtn.GetComponent<Button>();
            m_finishBtn.onClick.AddListener(delegate
                {
                    OnFinish();
                });

            m_tip1 = Helper.GetGameObject("UICanvas/dlgguide/bg/tip1");
            m_tip2 = Helper.GetGameObject("UICanvas/dlgguide/bg/tip2");
            m_tip3 = Helper.GetGameObject("UICanvas/dlgguide/bg/tip3");

            GameObject goPageText = Helper.GetGameObject("UICanvas/dlgguide/pageText");
            m_pageText = goPageText.GetComponent<Text>();
        }

        /// <summary>
        /// Each page shows one tip. The first page hides the previous button, and the last page
        /// swaps next for finish, so neither end can be passed. An index outside 0..2 changes
        /// nothing.
        /// </summary>
        public void ShowCurPage()
        {
            if (m_curIndex == 0)
            {
                m_tip1.SetActive(true);
                m_tip2.SetActive(false);
                m_tip3.SetActive(false);
                m_lastBtn.gameObject.SetActive(false);
                m_nextBtn.gameObject.SetActive(true);
                m_finishBtn.gameObject.SetActive(false);
                m_pageText.text = "1/3";
            }
            else if (m_curIndex == 1)
            {
                m_tip1.SetActive(false);
                m_tip2.SetActive(true);
                m_tip3.SetActive(false);
                m_lastBtn.gameObject.SetActive(true);
                m_nextBtn.gameObject.SetActive(true);
                m_finishBtn.gameObject.SetActive(false);
                m_pageText.text = "2/3";
            }
            else if (m_curIndex == 2)
            {
                m_tip1.SetActive(false);
                m_tip2.SetActive(false);
                m_tip3.SetActive(true);
                m_lastBtn.gameObject.SetActive(true);
                m_nextBtn.gameObject.SetActive(false);
                m_finishBtn.gameObject.SetActive(true);
                m_pageText.text = "3/3";
            }
        }

        public void OnNextPage()
        {
            // Capped at 2, so next on the last page does nothing, and the next button is hidden
            // there anyway.
            if (m_curIndex < 2)
            {
                m_curIndex += 1;
                ShowCurPage();
            }
        }

        public void OnLastPage()
        {
            if (m_curIndex > 0)
            {
                m_curIndex -= 1;
                ShowCurPage();
            }
        }

        public void OnFinish()
        {
            // m_curIndex is not reset here, so a later Show(true) without a fresh Init reopens on
            // the page last seen.
            m_rtGuide.anchoredPosition = Helper.INVALID_POS;
            MsgManager.EmitMsg(MSG_TYPE0.SHOWNED_GUIDE);
        }

        /// <summary>
        /// Moves the dialog by anchored position like the other dialogs, and on show ShowCurPage
        /// makes the visible page match m_curIndex.
        /// </summary>
        public void Show(bool show)
        {
            if (show)
            {
                m_rtGuide.anchoredPosition = Helper.CENTER_POS;
                ShowCurPage();
            }
            else
                m_rtGuide.anchoredPosition = Helper.INVALID_POS;
        }
    }
}
