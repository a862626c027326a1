/*
 * Drives a single shared prompt dialog whose look and click result depend on a STATE_TYPE chosen
 * by DoModel. Init must run first; it finds the child panels under the dialog and wires the one
 * button to OnClick. DoModel stores up to four int parameters and the state, leaves only the
 * matching panel active, then centres the dialog. OnClick hides the dialog, emits the message for
 * the stored state (using the ZS variant when SetIsZSMatch(true) was called) and clears the
 * parameters. The countdown state instead runs m_timer, whose per-second and finish callbacks
 * update the digits and emit the timeout message.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

namespace selnoLio
{
	internal class dlg_tishi
	{
		private RectTransform m_rtDlg;
		private GameObject m_gfx;
		private GameObject m_gfx1;
		private GameObject m_gongxiwancheng;
		private GameObject m_timeup;
		private GameObject m_jiesuochenggong;
		private GameObject m_tili;
		private GameObject m_kaishidaojishi;
		private GameObject m_prop;
		
		private Text m_daojishi;
		
		private Button m_button;
		
		/// <summary>
		/// Selects which child panel DoModel shows and which message OnClick emits; INVALID shows
		/// the dialog with panels left as they were.
		/// </summary>
		public enum STATE_TYPE
		{
			INVALID = 0,
			GONGXIWANCHANG = 1,
			TIME_UP = 2,
			JIESUOCHENGGGONG = 3,
			TILI = 4,//体力
			KAISHIDAOJISHI = 5,//练习赛倒计时
			PROP = 6,//道具
			LINGQU_JIANGLI = 7,//领取金币,以上来自活动
		}
		
		/// <summary>
		/// Chooses between the ZS and normal message ids in OnClick and OnTimeup; it persists until
		/// SetIsZSMatch is called again.
		/// </summary>
		private bool isZSMatch = false;
		private STATE_TYPE m_state = STATE_TYPE.INVALID;
		
		/// <summary>
		/// Carried from DoModel to OnClick: PROP sends only m_param (the draw item index),
		/// LINGQU_JIANGLI sends all four, and OnClick resets them to 0.
		/// </summary>
		private int m_param = 0;
		private int m_param1 = 0;
		private int m_param2 = 0;
		private int m_param3 = 0;
		
		private CountDownTimer m_timer = new CountDownTimer();
		public static dlg_tishi Instance = new dlg_tishi();
		
		public void SetIsZSMatch(bool bl){
			isZSMatch = bl;
		}
		
		/// <summary>
		/// If any lookup throws, the exception is logged and every field after it stays unassigned,
		/// so later calls on those fields will fail.
		/// </summary>
		public void Init()
		{
			try
			{
				m_rtDlg = Helper.GetComponentType<RectTransform>("UICanvas/dlgtishi");
				
				m_gfx = Helper.GetGameObject("UICanvas/dlgtishi/gfx");
				m_gfx1 = Helper.GetGameObject("UICanvas/dlgtishi/gfx1");
				
				m_gongxiwancheng = Helper.GetGameObject("UICanvas/dlgtishi/gongxiwancheng");
				
				m_timeup = Helper.GetGameObject("UICanvas/dlgtishi/timeup");
				
				m_jiesuochenggong = Helper.GetGameObject("UICanvas/dlgtishi/jiesuochenggong");
				
				m_tili = Helper.GetGameObject("UICanvas/dlgtishi/tili");
				
				m_kaishidaojishi = Helper.GetGameObject("UICanvas/dlgtishi/kaishidaojishi");
				
				m_prop = Helper.GetGameObject("UICanvas/dlgtishi/prop");
				
				m_daojishi = Helper.GetComponentType<Text>("UICanvas/dlgtishi/kaishidaojishi/time");
				
				m_button = Helper.GetComponentType<Button>("UICanvas/dlgtishi/button");
				m_button.onClick.AddListener(() =>
				{
					OnClick();	
				});
				
				// The second effect stays hidden until the countdown reaches its start step in
				// OnTime1s.
				m_gfx1.SetActive(false);
			}
			catch(Exception exp)
			{
				Debug.Log("dlg_tishi Init Failed!" + exp.Message);
			}
		} 
		
		/// <summary>
		/// Shows or hides by moving the dialog between two anchored positions rather than
		/// deactivating it; hiding also hides the start effect and stops any running countdown.
		/// </summary>
		void Show(bool show)
		{
			if(show)
			{
				m_rtDlg.anchoredPosition = Helper.CENTER_POS;
			}
			else
			{
				m_rtDlg.anchoredPosition = Helper.INVALID_POS;
				if(m_gfx1 != null)
				{
					m_gfx1.SetActive(false);
				}
				if(m_timer != null)
				{
					m_timer.Stop();
				}
			}
		}
		
		/// <summary>
		/// Besides hiding, stops the sprite animation on m_gfx that DoModel starts for the unlock,
		/// stamina, prop and reward states.
		/// </summary>
		public void Close()
		{
			Show(false);
			if(m_gfx != null && m_gfx.activeSelf)
			{
				UISpriteAnimation animation = m_gfx.GetComponent<UISpriteAnimation>();
				if(animation != null)
				{
					animation.Stop();
				}	
			}
		}

		void OnClick()
		{
			// In the countdown state the button is hidden and the dialog closes through OnTimeup
			// instead.
			if(m_state != STATE_TYPE.KAISHIDAOJISHI)
			{
				Show(false);	
			}	
			
			switch(m_state)	
			{
			case STATE_TYPE.GONGXIWANCHANG:
				if(isZSMatch == true){
					MsgManager.EmitMsg(MSG_TYPE0.ZSTISHI_GONGXIWANCHENG_CLICK);
				}else{
					MsgManager.EmitMsg(MSG_TYPE0.TISHI_GONGXIWANCHENG_CLICK);	
				}
				break;
			case STATE_TYPE.TIME_UP:
				if(isZSMatch == true){
					MsgManager.EmitMsg(MSG_TYPE0.ZSTISHI_TIMEUP_CLICK);
				}else{
					MsgManager.EmitMsg(MSG_TYPE0.TISHI_TIMEUP_CLICK);	
				}
				break;
			case STATE_TYPE.JIESUOCHENGGGONG:
				MsgManager.EmitMsg(MSG_TYPE0.TISHI_JIESUOCHENGGGONG_CLICK);
				break;
			case STATE_TYPE.TILI:
				MsgManager.EmitMsg(MSG_TYPE0.TISHI_TILI_CLICK);
				break;	
			case STATE_TYPE.PROP:
				MsgManager.EmitMsg(MSG_TYPE1.TISHI_PROP_CLICK, m_param);
				break;
			case STATE_TYPE.LINGQU_JIANGLI:
				MsgManager.EmitMsg(MSG_TYPE4.TISHI_LINGQUJIANGLI_CLICK, m_param, m_param1, m_param2, m_param3);
				break;
			}
			m_param = 0;
			m_param1 = 0;
			m_param2 = 0;
			m_param3 = 0;
		}
		
		/// <summary>
		/// Parameters are stored before the state switch so OnClick can return them; every branch
		/// sets each panel explicitly because the previous call may have left a different one
		/// active.
		/// </summary>
		public void DoModel(STATE_TYPE type, int param = 0, int param1 = 0, int param2 = 0, int param3 = 0)
		{
			m_param = param;
			m_param1 = param1;
			m_param2 = param2;
			m_param3 = param3;
			
			m_state = type;
			switch(type)
			{
			case STATE_TYPE.INVALID:
				break;
			case STATE_TYPE.GONGXIWANCHANG:
				m_gfx.SetActive(false);
				m_gongxiwancheng.SetActive(true);
				m_timeup.SetActive(false);
				m_jiesuochenggong.SetActive(false);
				m_tili.SetActive(false);
				m_kaishidaojishi.SetActive(false);
				m_prop.SetActive(false);
					
				m_daojishi.gameObject.SetActive(false);
				m_button.gameObject.SetActive(true);
				
				break;
			case STATE_TYPE.TIME_UP:
				m_gfx.SetActive(false);
				m_gongxiwancheng.SetActive(false);
				m_timeup.SetActive(true);
				m_jiesuochenggong.SetActive(false);
				m_tili.SetActive(false);
				m_kaishidaojishi.SetActive(false);
				m_prop.SetActive(false);
				
				m_daojishi.gameObject.SetActive(false);
				m_button.gameObject.SetActive(true);
				break;
			case STATE_TYPE.JIESUOCHENGGGONG:
				m_gfx.SetActive(true);
				UISpriteAnimation animation3 = m_gfx.GetComponent<UISpriteAnimation>();
				if(animation3!=null){
					Debug.Log("JIESUOCHENGGGONG");
					animation3.Play();
				}else{
					Debug.Log("JIESUOCHENGGGONG111");
				}
				m_gongxiwancheng.SetActive(false);
				m_timeup.SetActive(false);
				m_jiesuochenggong.SetActive(true);
				m_tili.SetActive(false);
				m_kaishidaojishi.SetActive(false);
				m_prop.SetActive(false);
				
				m_daojishi.gameObject.SetActive(false);
				m_button.gameObject.SetActive(true);
				break;
			case STATE_TYPE.TILI:
				m_gfx.SetActive(true);
				UISpriteAnimation animation2 = m_gfx.GetComponent<UISpriteAnimation>();
				if(animation2!=null){
					Debug.Log("TILI");
					animation2.Play();
				}else{
					Debug.Log("TILI111");
				}
				m_gongxiwancheng.SetActive(false);
				m_timeup.SetActive(false);
				m_jiesuochenggong.SetActive(false);
				m_tili.SetActive(true);
				m_kaishidaojishi.SetActive(false);
				m_prop.SetActive(false);
				
				m_daojishi.gameObject.SetActive(false);
				m_button.gameObject.SetActive(true);
				break;	
			case STATE_TYPE.KAISHIDAOJISHI:
				m_gfx.SetActive(false);
				m_gongxiwancheng.SetActive(false);
				m_timeup.SetActive(false);
				m_jiesuochenggong.SetActive(false);
				m_tili.SetActive(false);
				m_kaishidaojishi.SetActive(true);
				m_prop.SetActive(false);
					
				m_daojishi.gameObject.SetActive(true);
				m_button.gameObject.SetActive(false);
				
				// Matches the first tick: with the timer started at 6, OnTime1s at 6 shows 6 - 3 =
				// 3.
				m_daojishi.text = "3";
				m_timer.Start(6, OnTime1s, OnTimeup);
				break;
			case STATE_TYPE.PROP:
				m_gfx.SetActive(true);
				UISpriteAnimation animation1 = m_gfx.GetComponent<UISpriteAnimation>();
				if(animation1!=null){
					Debug.Log("PROP");
					animation1.Play();
				}else{
					Debug.Log("PROP111");
				}
				m_gongxiwancheng.SetActive(false);
				m_timeup.SetActive(false);
				m_jiesuochenggong.SetActive(false);
				m_tili.SetActive(false);
				m_kaishidaojishi.SetActive(false);
				m_prop.SetActive(true);
				m_daojishi.gameObject.SetActive(false);
				m_button.gameObject.SetActive(true);
					
				//显示道具图片
				Image img8 = m_prop.GetComponent<Image>();
				if(img8 != null)
				{
					// For PROP, param is an index into the user's draw items; a null item leaves
					// the previous sprite on the image.
					DrawItemInfo item = UserDataManager.Instance.GetDrawItemByIndex(param);
					if(item != null)
					{
						if(item.type == 1)
						{
							GameMain.GetGameClient().InitOnlinePicture(item.pic, img8.gameObject);
						}	
						else if(item.type == 2)
						{
							string localPath = "props/" + item.pic;
							// Drops the last four characters, assumed to be the file extension,
							// because Resources.Load takes a path without one: "a.png" becomes
							// "props/a".
							localPath = localPath.Substring(0, localPath.Length - 4);
							Texture2D tex = (Texture2D)Resources.Load(localPath);
							if (tex != null)
							{
								Sprite s = Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), new Vector2(0.5f, 0.5f));
								img8.sprite = s;
							}	
							
						}
						break;
					}		
				}
				break;
			case STATE_TYPE.LINGQU_JIANGLI:
				m_gfx.SetActive(true);
				UISpriteAnimation animation = m_gfx.GetComponent<UISpriteAnimation>();
				if(animation != null)
				{
					Debug.Log("LINGQU_JIANGLI");
					animation.Play();
				}		
				else
				{
					Debug.Log("LINGQU_JIANGLI111");
				}	
				m_gongxiwancheng.SetActive(false);
				m_timeup.SetActive(false);
				m_jiesuochenggong.SetActive(false);
				m_tili.SetActive(false);
				m_kaishidaojishi.SetActive(false);
				// The reward state reuses the prop panel, filling it with the fixed coin texture
				// instead of a draw item picture.
				m_prop.SetActive(true);
					
				m_daojishi.gameObject.SetActive(false);
				m_button.gameObject.SetActive(true);
						
				//显示道具图片
				Image img = m_prop.GetComponent<Image>();
				if(img != null)
				{
					string localPath = "props/coin";
					Texture2D tex = (Texture2D)Resources.Load(localPath);
					if (tex != null)
					{
						Sprite s = Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), new Vector2(0.5f, 0.5f));
						img.sprite = s;
					}		
				}
				break;
			}
			Show(true);
		}

		/// <summary>
		/// Maps remaining seconds to the display: 6, 5 and 4 show 3, 2 and 1; 3 shows the start
		/// text and plays the second effect; 2 hides the countdown panel. Only whole values 2 and 3
		/// match their branches exactly.
		/// </summary>
		public void OnTime1s(float leftSecond)
		{
			if(leftSecond == 2)
			{
				m_kaishidaojishi.SetActive(false);
				m_daojishi.gameObject.SetActive(false);
			}	
			else if(leftSecond == 3)
			{
				m_daojishi.text = "开始";	
				m_gfx1.SetActive(true);
				UISpriteAnimation animation = m_gfx1.GetComponent<UISpriteAnimation>();
				if(animation != null)
				{
					animation.Play();
				}
			}	
			else if(leftSecond >= 4)
			{
				m_daojishi.text = ((int)leftSecond-3).ToString();	
			}
		}
		
		/// <summary>
		/// Stops the timer, closes the dialog, then tells listeners the countdown ended, using the
		/// ZS message id when the match flag is set.
		/// </summary>
		public void OnTimeup(float f)
		{
			m_timer.Stop();
			Close();
			if(isZSMatch == true){
				MsgManager.EmitMsg(MSG_TYPE0.ZSCBJT_321_TIMEUP);
			}else{
				MsgManager.EmitMsg(MSG_TYPE0.CBJT_321_TIMEUP);
			}
		}
	
	}
}
