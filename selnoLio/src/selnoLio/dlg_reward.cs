/*
 * Drives the results panel under UICanvas/dlgreward. Init caches its parts, SetScore and SetMoney
 * fill in the figures, and Show moves the panel in or out while switching the background track
 * between the settle and main tracks. On showing, it also starts the panel's sprite animation and
 * loads a stored image for GameDataPool.s_ud.head into the avatar icon, if that file exists. The
 * return button only emits REWARD_RETURN, so hiding the panel is left to whoever handles that
 * message.
 */
using System;
using System.IO;
using UnityEngine;
using UnityEngine.UI;
namespace selnoLio
{
    class dlg_reward
    {
        RectTransform m_rtDlg;
        GameObject m_gfx;
        Image m_normal;
        Image m_good;
        Image m_best;
        Text m_score;
        Text m_money;
        Image m_headIcon;
        public void Init()
        {
            // An exception in any lookup is logged and skips the rest of the setup, so every field
            // after the failing one stays null.
            try {
                m_rtDlg = Helper.GetComponentType<RectTransform>("UICanvas/dlgreward");

                //exit 
                Button btn = Helper.GetComponentType<Button>("UICanvas/dlgreward/btn_return");
                btn.onClick.AddListener(() =>
                {
                    MsgManager.EmitMsg(MSG_TYPE0.REWARD_RETURN);
                });

                m_gfx = Helper.GetGameObject("UICanvas/dlgreward/gfx");

                //normal;
                m_normal = Helper.GetComponentType<Image>("UICanvas/dlgreward/normal");
                //good;
                m_good = Helper.GetComponentType<Image>("UICanvas/dlgreward/good");
                //best;
                m_best = Helper.GetComponentType<Image>("UICanvas/dlgreward/best");

                m_headIcon = Helper.GetComponentType<Image>("UICanvas/dlgreward/icon");

                // All three rating images start hidden. SetScore turns exactly one of them on.
                m_normal.gameObject.SetActive(false);
                m_good.gameObject.SetActive(false);
                m_best.gameObject.SetActive(false);

                //score
                m_score = Helper.GetComponentType<Text>("UICanvas/dlgreward/text_fenshu");
                m_money = Helper.GetComponentType<Text>("UICanvas/dlgreward/text_jinbi");
                m_score.text = "0";
                m_money.text = "0";
            }
            catch(Exception e)
            {
                Debug.Log(e.ToString());
            }
        }

        public void Show(bool show)
        {
            if (show)
            {

                m_rtDlg.anchoredPosition = Helper.CENTER_POS;
                SoundManager.Instance.PlayBGSound(BG_TYPE.SETTLE);
                //播放星星动画
                if(m_gfx!=null)
                {
                 UISpriteAnimation anim=m_gfx.GetComponent< UISpriteAnimation>();
                    if(anim!=null)
                    {
                        anim.Play();
                    }
                }

                //头像挂上去
                string head = GameDataPool.s_ud.head;
                // The file name is the head string's hash code plus .png, inside
                // persistentDataPath. When no such file exists, the icon keeps its current sprite.
                if (File.Exists(Application.persistentDataPath + "/" + head.GetHashCode()+".png"))
                {
                    byte[] picData = File.ReadAllBytes(Application.persistentDataPath + "/" + head.GetHashCode() + ".png");
                    // The starting size comes from the icon's rect, but LoadImage resizes the
                    // texture to the decoded image. That is why the sprite rectangle below uses
                    // the loaded width and height.
                    var _texture = new Texture2D((int)m_headIcon.GetComponent<RectTransform>().rect.width, (int)m_headIcon.GetComponent<RectTransform>().rect.height, TextureFormat.RGBA32, false);
                    _texture.filterMode = FilterMode.Bilinear;
                    _texture.LoadImage(picData);
                    m_headIcon.sprite = Sprite.Create(_texture,
                                              new Rect(new Vector2(0, 0),
                                                  new Vector2(_texture.width, _texture.height)),
                                              m_headIcon.sprite.pivot);
                }
                

            }
            else
            {
                // Hiding restores the main background track that Show(true) replaced with the
                // settle track.
                m_rtDlg.anchoredPosition = Helper.INVALID_POS;
                SoundManager.Instance.PlayBGSound(BG_TYPE.MAIN);

            }
        }

        /// <summary>
        /// Below 60 shows normal, 60 to 79 shows good, and 80 or more shows best. For example, 75
        /// fails score &lt; 60 and passes score &lt; 80, so only good is shown. Negative scores
        /// fall into normal.
        /// </summary>
        public void SetScore(int score)
        {
            if (score < 60)
            {
                m_normal.gameObject.SetActive(true);
                m_good.gameObject.SetActive(false);
                m_best.gameObject.SetActive(false);
            }
            else if (score < 80)
            {
                m_normal.gameObject.SetActive(false);
                m_good.gameObject.SetActive(true);
                m_best.gameObject.SetActive(false);
            }
            else
            {
                m_normal.gameObject.SetActive(false);
                m_good.gameObject.SetActive(false);
                m_best.gameObject.SetActive(true);
            }
            m_score.text = score.ToString();
        }

        public void SetMoney(int money)
        {
            m_money.text = money.ToString();
        }
    }


}
