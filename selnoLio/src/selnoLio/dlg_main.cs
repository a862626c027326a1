/*
 * Builds and drives the main screen under UICanvas/dlguimain, which holds two alternate layouts,
 * bg and bg2. Init wires the bg layout's buttons to MsgManager messages, hides bg2 and caches the
 * text, title and animation objects. InitZhengShiSai then shows bg2, wires its buttons and points
 * the same cached fields at bg2's widgets. Show, UpdateZhengshisai and UpdateHPData write
 * GameDataPool.s_ud values into whichever widgets are cached at that moment, so Init must run
 * before any of them. Visibility is handled by moving the root RectTransform, not by deactivating
 * it.
 */
using System;
using LitJson;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.EventSystems;

namespace selnoLio
{
    /// <summary>
    /// The constructor does nothing, so every field stays null until Init runs.
    /// </summary>
    class dlg_main
    {
        /// <summary>
        /// Parent of both bg and bg2, so Show moves whichever layout is active. Only Init sets it,
        /// and the layout switch leaves it unchanged.
        /// </summary>
        RectTransform m_rtMain;
        /// <summary>
        /// Show plays or stops the UISpriteAnimation on this object when one is present.
        /// InitZhengShiSai moves it from bg's copy to bg2's copy.
        /// </summary>
        GameObject m_libaidaiji;
        GameObject m_yijieshu;

        /// <summary>
        /// Init leaves bg showing and bg2 hidden, and InitZhengShiSai flips the two.
        /// </summary>
        GameObject m_bg_without_zhengshisai;
        GameObject m_bg_with_zhengshisai;

        /// <summary>
        /// Show fills these from Money, hp and ticket_match. Each setup method first resets them to
        /// "0".
        /// </summary>
        Text m_1;
        Text m_2;
        Text m_3;

        /// <summary>
        /// Both setup methods reassign these public references, so outside code sees whichever
        /// layout was set up last.
        /// </summary>
        public GameObject m_guoxuedalibao;
        public GameObject m_jiesuoceping;

        /// <summary>
        /// Holds one of two fixed strings, chosen by whether s_ud.buy_book equals 1.
        /// </summary>
        public Text m_usertitle;

        public dlg_main()
        {
            
        }

        /// <summary>
        /// Switches the screen to the bg2 layout and rebinds the cached fields to bg2's widgets, so
        /// that later Show and Update calls write there. m_rtMain is left as Init set it.
        /// hasShangChuanCaiYi chooses between showing the shangchuancaiyi button and showing the
        /// yijieshu object in its place.
        /// </summary>
        public void InitZhengShiSai(bool hasShangChuanCaiYi)
        {
            Debug.Log("InitZhengShiSai");
            // If any step throws, the exception is logged and the remaining steps are skipped.
            // Fields not yet reassigned keep pointing at bg's widgets.
            try
            {
                // These two fields come from Init. If Init has not run they are null, the
                // exception is caught here, and no switch happens.
                m_bg_without_zhengshisai.SetActive(false);
                m_bg_with_zhengshisai.SetActive(true);

                m_libaidaiji = Helper.GetGameObject("UICanvas/dlguimain/bg2/Group_Right/libaidaiji");
                GameObject shangchuancaiyi = Helper.GetGameObject("UICanvas/dlguimain/bg2/Group_Middle/shangchuancaiyi");

                // With true, yijieshu is hidden and the button is wired. With false, yijieshu is
                // shown and the button is hidden without a listener.
                if(hasShangChuanCaiYi)
                {
                    Helper.GetGameObject("UICanvas/dlguimain/bg2/Group_Middle/yijieshu").SetActive(false);
                    Button shangchuancaiyi_button = shangchuancaiyi.GetComponent<Button>();
                    // AddListener appends to the button's onClick, so every call of this method
                    // adds one more handler to each of these buttons.
                    shangchuancaiyi_button.onClick.AddListener(()=>{
                        Debug.Log("shangchuancaiyi btn");
                        MsgManager.EmitMsg(MSG_TYPE0.MAIN_SHANGCHUANCAIYI);
                    });
                }
                else
                {
                    Helper.GetGameObject("UICanvas/dlguimain/bg2/Group_Middle/yijieshu").SetActive(true);
                    shangchuancaiyi.SetActive(false);
                }


                // This button exists only in the bg2 layout, so MAIN_ZHENGSHISAI can be emitted
                // only after this method has run.
                Button zhengshisai = Helper.GetComponentType<Button>("UICanvas/dlguimain/bg2/Group_Middle/zhengshisai");
                zhengshisai.onClick.AddListener(() => {
                        Debug.Log("click zhengshisai btn");
                        MsgManager.EmitMsg(MSG_TYPE0.MAIN_ZHENGSHISAI);
                });
                m_jiesuoceping = Helper.GetGameObject("UICanvas/dlguimain/bg2/Group_Middle/jiesuoceping");
                // Only a value of exactly 1 hides it. Any other value leaves its active state as
                // it was.
                if(GameDataPool.s_ud.buy_book == 1)
                {
                    m_jiesuoceping.SetActive(false);
                }

                Button lianxisai = Helper.GetComponentType<Button>("UICanvas/dlguimain/bg2/Group_Middle/lianxisai");
                lianxisai.onClick.AddListener(() => {
                        Debug.Log("click lianxisai btn");
                        MsgManager.EmitMsg(MSG_TYPE0.MAIN_LIANXISAI);
                });

                GameObject Rule = Helper.GetGameObject("UICanvas/dlguimain/bg2/Group_Bottom/Rule");
                Button Rule_Button = Rule.GetComponent<Button>();
                Rule_Button.onClick.AddListener(() => {
                    MsgManager.EmitMsg(MSG_TYPE0.MAIN_MATCH_RULE);
                });

                GameObject ButtonQQGroup = Helper.GetGameObject("UICanvas/dlguimain/bg2/Group_Bottom/ButtonQQGroup");
                Button ButtonQQGroup_Button = ButtonQQGroup.GetComponent<Button>();
                ButtonQQGroup_Button.onClick.AddListener(() => {
                    MsgManager.EmitMsg(MSG_TYPE0.CLICK_JOIN_QQ_GROUP);
                });

                m_guoxuedalibao = Helper.GetGameObject("UICanvas/dlguimain/bg2/Group_Bottom/guoxuedalibao");
                Button bigLibaoBtn = m_guoxuedalibao.GetComponent<Button>();
                bigLibaoBtn.onClick.AddListener(()=>{
                    MsgManager.EmitMsg(MSG_TYPE0.MAIN_CLICK_GUOXUEDALIBAO);
                });

                GameObject huodonggonggao = Helper.GetGameObject("UICanvas/dlguimain/bg2/Group_Right/huodonggonggao");
                Button huodonggonggao_Button = huodonggonggao.GetComponent<Button>();
                huodonggonggao_Button.onClick.AddListener(()=>{
                    MsgManager.EmitMsg(MSG_TYPE0.MAIN_CLICK_HUODONGGONGGAO);
                });

                GameObject huodongchoujiang = Helper.GetGameObject("UICanvas/dlguimain/bg2/Group_Right/huodongchoujiang");
                Button huodongchoujiang_Button = huodongchoujiang.GetComponent<Button>();
                huodongchoujiang_Button.onClick.AddListener(()=>{
                    MsgManager.EmitMsg(MSG_TYPE0.MAIN_CLICK_HUODONGCHOUJIANG);
                });

                GameObject youjiangfenxiang = Helper.GetGameObject("UICanvas/dlguimain/bg2/Group_Right/youjiangfenxiang");
                Button youjiangfenxiang_Button = youjiangfenxiang.GetComponent<Button>();
                youjiangfenxiang_Button.onClick.AddListener(()=>{
                });


                Button add_Button_1 = Helper.GetComponentType<Button>("UICanvas/dlguimain/bg2/btn_1");
                add_Button_1.onClick.AddListener(() => {
                    MsgManager.EmitMsg(MSG_TYPE0.ADD_MONEY);
                });

                Button add_Button_2 = Helper.GetComponentType<Button>("UICanvas/dlguimain/bg2/btn_2");
                add_Button_2.onClick.AddListener(() => {
                    MsgManager.EmitMsg(MSG_TYPE0.ADD_HP);
                });

                Button add_Button_3 = Helper.GetComponentType<Button>("UICanvas/dlguimain/bg2/btn_3");
                add_Button_3.onClick.AddListener(() => {
                    MsgManager.EmitMsg(MSG_TYPE0.ADD_UNKNOW);
                });


                // Same title rule as Init, now applied to bg2's copy of the title text.
                this.m_usertitle = Helper.GetComponentType<Text>("UICanvas/dlguimain/bg2/Group_Head/Text_Title");
                if(GameDataPool.s_ud.buy_book == 1)
                {
                    this.m_usertitle.text = "正式选手";
                }
                else
                {
                    this.m_usertitle.text = "非正式选手";
                }

                var jiangpingbaoBtn = Helper.GetComponentType<Button>("UICanvas/dlguimain/bg2/btn_jiangpinbao");
                jiangpingbaoBtn.onClick.AddListener(() => {
                    MsgManager.EmitMsg(MSG_TYPE0.SHOW_JIANGPINBAO_CLICK);
                });
                // Rebinding to bg2's texts and zeroing them means the shown numbers read 0 until
                // the next Show or Update call fills them.
                m_1 = Helper.GetComponentType<Text>("UICanvas/dlguimain/bg2/text_1");
                m_2 = Helper.GetComponentType<Text>("UICanvas/dlguimain/bg2/text_2");
                m_3 = Helper.GetComponentType<Text>("UICanvas/dlguimain/bg2/text_3");

                m_1.text = "0";
                m_2.text = "0";
                m_3.text = "0";
            }
            catch (System.Exception ex)
            {
                Debug.Log(ex.ToString());
            }
        }

        /// <summary>
        /// Sets up the bg layout and must run before InitZhengShiSai, Show or the Update methods,
        /// since they all read fields assigned here. An exception aborts the rest of the setup, and
        /// any fields not yet reached stay null.
        /// </summary>
        public void Init()
        {
            try
            {
                m_bg_without_zhengshisai = Helper.GetGameObject("UICanvas/dlguimain/bg");
                m_bg_with_zhengshisai = Helper.GetGameObject("UICanvas/dlguimain/bg2");
                // bg2 starts hidden, and only InitZhengShiSai turns it on.
                m_bg_with_zhengshisai.SetActive(false);
                // Resolved after bg and bg2 so that Show can later move the shared parent of both
                // layouts.
                m_rtMain = Helper.GetComponentType<RectTransform>("UICanvas/dlguimain");
                m_libaidaiji = Helper.GetGameObject("UICanvas/dlguimain/bg/Group_Right/libaidaiji");
                GameObject shangchuancaiyi = Helper.GetGameObject("UICanvas/dlguimain/bg/Group_Middle/shangchuancaiyi");
                Button shangchuancaiyi_button = shangchuancaiyi.GetComponent<Button>();
                shangchuancaiyi_button.onClick.AddListener(()=>{
                    Debug.Log("shangchuancaiyi btn");
                    MsgManager.EmitMsg(MSG_TYPE0.MAIN_SHANGCHUANCAIYI);
                });

                Button lianxisai = Helper.GetComponentType<Button>("UICanvas/dlguimain/bg/Group_Middle/lianxisai");
                lianxisai.onClick.AddListener(() => {
                       Debug.Log("click lianxisai btn");
                       MsgManager.EmitMsg(MSG_TYPE0.MAIN_LIANXISAI);
                });

                GameObject Rule = Helper.GetGameObject("UICanvas/dlguimain/bg/Group_Bottom/Rule");
                Button Rule_Button = Rule.GetComponent<Button>();
                Rule_Button.onClick.AddListener(() => {
                    MsgManager.EmitMsg(MSG_TYPE0.MAIN_MATCH_RULE);
                });

                // This lookup is relative to bg2 and relies on m_bg_with_zhengshisai having been
                // set above. Both setup methods therefore point this field at the object under
                // bg2.
                this.m_jiesuoceping = m_bg_with_zhengshisai.transform.Find("Group_Middle/jiesuoceping").gameObject;
                if(GameDataPool.s_ud.buy_book == 1)
                {
                    this.m_jiesuoceping.SetActive(false);
                }

                GameObject ButtonQQGroup = Helper.GetGameObject("UICanvas/dlguimain/bg/Group_Bottom/ButtonQQGroup");
                Button ButtonQQGroup_Button = ButtonQQGroup.GetComponent<Button>();
                ButtonQQGroup_Button.onClick.AddListener(() => {
                    MsgManager.EmitMsg(MSG_TYPE0.CLICK_JOIN_QQ_GROUP);
                });



                m_guoxuedalibao = Helper.GetGameObject("UICanvas/dlguimain/bg/Group_Bottom/guoxuedalibao");
                Button bigLibaoBtn = m_guoxuedalibao.GetComponent<Button>();
                bigLibaoBtn.onClick.AddListener(()=>{
                    MsgManager.EmitMsg(MSG_TYPE0.MAIN_CLICK_GUOXUEDALIBAO);
                });

                GameObject huodonggonggao = Helper.GetGameObject("UICanvas/dlguimain/bg/Group_Right/huodonggonggao");
                Button huodonggonggao_Button = huodonggonggao.GetComponent<Button>();
                huodonggonggao_Button.onClick.AddListener(()=>{
                    MsgManager.EmitMsg(MSG_TYPE0.MAIN_CLICK_HUODONGGONGGAO);
                });

                GameObject huodongchoujiang = Helper.GetGameObject("UICanvas/dlguimain/bg/Group_Right/huodongchoujiang");
                Button huodongchoujiang_Button = huodongchoujiang.GetComponent<Button>();
                huodongchoujiang_Button.onClick.AddListener(()=>{
                    MsgManager.EmitMsg(MSG_TYPE0.MAIN_CLICK_HUODONGCHOUJIANG);
                });

                GameObject youjiangfenxiang = Helper.GetGameObject("UICanvas/dlguimain/bg/Group_Right/youjiangfenxiang");
                Button youjiangfenxiang_Button = youjiangfenxiang.GetComponent<Button>();
                youjiangfenxiang_Button.onClick.AddListener(()=>{
                });


                Button add_Button_1 = Helper.GetComponentType<Button>("UICanvas/dlguimain/bg/btn_1");
                add_Button_1.onClick.AddListener(() => {
                       MsgManager.EmitMsg(MSG_TYPE0.ADD_MONEY);
                });

                Button add_Button_2 = Helper.GetComponentType<Button>("UICanvas/dlguimain/bg/btn_2");
                add_Button_2.onClick.AddListener(() => {
                       MsgManager.EmitMsg(MSG_TYPE0.ADD_HP);
                });

                Button add_Button_3 = Helper.GetComponentType<Button>("UICanvas/dlguimain/bg/btn_3");
                add_Button_3.onClick.AddListener(() => {
                       MsgManager.EmitMsg(MSG_TYPE0.ADD_UNKNOW);
                });


                var jiangpingbaoBtn = Helper.GetComponentType<Button>("UICanvas/dlguimain/bg/btn_jiangpinbao");
                jiangpingbaoBtn.onClick.AddListener(() => {
                    MsgManager.EmitMsg(MSG_TYPE0.SHOW_JIANGPINBAO_CLICK);
                });

                // For example, buy_book 1 gives "正式选手", and 0 or any other value gives "非正式选手".
                this.m_usertitle = Helper.GetComponentType<Text>("UICanvas/dlguimain/bg/Group_Head/Text_Title");
                if(GameDataPool.s_ud.buy_book == 1)
                {
                    this.m_usertitle.text = "正式选手";
                }
                else
                {
                    this.m_usertitle.text = "非正式选手";
                }

                m_1 = Helper.GetComponentType<Text>("UICanvas/dlguimain/bg/text_1");
                m_2 = Helper.GetComponentType<Text>("UICanvas/dlguimain/bg/text_2");
                m_3 = Helper.GetComponentType<Text>("UICanvas/dlguimain/bg/text_3");

                m_1.text = "0";
                m_2.text = "0";
                m_3.text = "0";
            }
            catch(Exception ex)
            {
                // Failures are only logged, so the caller cannot tell that setup stopped partway.
                Debug.Log(ex.ToString());
            }


        }

        /// <summary>
        /// Refreshes the widgets that depend on buy_book without a full Show. It has no try/catch,
        /// so if Init has not set the fields, the exception reaches the caller.
        /// </summary>
        public void UpdateZhengshisai()
        {
            // Unlike the setup methods, this tests for 0. Any other value, such as 2, takes the
            // else branch. For example, buy_book 1 with ticket_match 5 sets m_3 to "5" and hides
            // jiesuoceping.
            if (GameDataPool.s_ud.buy_book == 0)
            {
                this.m_jiesuoceping.gameObject.SetActive(true);
                this.m_3.text = "0";
                this.m_usertitle.text = "非正式选手";
            }
            else
            {
                this.m_usertitle.text = "正式选手";
                this.m_jiesuoceping.gameObject.SetActive(false);
                this.m_3.text = GameDataPool.s_ud.ticket_match.ToString();
            }
        }

        /// <summary>
        /// Updates only the hp text, leaving the other two numbers as they were.
        /// </summary>
        public void UpdateHPData()
        {
            this.m_2.text = GameDataPool.s_ud.hp.ToString();
        }

        /// <summary>
        /// Shows or hides the dialog by position. On showing, it also refreshes all three numbers
        /// from s_ud and starts the idle animation.
        /// </summary>
        public void Show(bool show)
        {
            if(show)
            {
                // Hiding moves the dialog to INVALID_POS and showing moves it back, so it never
                // has to be deactivated.
                m_rtMain.anchoredPosition = Helper.CENTER_POS;

                m_1.text = GameDataPool.s_ud.Money.ToString();

                m_2.text = GameDataPool.s_ud.hp.ToString();
                // Matches the 0 test in UpdateZhengshisai: only buy_book 0 forces "0", and every
                // other value shows ticket_match.
                if (GameDataPool.s_ud.buy_book == 0)
                {

                    m_3.text = "0";
                }
                else
                {
                    m_3.text = GameDataPool.s_ud.ticket_match.ToString();

                }

                // The animation component is optional, so Play or Stop runs only when the object
                // has one.
                UISpriteAnimation spLibaiComp = m_libaidaiji.GetComponent<UISpriteAnimation>();
                if(spLibaiComp != null)
                {
                    spLibaiComp.Play();
                }
            }
            else
            {
                m_rtMain.anchoredPosition = Helper.INVALID_POS;

                UISpriteAnimation spLibaiComp = m_libaidaiji.GetComponent<UISpriteAnimation>();
                if(spLibaiComp != null)
                {
                    spLibaiComp.Stop();
                }
            }
        }

    }
}
