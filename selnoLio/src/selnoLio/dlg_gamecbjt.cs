/*
 * Runs a scoreboard dialog with four character portraits, a score, success and failure counts, and
 * a time slider. Show moves it on or off screen and switches the background music between the
 * THEME and MAIN tracks; when showing, it also gives the portraits random expressions. The Set
 * methods only write values into widgets found by Init, so Init must run first.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace selnoLio
{
    class dlg_gamecbjt
    {
        public dlg_gamecbjt(answercbjt holder)
        {
            m_holder = holder;
        }

        public void Init()
        {
            m_dlg = Helper.GetComponentType<RectTransform>("UICanvas/dlggamecbjt");
            m_role1 = Helper.GetComponentType<UnityEngine.UI.Button>("UICanvas/dlggamecbjt/bg/role1");
            m_role1.onClick.AddListener(delegate ()
            {

            });
            m_role2 = Helper.GetComponentType<UnityEngine.UI.Button>("UICanvas/dlggamecbjt/bg/role2");
            m_role2.onClick.AddListener(delegate ()
            {

            });
            m_role4 = Helper.GetComponentType<UnityEngine.UI.Button>("UICanvas/dlggamecbjt/bg/role4");
            m_role4.onClick.AddListener(delegate ()
            {

            });
            m_role5 = Helper.GetComponentType<UnityEngine.UI.Button>("UICanvas/dlggamecbjt/bg/role5");
            m_role5.onClick.AddListener(delegate ()
            {

            });

            m_score = Helper.GetComponentType<Text>("UICanvas/dlggamecbjt/bg/fenshu");
            m_successCount = Helper.GetComponentType<Text>("UICanvas/dlggamecbjt/bg/zhengque");
            m_failedCount = Helper.GetComponentType<Text>("UICanvas/dlggamecbjt/bg/shibai");
            m_time = Helper.GetComponentType<Slider>("UICanvas/dlggamecbjt/bg/shijian");


           
        }

        /// <summary>
        /// Five expression names, appended to a student folder path; RandRoleEmot picks indexes
        /// 0–4.
        /// </summary>
        static string[] s_emot = new string[] { "normal", "ask", "happy", "angry" , "thinking" };

        public void Show(bool show)
        {
            if (show)
            {
                m_dlg.anchoredPosition = Helper.CENTER_POS;
                SoundManager.Instance.PlayBGSound(BG_TYPE.THEME);
                RandRoleEmot();
            }
            else
            {
                m_dlg.anchoredPosition = Helper.INVALID_POS;
                SoundManager.Instance.PlayBGSound(BG_TYPE.MAIN);
            }
        }
        /// <summary>
        /// Integer Random.Range excludes its max, so type is 1 or 2 and each rand is 0–4, matching
        /// s_emot. Role1 (type 0) and role5 (type 3) are always updated, but only one of role2 or
        /// role4 is: e.g. type 2 updates role4 and role2 keeps its earlier sprite.
        /// </summary>
        private void RandRoleEmot()
        {
            int type = UnityEngine.Random.Range(1, 3);
            int rand = UnityEngine.Random.Range(0, 5);
            int rand2 = UnityEngine.Random.Range(0, 5);
            int rand3 = UnityEngine.Random.Range(0, 5);
            _showEmot(type, rand);
            _showEmot( 0, rand2);
            _showEmot(3, rand3);
        }
        /// <summary>
        /// type picks both folder and button: 0 student1/role1, 1 student2/role2, 2 student3/role4,
        /// 3 student4/role5. A missing texture or any other type leaves the sprites unchanged.
        /// </summary>
        private void _showEmot(int type, int rand)
        {
            switch (type)
            {
                case 0:
                    string path = "allplayer/student1/" + s_emot[rand];
                    UnityEngine.Texture2D tex = Resources.Load(path) as UnityEngine.Texture2D;
                    if (tex != null)
                    {
                        Sprite s = Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), new Vector2(0.5f, 0.5f));
                        m_role1.image.sprite = s;
                    }
                    break;
                case 1:
                    string path2 = "allplayer/student2/" + s_emot[rand];
                    UnityEngine.Texture2D tex2 = Resources.Load(path2) as UnityEngine.Texture2D;
                    if (tex2 != null)
                    {
                        Sprite s = Sprite.Create(tex2, new Rect(0, 0, tex2.width, tex2.height), new Vector2(0.5f, 0.5f));
                        m_role2.image.sprite = s;
                    }
                    break;
                case 2:
                    string path3 = "allplayer/student3/" + s_emot[rand];
                    UnityEngine.Texture2D tex3 = Resources.Load(path3) as UnityEngine.Texture2D;
                    if (tex3 != null)
                    {
                        Sprite s = Sprite.Create(tex3, new Rect(0, 0, tex3.width, tex3.height), new Vector2(0.5f, 0.5f));
                        m_role4.image.sprite = s;
                    }
                    break;
                case 3:
                    string path4 = "allplayer/student4/" + s_emot[rand];
                    UnityEngine.Texture2D tex4 = Resources.Load(path4) as UnityEngine.Texture2D;
                    if (tex4 != null)
                    {
                        Sprite s = Sprite.Create(tex4, new Rect(0, 0, tex4.width, tex4.height), new Vector2(0.5f, 0.5f));
                        m_role5.image.sprite = s;
                    }
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Clamps into 0–1 before writing, e.g. 1.3 becomes 1 and -0.2 becomes 0.
        /// </summary>
        public void SetTimeValue( float value )
        {
            if(value < 0.0f )
            {
                value = 0.0f;
            }else if( value > 1.0f )
            {
                value = 1.0f; 
            }
            m_time.value = value;
        }
        /// <summary>
        /// These setters write the number as plain decimal text and keep no value of their own.
        /// </summary>
        public void SetScore( int value )
        {
            m_score.text = value.ToString();
        }
        public void SetSuccess(int value)
        {
            m_successCount.text =  value.ToString();
        }
        public void SetFailed(int value)
        {
            m_failedCount.text = value.ToString();
        }

        #region  成员变量

        private answercbjt m_holder;

        RectTransform m_dlg;
        UnityEngine.UI.Button m_role1;
        UnityEngine.UI.Button m_role2;
        UnityEngine.UI.Button m_role4;
        UnityEngine.UI.Button m_role5;

        UnityEngine.UI.Text m_score;
        UnityEngine.UI.Text m_successCount;
        UnityEngine.UI.Text m_failedCount;

        UnityEngine.UI.Slider m_time;


        #endregion

    }

}
