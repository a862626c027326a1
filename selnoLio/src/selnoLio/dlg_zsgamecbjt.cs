/*
 * Shows the running score, the right and wrong counts and a time bar for a zsanswercbjt holder. It
 * also switches the background music between the game theme and the main theme as the panel is
 * shown or hidden. Init must run before the setters, because they write to the cached controls
 * without null checks.
 */
using UnityEngine;
using UnityEngine.UI;
using LitJson;
using UnityEngine.Events;

namespace selnoLio
{
    class dlg_zsgamecbjt
    {
        #region 界面对象
        private zsanswercbjt m_holder = null;
        private RectTransform m_dlg = null;

        private Text m_score = null;
        private Text m_successCount = null;
        private Text m_failedCount = null;
        private Slider m_time = null;
        #endregion

        public dlg_zsgamecbjt(zsanswercbjt holder)
        {
            m_holder = holder;
        }

        public void Init()
        {
            m_dlg = Helper.GetComponentType<RectTransform>("UICanvas/dlgzsgamecbjt");
            m_score = Helper.GetComponentType<Text>("UICanvas/dlgzsgamecbjt/bg/fenshu");
            m_successCount = Helper.GetComponentType<Text>("UICanvas/dlgzsgamecbjt/bg/zhengque");
            m_failedCount = Helper.GetComponentType<Text>("UICanvas/dlgzsgamecbjt/bg/shibai");
            m_time = Helper.GetComponentType<Slider>("UICanvas/dlgzsgamecbjt/bg/shijian");
        }

        public void Show(bool show)
        {
            if (show)
            {
                m_dlg.anchoredPosition = Helper.CENTER_POS;

                //切换背景音乐为游戏背景音乐
                SoundManager.Instance.PlayBGSound(BG_TYPE.THEME);
            }
            else
            {
                m_dlg.anchoredPosition = Helper.INVALID_POS;

                //切换背景音乐为主界面背景音乐
                SoundManager.Instance.PlayBGSound(BG_TYPE.MAIN);
            }
        }

        /// <summary>
        /// Clamps the value to the range 0 to 1 before writing it to the slider, so 1.3 becomes 1
        /// and -0.2 becomes 0.
        /// </summary>
        public void SetTimeValue(float value)
        {
            if(value < 0)
            {
                value = 0;
            }
            else if (value > 1)
            {
                value = 1;
            }

            m_time.value = value;
        }

        /// <summary>
        /// This and the next two setters only write the given number as text; the counting itself
        /// is done by the caller.
        /// </summary>
        public void SetScore(int value)
        {
            m_score.text = value.ToString();
        }

        public void SetSuccess(int value)
        {
            m_successCount.text = value.ToString();
        }

        public void SetFailed(int value)
        {
            m_failedCount.text = value.ToString();
        }

    }
}
