/*
 * Drives the end-of-round reward panel. Init looks up the panel parts, wires the return button to
 * emit ZSREWARD_RETURN, and hides all five rank images. Show moves the panel on screen, switches
 * to the settle music, plays the animation and loads the player's saved head image. SetScore turns
 * on exactly one rank image according to the score band and prints the score. Init must run before
 * Show and SetScore.
 */
using UnityEngine;
using UnityEngine.UI;

namespace selnoLio
{
    class dlg_zsreward
    {
        #region 界面对象
        RectTransform m_rtDlg = null;
        GameObject m_gfx = null;

        Image m_rumen = null;
        Image m_chuji = null;
        Image m_zhongji = null;
        Image m_gaoji = null;
        Image m_teji = null;
        Text m_score = null;
        Image m_headIcon = null;
        #endregion

        public dlg_zsreward()
        {

        }


        public void Init()
        {
            // Any exception during the lookups is only logged, so every field after the failing
            // lookup stays null.
            try
            {
                m_rtDlg = Helper.GetComponentType<RectTransform>("UICanvas/dlgzsreward");

                Button btn_return = Helper.GetComponentType<Button>("UICanvas/dlgzsreward/btn_return");

                btn_return.onClick.AddListener(delegate ()
                    {
                        MsgManager.EmitMsg(MSG_TYPE0.ZSREWARD_RETURN);
                    }
                    );

                m_gfx = Helper.GetGameObject("UICanvas/dlgzsreward/gfx");

                m_rumen = Helper.GetComponentType<Image>("UICanvas/dlgzsreward/rumen");
                m_chuji = Helper.GetComponentType<Image>("UICanvas/dlgzsreward/chuji");
                m_zhongji = Helper.GetComponentType<Image>("UICanvas/dlgzsreward/zhongji");
                m_gaoji = Helper.GetComponentType<Image>("UICanvas/dlgzsreward/gaoji");
                m_teji = Helper.GetComponentType<Image>("UICanvas/dlgzsreward/teji");
                m_headIcon = Helper.GetComponentType<Image>("UICanvas/dlgzsreward/icon");

                m_rumen.gameObject.SetActive(false);
                m_chuji.gameObject.SetActive(false);
                m_zhongji.gameObject.SetActive(false);
                m_gaoji.gameObject.SetActive(false);
                m_teji.gameObject.SetActive(false);

                m_score = Helper.GetComponentType<Text>("UICanvas/dlgzsreward/text_fenshu");
                // The score text reads 0 until SetScore runs.
                m_score.text = "0";
            }
            catch(System.Exception ex)
            {
                Debug.Log(ex.ToString());
            }

        }


        public void Show(bool show)
        {
            if (show)
            {
                m_rtDlg.anchoredPosition = Helper.CENTER_POS;
                //切换背景音乐为结算背景音乐
                SoundManager.Instance.PlayBGSound(BG_TYPE.SETTLE);
                // m_gfx and its animation are both null-checked, so the panel still shows when
                // they are missing.
                if(m_gfx != null)
                {
                    UISpriteAnimation spriteAnim = m_gfx.GetComponent<UISpriteAnimation>();
                    if (spriteAnim != null)
                    {
                        spriteAnim.Play();
                    }
                }
                //更新头像
                string head = GameDataPool.s_ud.head;

                // The head image is read from persistentDataPath, from a file named by the hash
                // code of GameDataPool.s_ud.head plus ".png". When no such file exists, the
                // current sprite is kept.
                if (System.IO.File.Exists(Application.persistentDataPath + "/" + head.GetHashCode() + ".png"))
                {
                    byte[] bytes = System.IO.File.ReadAllBytes(Application.persistentDataPath + "/" + head.GetHashCode() + ".png");
                    // The texture is created at the icon's rect size, but LoadImage resizes it to
                    // the image's own size. That is why the sprite rectangle is built from
                    // tmpTex.width and tmpTex.height after loading.
                    Texture2D tmpTex = new Texture2D((int)m_headIcon.GetComponent<RectTransform>().rect.width, (int)m_headIcon.GetComponent<RectTransform>().rect.height, TextureFormat.RGB24, false);
                    tmpTex.filterMode = FilterMode.Bilinear;
                    tmpTex.LoadImage(bytes);
                    
                    m_headIcon.sprite = Sprite.Create(tmpTex, new Rect(new Vector2(0, 0), new Vector2(tmpTex.width, tmpTex.height)), m_headIcon.sprite.pivot);
                }
            }
            else
            {
                m_rtDlg.anchoredPosition = Helper.INVALID_POS;

                //切换背景音乐为主界面背景音乐
                SoundManager.Instance.PlayBGSound(BG_TYPE.MAIN);
            }
        }

        /// <summary>
        /// 设置分数
        /// </summary>
        public void SetScore(int score)
        {
            // The bands are 20 points wide: below 20 shows rumen, 20 to 39 chuji, 40 to 59
            // zhongji, 60 to 79 gaoji, and 80 or more teji. For example, 45 shows only zhongji,
            // and negative scores fall in the first band.
            if(score < 20)
            {
                m_rumen.gameObject.SetActive(true);
                m_chuji.gameObject.SetActive(false);
                m_zhongji.gameObject.SetActive(false);
                m_gaoji.gameObject.SetActive(false);
                m_teji.gameObject.SetActive(false);
            }
            else if(score < 40)
            {
                m_rumen.gameObject.SetActive(false);
                m_chuji.gameObject.SetActive(true);
                m_zhongji.gameObject.SetActive(false);
                m_gaoji.gameObject.SetActive(false);
                m_teji.gameObject.SetActive(false);
            }
            else if (score < 60)
            {
                m_rumen.gameObject.SetActive(false);
                m_chuji.gameObject.SetActive(false);
                m_zhongji.gameObject.SetActive(true);
                m_gaoji.gameObject.SetActive(false);
                m_teji.gameObject.SetActive(false);
            }
            else if (score < 80)
            {
                m_rumen.gameObject.SetActive(false);
                m_chuji.gameObject.SetActive(false);
                m_zhongji.gameObject.SetActive(false);
                m_gaoji.gameObject.SetActive(true);
                m_teji.gameObject.SetActive(false);
            }
            else
            {
                m_rumen.gameObject.SetActive(false);
                m_chuji.gameObject.SetActive(false);
                m_zhongji.gameObject.SetActive(false);
                m_gaoji.gameObject.SetActive(false);
                m_teji.gameObject.SetActive(true);
            }

            m_score.text = score.ToString();
        }
    }
}
