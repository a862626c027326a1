/*
 * Sends the game's HTTP requests with Unity's WWW class and routes each reply into game state.
 * Each public method builds a URL, usually with a WWWForm of string fields sent as a POST, and
 * starts a paired private coroutine on GameDoor.Instance. That coroutine yields until the reply
 * arrives, logs it, parses it with LitJson, then updates GameDataPool.s_ud, emits a MsgManager
 * message, calls GameMain.GetGameClient() or shows dlg_msgbox. Login chains across methods: a QQ
 * token goes through GetQQUnionId into QQ_Reg, and a WeChat code goes through GetWechatToken and
 * GetWechatUnionId into WX_Reg. A successful Register or SignUp calls Login again. Most game
 * endpoints read s_ud.HttpURL, s_ud.id or s_ud.guid when called, so those fields must already hold
 * values.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using LitJson;
namespace selnoLio
{
	/// <summary>
	/// Declares no instance fields, so every instance reads and writes the same statics here and
	/// the same GameDataPool.s_ud.
	/// </summary>
	public class HttpClient
	{
		/// <summary>
		/// Static and mutable: OnGetQQGroupKey overwrites it with the reply's "android" string just
		/// before it notifies the game client, so readers should wait for that notice.
		/// </summary>
		public static string JOIN_QQGROUP_KEY = "YOUR_QQGROUP_KEY";
		/// <summary>
		/// The login, signup, QQ and WeChat URLs receive POST forms from Login, Register, QQ_Reg
		/// and WX_Reg. SIGNUP_URL receives the form from SignUp.
		/// </summary>
		public const string LOGIN_URL = "http://naccount.galvimex.example/login";
		public const string REGISTER_URL = "http://naccount.galvimex.example/signup";
		public const string SIGNUP_URL = "http://hi.galvimex.example/torrario/info?d=MTQvMTctODctMA";
		public const string QQ_URL = "http://hi.galvimex.example/app/new/qq";
		public const string WX_URL = "http://hi.galvimex.example/app/new/wx";
		/// <summary>
		/// Fetched with a plain GET, plus the query string from GetTimeStampUrl.
		/// </summary>
		public const string UPDATE_VERSION_URL = "http://static.galvimex.example/torrario_updateVersionForAD.json";
		/// <summary>
		/// Returns "?timeStamp=" plus the seconds from 1970-01-01 to the local DateTime.Now.
		/// Convert.ToInt64 rounds rather than truncates, so 99.6 seconds gives "?timeStamp=100".
		/// Calls a second or more apart therefore produce different URLs, so a cache keyed by URL
		/// cannot serve an older copy.
		/// </summary>
		public static string GetTimeStampUrl()
		{
			System.DateTime startTime = new System.DateTime(1970, 1, 1, 0, 0, 0);                
			return "?timeStamp=" + Convert.ToInt64((System.DateTime.Now - startTime).TotalSeconds);
		}

		/// <summary>
		/// Appends the timestamp so each check fetches a fresh copy of the version JSON.
		/// </summary>
		public void GetVersionInfo(){
			string versionUrl = UPDATE_VERSION_URL + GetTimeStampUrl ();
			WWW www = new WWW(versionUrl);
			// Coroutines run on GameDoor.Instance, so by Unity rules they stop if that object is
			// deactivated or destroyed before the reply arrives.
			GameDoor.Instance.StartCoroutine(onGetVersionInfo(www));
		}

		private IEnumerator onGetVersionInfo(WWW www){
			yield return www;
			// The flag is set before the error check, so it means the request finished, not that
			// it succeeded.
			GameMain.GetGameClient ().m_hasGetVersion = true;
			if (www.error == null) {
				PrintRespondContent ("onGetVersionInfo", www.text);
				string result = www.text;
				Debug.Log (result);
				JsonData data = JsonMapper.ToObject (result);
				// The game client receives the whole parsed JSON; this class reads no field from
				// it.
				GameMain.GetGameClient ().onGetVersionInfo (data);
			} else {
				PrintRespondError ("onGetVersionInfo", www.error);
				// Only this failure box uses OnDealWithConnectFailure, which calls ReInitGame. The
				// other requests pass a no-op callback, so closing their box just dismisses it.
				dlg_msgbox.Instance.ShowMsgErrorBox (false, "您的设备网络状态不佳\n请点击确定重试", www.error, OnDealWithConnectFailure);
			}
		}

		// QQ 登录
		public void QQ_Reg(string unionid, string nickName, string figureUrl, string sex)
		{
			// Fields use the names the QQ endpoint expects, such as "figureurl_qq_2" for the
			// avatar.
			Dictionary<string, string> data = new Dictionary<string, string> ();
			data ["unionid"] = unionid;
			data ["nickname"] = nickName;
			data ["figureurl_qq_2"] = figureUrl;
			data ["sex"] = sex;
			// loginWay 2 marks QQ (3 is WeChat and 1 is account). It is stored with the unionid
			// before the request, so it stays set even if the request fails.
			GameDataPool.s_ud.loginWay = 2;
			GameDataPool.s_ud.unionId = unionid;

			// Each dictionary pair becomes one POST field. Because the keys are unique, each field
			// is sent once.
			WWWForm form = new WWWForm ();
			foreach (KeyValuePair<string, string> pair in data) {
				form.AddField (pair.Key, pair.Value);
			}
			WWW www = new WWW (QQ_URL, form);
			GameDoor.Instance.StartCoroutine (On_QQ_Reg(www));
		}

		/// <summary>
		/// A "status" of 0 means success and 1 means failure. Any other status shows nothing, and a
		/// reply with no "status" key shows the generic server-error box.
		/// </summary>
		private IEnumerator On_QQ_Reg(WWW www) {
			yield return www;
			// check for errors  
			if (www.error == null) {
				PrintRespondContent ("On_QQ_Reg", www.text);

				// 请求服务器数据
				string result = www.text;
				JsonData data = JsonMapper.ToObject (result);
				if (data.Keys.Contains("status") == true)
				{
					int status = (int)data["status"]; 
					//status = 0 代表注册登录 成功
					if (status == 0)
					{
						Debug.Log ("On_QQ_Reg成功");
						// 解析UserData
						GameDataPool.s_ud. Parse(data["user"]);
						// An empty or null realName after parsing means the user has not filled in
						// sign-up details. In that case they are sent to the sign-up prompt
						// instead of OnLoginSuccess.
						if(string.IsNullOrEmpty(GameDataPool.s_ud.realName)) {
							dlg_wating.Instance.ShowWatingDlg(false,"等待：正在验证版本...");
							// Confirming this box runs OnQQWXSureGoto, which opens sign-up through
							// the game client.
							dlg_msgbox.Instance.ShowMsgBox(true, Helper.GOTO_SIGN_UP_TEXT,OnQQWXSureGoto);
						} else {
							GameMain.GetGameClient().OnLoginSuccess();
						}



					}
					else if (status == 1)
					{
						// The failure box appears only when a non-null "message" exists. Without
						// one, the failure is only logged and OnReg_WX_QQ_Failed never runs.
						Debug.Log ("On_QQ_Reg失败");
						//帐号登录失败
						if (data.Keys.Contains("message") && data["message"] != null)
							//有提示消息字段
							dlg_msgbox.Instance.ShowMsgBox (false, "登陆失败 " + data["message"].ToString (), OnReg_WX_QQ_Failed);
					}
				}
				else
				{
					dlg_msgbox.Instance.ShowMsgBox (false, "服务器错误");                    
				}
			} else {

				PrintRespondError ("On_QQ_Reg", www.error);
				// Passing the no-op callback leaves retrying to the user.
				dlg_msgbox.Instance.ShowMsgErrorBox (false, "网络连接错误\n请点击确定后重试", www.error, OnDealWithConnectFailureDoNothing);  
			}
		}

		// 微信登录
		public void WX_Reg(string unionid, string nickName, string headUrl, string sex)
		{ 
			// Uses WeChat field names such as "headimgurl". The values come from GetWechatUnionId
			// when that chain is used.
			Dictionary<string, string> data = new Dictionary<string, string> ();
			data ["unionid"] = unionid;
			data ["nickname"] = nickName;
			data ["headimgurl"] = headUrl;
			data ["sex"] = sex;
			// loginWay 3 marks WeChat and is stored before the request, as in QQ_Reg.
			GameDataPool.s_ud.loginWay = 3;
			GameDataPool.s_ud.unionId = unionid;

			WWWForm form = new WWWForm ();
			foreach (KeyValuePair<string, string> pair in data) {
				form.AddField (pair.Key, pair.Value);
			}
			WWW www = new WWW (WX_URL, form);
			GameDoor.Instance.StartCoroutine (On_WX_Reg(www));
		}

		private IEnumerator On_WX_Reg(WWW www)
		{
			yield return www;
			// check for errors  
			if (www.error == null) {
				
				PrintRespondContent ("On_WX_Reg", www.text);

				// 请求服务器数据
				string result = www.text;
				JsonData data = JsonMapper.ToObject (result);
				if (data.Keys.Contains("status") == true)
				{
					// Same status contract as On_QQ_Reg: 0 means success, 1 means failure, and a
					// missing key shows "server error".
					int status = (int)data["status"]; 
					//status = 0 代表注册登录 成功
					if (status == 0)
					{
						Debug.Log ("On_WX_Reg成功");
						// 解析UserData
						GameDataPool.s_ud. Parse(data["user"]);
						
						// 根据realName是否为空字符串来判断是否需要报名1			
						if(string.IsNullOrEmpty(GameDataPool.s_ud.realName)) {
							dlg_wating.Instance.ShowWatingDlg(false,"等待：正在验证版本...");
							dlg_msgbox.Instance.ShowMsgBox(true, Helper.GOTO_SIGN_UP_TEXT,OnQQWXSureGoto);
						} else {
							GameMain.GetGameClient().OnLoginSuccess();
						}

					}
					else if (status == 1)
					{
						// The explicit (string) cast needs "message" to hold a JSON string, while
						// the QQ path calls ToString on any value.
						if (data.Keys.Contains("message") && data["message"] != null)
						//有提示消息字段
						dlg_msgbox.Instance.ShowMsgBox (false, "登陆失败 " + (string)data ["message"], OnReg_WX_QQ_Failed);

					}
				}
				else
				{
					dlg_msgbox.Instance.ShowMsgBox (false, "服务器错误");                    
				}
			} else {

				PrintRespondError ("On_WX_Reg", www.error);
				dlg_msgbox.Instance.ShowMsgErrorBox (false, "网络连接错误\n请点击确定后重试", www.error,OnDealWithConnectFailureDoNothing);  
			}
		}

		/// <summary>
		/// The int parameter is not read; it matches the callback shape that dlg_msgbox takes.
		/// </summary>
		public void OnQQWXSureGoto(int param) {

            GameMain.GetGameClient ().OnGotoSignUp ();
		}

		/// <summary>
		/// Serves the account-login path and does the same as OnQQWXSureGoto.
		/// </summary>
		public void OnSureGoto(int param) {
			GameMain.GetGameClient ().OnGotoSignUp ();
		}



		// 帐号登录
		public void Login(string account, string password)
		{
			// The account and password are also kept in s_ud, because OnRegister and OnSignUp call
			// Login again with those stored values.
			Dictionary<string, string> data = new Dictionary<string, string> ();
			data ["guid"] = account;
			data ["password"] = password;
			GameDataPool.s_ud.loginWay = 1;
			GameDataPool.s_ud.guid = account;
			GameDataPool.s_ud.password = password;

			WWWForm form = new WWWForm ();
			foreach (KeyValuePair<string, string> pair in data) {
				form.AddField (pair.Key, pair.Value);
			}
			Debug.Log ("login url is " + LOGIN_URL);
			WWW www = new WWW (LOGIN_URL, form);
			GameDoor.Instance.StartCoroutine (OnLogin(www));
		}

		/// <summary>
		/// In this reply "ret" 1 means success and 0 means failure, the reverse of the "status"
		/// convention the other handlers use.
		/// </summary>
		private IEnumerator OnLogin(WWW www)
		{
			yield return www;
			// check for errors  
			if (www.error == null) {

				PrintRespondContent ("onLogin", www.text);
				string result = www.text;
				JsonData data = JsonMapper.ToObject (result);
				int ret = (int)data ["ret"]; 
				if (ret == 0) {
					Debug.Log ("登录失败");
					// As in the QQ handler, the failure box and its OnLoginFailed callback appear
					// only if a non-null "message" is present.
					if (data.Keys.Contains ("message") && data ["message"] != null) {
						dlg_msgbox.Instance.ShowMsgBox (false, "登录失败" + data ["message"].ToString(), OnLoginFailed);							
					}
				} else if (ret == 1) {
					// Parses the whole reply as user data, whereas the QQ and WeChat handlers
					// parse only its "user" member.
					GameDataPool.s_ud.Parse (data);
					// 根据realName是否为空字符串来判断是否需要报名3	
					if (string.IsNullOrEmpty (GameDataPool.s_ud.realName)) {
						// On this branch s_account and s_password are not updated, so saved
						// credentials change only after a login that has a real name.
						dlg_msgbox.Instance.ShowMsgBox (true, Helper.GOTO_SIGN_UP_TEXT, OnSureGoto);
					} else {
						// Runs only on full success: the guid and password held in s_ud become the
						// saved account before the game client is notified.
						GameDataPool.s_account = GameDataPool.s_ud.guid;
						GameDataPool.s_password = GameDataPool.s_ud.password;
						GameMain.GetGameClient ().OnLoginSuccess ();
					}

				}
			}else{

				PrintRespondError ("OnLogin", www.error);
				dlg_msgbox.Instance.ShowMsgErrorBox (false, "网络连接错误\n请点击确定后重试", www.error, OnDealWithConnectFailureDoNothing);  
			}
		}

		// 注册
		public void Register(string account, string password)
		{
			Dictionary<string, string> data = new Dictionary<string, string> ();
			data ["guid"] = account;
			data ["password"] = password;
			// The organisation id and name are fixed values sent with every registration.
			data ["orgid"] = "5";
			data ["orgname"] = "青禾书院";
			// Stored ahead of the reply so the automatic Login in OnRegister can reuse them.
			GameDataPool.s_ud.loginWay = 1;
			GameDataPool.s_ud.guid = account;
			GameDataPool.s_ud.password = password;

			WWWForm form = new WWWForm ();
			foreach (KeyValuePair<string, string> pair in data) {
				form.AddField (pair.Key, pair.Value);
			}
			WWW www = new WWW (REGISTER_URL, form);
			GameDoor.Instance.StartCoroutine (OnRegister(www));
		}

		private IEnumerator OnRegister(WWW www)
		{
			yield return www;
			// check for errors  
			if (www.error == null) {

				PrintRespondContent ("onRegister", www.text);


				// 请求服务器数据
				string result = www.text;
				JsonData data = JsonMapper.ToObject (result);
				// On status 0 a new login request starts at once with the stored guid and
				// password. Any other status shows the server's message.
				int status = (int)data ["status"]; 
				if (status == 0) {
					// 注册成功，自动登录
					Login(GameDataPool.s_ud.guid, GameDataPool.s_ud.password);
				} else {
					dlg_msgbox.Instance.ShowMsgBox (false, "注册失败：" + data ["message"].ToString ());
				}
			} else {

				PrintRespondError ("OnRegister", www.error);

				dlg_msgbox.Instance.ShowMsgErrorBox (false, "网络连接错误\n请点击确定后重试", www.error, OnDealWithConnectFailureDoNothing);
	
			}
		}

		//注册起名等新信息
		public void SignUp(string realname, string mobile, string age, string sex)
		{
			// The guid comes from s_ud rather than a parameter, so a login must already have
			// filled it.
			Dictionary<string, string> data = new Dictionary<string, string> ();
			data ["guid"] = GameDataPool.s_ud.guid;
			data ["realname"] = realname;
			data ["mobile"] = mobile;
			data ["age"] = age;
			data ["sex"] = sex;
			WWWForm form = new WWWForm ();
			foreach (KeyValuePair<string, string> pair in data) {
				form.AddField (pair.Key, pair.Value);
			}
			WWW www = new WWW (SIGNUP_URL, form);
			// Logs the request URL, not a response, through the content logger.
			PrintRespondContent ("SignUp", www.url);
			GameDoor.Instance.StartCoroutine (OnSignUp(www));
		}

		private IEnumerator OnSignUp(WWW www)
		{
			yield return www;
			// check for errors  
			if (www.error == null) {

				PrintRespondContent ("OnSignUp", www.text);

				// 请求服务器数据
				string result = www.text;
				JsonData data = JsonMapper.ToObject (result);
				// On status 0 a fresh Login refreshes s_ud, so the new realName is present and the
				// sign-up prompt is not shown again.
				int status = (int)data ["status"]; 

				if (status == 0) {
					// 报名成功时，自动登录
					Login(GameDataPool.s_ud.guid, GameDataPool.s_ud.password);
				} else {
					dlg_msgbox.Instance.ShowMsgBox (false, "报名失败：" + data ["message"].ToString ());
				}
			} else {
				dlg_msgbox.Instance.ShowMsgErrorBox (false, "网络连接错误\n请点击确定后重试", www.error, OnDealWithConnectFailureDoNothing);
			}
		}

		public void GetQQGroupKey()
		{
			// Sends only the user id. The reply supplies the key stored in JOIN_QQGROUP_KEY.
			string url = GameDataPool.s_ud.HttpURL + "/redirect/qq";
			WWWForm form = new WWWForm ();
			form.AddField ("uid", GameDataPool.s_ud.id.ToString());
			WWW www = new WWW (url, form);
			Debug.Log ("Get QQGroupKey Url is" + url);
			GameDoor.Instance.StartCoroutine (OnGetQQGroupKey(www));
		}

		private IEnumerator OnGetQQGroupKey(WWW www)
		{
			yield return www;
			// check for errors  
			if (www.error != null) {
				// The error text goes through the content logger here, so it appears with "Content
				// is" in the log.
				PrintRespondContent ("onGetQQGroupKey", www.error);
				dlg_msgbox.Instance.ShowMsgErrorBox (false, "网络连接错误\n请点击确定后重试", www.error, OnDealWithConnectFailureDoNothing);
			} else {
				string result = www.text;
				JsonData data = JsonMapper.ToObject (result);
				Debug.Log ("OnGetQQGroupKey result is " + www.text);
				// The (string) cast needs "android" to hold a JSON string. The static field is
				// written before the game client is told, so the client reads the new value.
				JOIN_QQGROUP_KEY = (string)data ["android"]; 
				GameMain.GetGameClient ().OnGetQQGroupKey ();
			}
		}



		public void DownloadOnlinePicture(string imgUrl, GameObject imgObj)
		{
			// Plain GET of the image. Success is handled by OnDownloadOnlinePicture.
			WWW www = new WWW(imgUrl);
			 GameDoor.Instance.StartCoroutine(OnDownloadOnlinePicture(www, imgUrl, imgObj));
		}

		private IEnumerator OnDownloadOnlinePicture(WWW www, string imgUrl, GameObject imgObj) 
		{
			yield return www;
			if (www.error != null) {
				PrintRespondError ("onDownLoadOnlinePicture", www.error);
			} else {
				Texture2D texture = www.texture;
				byte[] bytes = texture.EncodeToPNG();
				// The file name is the URL's hash code, so the same URL overwrites the same file.
				// A negative hash gives a name such as "-12345.png", and two URLs with equal
				// hashes share one file.
				string savePath = Application.persistentDataPath + "/" + (imgUrl).GetHashCode() + ".png";
				System.IO.File.WriteAllBytes(savePath, bytes);
				// The decoded texture itself goes to the game client; the PNG on disk is a
				// separate copy.
				GameMain.GetGameClient ().OnInitOnlinePicture (texture, imgObj);
			}
		}

		public void DownLoadQuestion(string questionUrl)
		{
			WWW www = new WWW(questionUrl);
			GameDoor.Instance.StartCoroutine (OnDownLoadQuestion(www));
		}

		private IEnumerator OnDownLoadQuestion(WWW www)
		{
			yield return www;
			if (www.error != null) {
				// Only the failure is reported; it is logged and shown in a box with the no-op
				// callback.
				PrintRespondError ("OnDownLoadQuestion", www.error);
				dlg_msgbox.Instance.ShowMsgErrorBox (false, "网络连接错误\n请点击确定后重试", www.error, OnDealWithConnectFailureDoNothing);
			}
		}

		/// <summary>
		/// Every handler logs through this, with a "*HttpClient*" prefix and the handler name so
		/// log lines can be traced to a request.
		/// </summary>
		public static void PrintRespondContent(string funcName, string content)
		{
			Debug.Log ("*HttpClient* in " + funcName + " Content is :\n" + content);
		}

		public static void PrintRespondError(string funcName, string error)
		{
			Debug.Log ("*HttpClient* in " + funcName + " Error is :\n" + error);
		}

		/// <summary>
		/// Handed to dlg_msgbox when a QQ or WeChat login fails, so closing that box notifies the
		/// game client.
		/// </summary>
		private void OnReg_WX_QQ_Failed(int param)
		{
			GameMain.GetGameClient ().OnReg_WX_QQ_Failed ();
		}

		private void OnLoginFailed(int param)
		{
			GameMain.GetGameClient ().OnLoginFailed ();
		}

		/// <summary>
		/// Only the version check uses this, so closing its box reinitialises the game through
		/// ReInitGame.
		/// </summary>
		private void OnDealWithConnectFailure(int param)
		{
			GameMain.GetGameClient ().ReInitGame ();
		}

		/// <summary>
		/// Empty on purpose as a callback for boxes whose closing needs no follow-up; it is static
		/// so it can be passed without an instance.
		/// </summary>
		public static void OnDealWithConnectFailureDoNothing(int param)
		{
			
			
		}

		public void CheckCode(string code)
		{
			Debug.Log ("CheckCode code is " + code);
			WWWForm form = new WWWForm ();
			// Sends the user id and the entered code as two POST fields.
			form.AddField ("uid", GameDataPool.s_ud.id.ToString ());
			form.AddField ("code", code);
			string url = GameDataPool.s_ud.HttpURL + "/check/gxpcode";
			Debug.Log ("Check code url is " + url);
			WWW www = new WWW (url, form);
			GameDoor.Instance.StartCoroutine (OnCheckCode (www));
		}

		private IEnumerator OnCheckCode(WWW www)
		{
			yield return www;
			// check for errors  
			if (www.error == null) {

				PrintRespondContent ("OnCheckCode", www.text);

				// 请求服务器数据
				string result = www.text;
				JsonData data = JsonMapper.ToObject (result);
				// Status 0 emits CHECK_CODE_SUCCESS with no payload. Otherwise the (string) cast
				// of "message" is shown.
				if ((int)data ["status"] == 0)
				{
					//成功
					MsgManager.EmitMsg(MSG_TYPE0.CHECK_CODE_SUCCESS);
				}
				else
				{
					dlg_msgbox.Instance.ShowMsgBox (false, (string)data ["message"]);

				}
			} else {

				PrintRespondError ("OnCheckCode", www.error);
				dlg_msgbox.Instance.ShowMsgErrorBox (false, "网络连接错误\n请点击确定后重试", www.error,OnDealWithConnectFailureDoNothing);  
			}
		}

		public void GetZSMatchMyScore(int id)
		{
			// The match id goes to the server as a string field next to the user id.
			Debug.Log ("Get ZSMatch My Score match is" + id);
			WWWForm form = new WWWForm ();
			form.AddField ("uid", GameDataPool.s_ud.id.ToString());
			form.AddField ("matchid", id.ToString());
			string url = GameDataPool.s_ud.HttpURL + "/zsmatch/myself";
			WWW www = new WWW (url, form);
			GameDoor.Instance.StartCoroutine (OnGetZSMatchMyScore(www, id));
		}

		private IEnumerator OnGetZSMatchMyScore(WWW www, int matchid)
		{
			yield return www;
			// check for errors  
			if (www.error == null) {

				PrintRespondContent("OnCheckCode", www.text);

				// 请求服务器数据
				string result = www.text;
				JsonData data = JsonMapper.ToObject (result);
				if ((int)data ["status"] == 0)
				{
					// Listeners receive the full parsed reply, not single fields.
					MsgManager.EmitMsg<JsonData>(MSG_TYPE1.GET_ZSMATCH_SCORE, data);
				}
				else
				{
					dlg_msgbox.Instance.ShowMsgBox (false, (string)data ["message"]);

				}
			} else {
				
				PrintRespondError ("OnCheckCode", www.error);
				dlg_msgbox.Instance.ShowMsgErrorBox (false, "网络连接错误\n请点击确定后重试", www.error, OnDealWithConnectFailureDoNothing);
			}
		}

		public void SaveZSMatchMyScore(int matchId, string matchName, int score)
		{
			Debug.Log ("Save ZSMatch My Score is " + score);
			WWWForm form = new WWWForm ();
			// Sends the user's realName and head from s_ud with the score, so those fields should
			// be filled by a login first.
			form.AddField ("uid", GameDataPool.s_ud.id.ToString());
			form.AddField ("name", GameDataPool.s_ud.realName);
			form.AddField ("headurl", GameDataPool.s_ud.head);
			form.AddField ("matchid", matchId.ToString());
			form.AddField ("matchName", matchName);
			form.AddField ("score", score.ToString ());
			string url = GameDataPool.s_ud.HttpURL + "/match/score/save";
			WWW www = new WWW (url, form);
			GameDoor.Instance.StartCoroutine (OnSaveZSMatchMyScore(www));
		}

		private IEnumerator OnSaveZSMatchMyScore(WWW www)
		{
			yield return www;
			// check for errors  
			if (www.error == null) {

				PrintRespondContent("OnSaveZSMatchMyScore", www.text);

				// 请求服务器数据
				string result = www.text;
				JsonData data = JsonMapper.ToObject (result);
				// Success needs no action. Only a failure shows the server's message after the
				// "upload failed" text.
				if ((int)data ["status"] == 0) {
					// 成功
				}
				else
				{
					dlg_msgbox.Instance.ShowMsgBox (false, "上传成绩失败，" + (string)data ["message"]);
				}
			} else {
				dlg_msgbox.Instance.ShowMsgErrorBox (false, "网络连接错误\n请点击确定后重试", www.error, OnDealWithConnectFailureDoNothing);
				PrintRespondError ("OnSaveZSMatchMyScore", www.error);
			}
		}


		public void GetZSMatchConfigData()
		{
			// Unlike the version check, this GET adds no timestamp query.
			string url = "http://static.galvimex.example/torrario_zsdataConfig.json";
			WWW www = new WWW (url);
			GameDoor.Instance.StartCoroutine (OnGetZSMatchConfigData(www));
		}

		private IEnumerator OnGetZSMatchConfigData(WWW www)
		{
			yield return www;
			// check for errors  
			if (www.error == null) {

				 PrintRespondContent ("OnGetZSMatchConfigData", www.text);

				// 请求服务器数据
				string result = www.text;
				JsonData data = JsonMapper.ToObject (result);
				// The parsed config goes to listeners as a whole through GET_ZSMATCH_CONFIG.
				MsgManager.EmitMsg<JsonData> (MSG_TYPE1.GET_ZSMATCH_CONFIG, data);
			}
		}

		public void GetQQUnionId(string token) 
		{
			// QQ's "me" endpoint with unionid=1 also returns the unionid, which QQ_Reg then sends.
			string url = "https://graph.qq.com/oauth2.0/me?access_token=" + token + "&unionid=1";
			WWW www = new WWW (url);
			GameDoor.Instance.StartCoroutine (OnGetQQUnionId(www));
		}

		private IEnumerator OnGetQQUnionId(WWW www) 
		{
			yield return www;
			// check for errors  
			if (www.error == null) {

				PrintRespondContent ("OnGetQQUnionId", www.text);

				// 请求服务器数据
				string result = www.text;
				// The reply wraps its JSON in parentheses. The code keeps the text between the
				// first '(' and the next ')', so `cb( {"unionid":"U"} );` becomes `
				// {"unionid":"U"} `. A reply with no '(' makes the [1] index throw.
				string res = result.Split(new Char[] {'('})[1];
				res = res.Split(new Char[] {')'})[0];
				JsonData data = JsonMapper.ToObject (res);
				string unionId = (string)data ["unionid"]; 
				GameDataPool.s_ud.unionId = unionId;
				// QQ_Reg starts only when s_ud.head is not empty, so the nickname, head and sex
				// must be in s_ud already. If head is empty, the unionid is stored but no login
				// request is sent.
				if (GameDataPool.s_ud.head != string.Empty)
				{
					QQ_Reg (unionId, GameDataPool.s_ud.nickname, GameDataPool.s_ud.head, GameDataPool.s_ud.sex.ToString ());
				}
			} else {
				PrintRespondError ("OnGetQQUnionId", www.error);
				dlg_msgbox.Instance.ShowMsgErrorBox (false, "网络连接错误\n请点击确定后重试", www.error, OnDealWithConnectFailureDoNothing);
			}
		}
			
		public void GetWechatToken(string appid, string sceret, string code)
		{
			// Exchanges a WeChat authorization code for an access token using the app id and
			// secret, following WeChat's OAuth code flow. Only the app id is logged.
			string url = "https://api.weixin.qq.com/sns/oauth2/access_token?appid=" + appid + "&secret=" + sceret + "&code=" + code + "&grant_type=authorization_code";
			Debug.Log ("Get wechattoken for appid " + appid);
			WWW www = new WWW (url);
			GameDoor.Instance.StartCoroutine (OnGetWechatToken(www));

		}

		private IEnumerator OnGetWechatToken(WWW www)
		{
			yield return www;
			// check for errors  
			if (www.error == null) {

				PrintRespondContent ("OnGetWechatToken", www.text);


				// 请求服务器数据
				string result = www.text;
				// The access token and openid from this reply are passed straight to
				// GetWechatUnionId, the next step of the chain.
				JsonData data = JsonMapper.ToObject (result);
				string token = (string)data ["access_token"]; 
				string openId = (string)data ["openid"];
				GetWechatUnionId (token, openId);
			} else {

				PrintRespondError ("OnGetWechatToken", www.error);

				dlg_msgbox.Instance.ShowMsgErrorBox (false, "网络连接错误\n请点击确定后重试", www.error, OnDealWithConnectFailureDoNothing);
			}
		}

		public void GetWechatUnionId(string token, string openId)
		{
			string url = "https://api.weixin.qq.com/sns/userinfo?access_token="+token+"&openid="+openId;
			WWW www = new WWW (url);
			GameDoor.Instance.StartCoroutine (OnGetWechatUnionId(www));
		}

		private IEnumerator OnGetWechatUnionId(WWW www)
		{
			yield return www;
			// check for errors  
			if (www.error == null) {

				PrintRespondContent ("OnGetWechatUnionId", www.text);
				string result = www.text;
				JsonData data = JsonMapper.ToObject (result);
				// Reads the unionid, nickname, avatar URL and integer sex from WeChat's userinfo
				// reply. Sex is converted to a string so WX_Reg can post it.
				string unionId = (string)data ["unionid"]; 
				string nickName = (string)data ["nickname"];
				string headUrl = (string)data ["headimgurl"];
				int sex = (int)data["sex"];
				WX_Reg (unionId, nickName, headUrl, sex.ToString ());
			} else {

				PrintRespondError ("OnGetWechatUnionId", www.error);
				dlg_msgbox.Instance.ShowMsgErrorBox (false, "网络连接错误\n请点击确定后重试", www.error, OnDealWithConnectFailureDoNothing);
			}
		}

		public void GetZiGeOrderInfo()
		{
			// Sends only the user id. The reply carries the purchase count and price.
			string url = GameDataPool.s_ud.HttpURL + "/buy/gscp";
			WWWForm form = new WWWForm ();
			form.AddField ("uid", GameDataPool.s_ud.id.ToString ());
			WWW www = new WWW (url, form);
			GameDoor.Instance.StartCoroutine (OnGetZiGeOrderInfo(www));
		}

		private IEnumerator OnGetZiGeOrderInfo(WWW www)
		{
			yield return www;
			// check for errors  
			if (www.error == null) {

				PrintRespondContent ("OnGetZiGeOrderInfo", www.text);

				// 请求服务器数据
				string result = www.text;
				JsonData data = JsonMapper.ToObject (result);
				// Both values sit under a nested "data" object and are stored in s_ud before
				// GET_ZIGE_GOUMAI_INFO_SUCCESS is emitted, so listeners can read them.
				GameDataPool.s_ud.zigeCount = (int)data ["data"]["ticketCount"];
				GameDataPool.s_ud.zigeMoney = (int)data ["data"]["ticketMoney"];
				MsgManager.EmitMsg(MSG_TYPE0.GET_ZIGE_GOUMAI_INFO_SUCCESS);
			} else {

				PrintRespondError ("OnGetZiGeOrderInfo", www.error);

				dlg_msgbox.Instance.ShowMsgErrorBox (false, "网络连接错误\n请点击确定后重试", www.error, OnDealWithConnectFailureDoNothing);

			}
		}

		public void GetOrderForm(int price, int type, int saleId = 0)
		{
			string url = "http://pay.galvimex.example/wx/pay";
			Debug.Log ("GetOrderForm url is" + url);
			WWWForm form = new WWWForm ();
			form.AddField ("uid", GameDataPool.s_ud.id.ToString ());
			form.AddField ("price", price.ToString ());
			// Uses the int overload of AddField, while price is sent as a converted string.
			form.AddField ("type", type);
			// The type chooses the "attach" text, and only type 2 also sends "saleid". For
			// example, GetOrderForm(600, 2, 17) posts uid, price "600", type 2, the unlock text
			// and saleid "17". A type outside 1 to 3 sends no "attach".
			if (type == 1) {
				form.AddField ("attach", "购买体力");
			} else if (type == 2) {
				form.AddField ("attach", "解锁进阶课程");
				form.AddField ("saleid", saleId.ToString());
			} else if (type == 3) {
				form.AddField ("attach", "购买资格");
			}
			WWW www = new WWW (url, form);
			GameDoor.Instance.StartCoroutine (OnGetOrderForm(www));
		}

		private IEnumerator OnGetOrderForm(WWW www)
		{
			yield return www;
			// check for errors  
			if (www.error == null) {

				PrintRespondContent ("OnGetOrderForm", www.text);

				// 请求服务器数据
				string result = www.text;
				JsonData data = JsonMapper.ToObject (result);
				// This endpoint reports success in "state", not "status". A non-zero state shows
				// nothing.
				if ((int)data ["state"] == 0) 
				{   
					JsonData info = data["data"];
					string appid = (string)info["appid"];
					string partnerid = (string)info["partnerid"];
					string prepayid = (string)info["prepayid"];
					string package = (string)info["package"];
					string noncestr = (string)info["noncestr"];
					string ssign = (string)info["sign"];
					// The timestamp arrives as a JSON int and becomes a string. The orderid comes
					// from the top level, not from "data".
					string timestamp = ((int)info ["timestamp"]).ToString();
					string orderid = (string)data["orderid"];
					// Arguments follow PayInWechat's order, where timestamp comes before the sign,
					// not the order the fields were read.
					GameMain.GetGameClient ().GetPlatFormHelper ().PayInWechat (orderid, appid, partnerid, prepayid, package, noncestr, timestamp, ssign);
				}
			} else {

				PrintRespondError ("OnGetOrderForm", www.error);

				dlg_msgbox.Instance.ShowMsgErrorBox (false, "网络连接错误\n请点击确定后重试", www.error, OnDealWithConnectFailureDoNothing);

			}
		}


		public void GetOrderState(string orderid)
		{
			string url = "http://pay.galvimex.example/wx/pay/order/check";
			Debug.Log ("GetOrderState url is " + url);
			WWWForm form = new WWWForm ();
			form.AddField ("uid", GameDataPool.s_ud.id.ToString ());
			form.AddField ("orderid", orderid);
			WWW www = new WWW (url, form);
			// The orderid is passed into the coroutine so the result can be matched to its order.
			GameDoor.Instance.StartCoroutine (OnGetOrderState(www, orderid));
		}

		private IEnumerator OnGetOrderState(WWW www, string orderid)
		{
			yield return www;
			// check for errors  
			if (www.error == null) {

				PrintRespondContent ("OnGetOrderState", www.text);

				// 请求服务器数据
				string result = www.text;
				// The raw reply text goes to OnGetResultOfPay without parsing, so the game client
				// interprets it.
				GameMain.GetGameClient ().OnGetResultOfPay (orderid, result);
			} else {

				PrintRespondError ("OnGetOrderState", www.error);
				// The detail text is prefixed with the handler name before it is shown.
				dlg_msgbox.Instance.ShowMsgErrorBox (false, "网络连接错误\n请点击确定后重试", "OnGetOrderState" + www.error, OnDealWithConnectFailureDoNothing);

			}
		}


		/*
		 * 	抽奖接口
		 */
		/// 抽奖配置相关数据
		public void QueryDefaultDrawConfig()
		{
			// The config URL comes from s_ud.prizeurl, and the timestamp stops a cached copy from
			// being returned.
			WWW www = new WWW(GameDataPool.s_ud.prizeurl + GetTimeStampUrl());
			Debug.Log ("QueryDefaultDrawConfig is " + www.url);
			GameDoor.Instance.StartCoroutine(OnQueryDefaultDrawConfig(www));
		}

		private IEnumerator OnQueryDefaultDrawConfig(WWW www)
		{
			yield return www;
			// check for errors  
			if (www.error == null) {

				PrintRespondContent ("OnQueryDefaultDrawConfig", www.text);

				string result = www.text;
				JsonData data = JsonMapper.ToObject (result);
				// The config is unmarshalled before the message is emitted, so listeners see the
				// new data.
				UserDataManager.Instance.UnmarshalDrawDefault (data);
				MsgManager.EmitMsg (MSG_TYPE0.QUERY_DRAWDEFAULTCONFIG_DATA_RETURN);

			} else {
				dlg_msgbox.Instance.ShowMsgErrorBox (false, "网络连接错误\n请点击确定后重试", www.error, OnDealWithConnectFailureDoNothing);

			}

		}

		/// 请求抽奖的结果
		public void QueryDraw(int version, int num)
		{
			// Sends the client's config version and the number of draws with the user id.
			Dictionary<string, string> data = new Dictionary<string, string>();
			data["version"] = version.ToString();
			data["uid"] = GameDataPool.s_ud.id.ToString();
			data["num"] = num.ToString();
			WWWForm form = new WWWForm();
			foreach(KeyValuePair<string, string> pair in data) {
				form.AddField(pair.Key, pair.Value);
			}

			string url = GameDataPool.s_ud.HttpURL + "/check/prize";
			WWW www = new WWW(url, form);
			GameDoor.Instance.StartCoroutine(OnQueryDraw(www));
		}

		private IEnumerator OnQueryDraw(WWW www)
		{
			yield return www;
			// check for errors  
			if (www.error == null) {

				PrintRespondContent ("OnQueryDraw", www.text);

				string result = www.text;
				JsonData data = JsonMapper.ToObject (result);
				// Status 0 with "prizeArr" stores the results and emits CHOUJIANG_GET_RESULT. On
				// failure "message" is checked first, so a reply with both "message" and "data"
				// shows the message and leaves the config as it is.
				int status = (int)data["status"];
				if (status == 0) {
					if (data.Keys.Contains ("prizeArr")) {
						UserDataManager.Instance.UnmarshalQueryDrawReturn (data ["prizeArr"]);
						MsgManager.EmitMsg (MSG_TYPE0.CHOUJIANG_GET_RESULT);
					}
				} else if(data.Keys.Contains("message")) {
					dlg_msgbox.Instance.ShowMsgBox (false, data ["message"].ToString());
				} else if(data.Keys.Contains("data")) {
					// With no message, a failure reply's "data" reloads the draw config, and no
					// message is emitted for this.
					UserDataManager.Instance.UnmarshalDrawDefault (data ["data"]);
				}

			} else {
				dlg_msgbox.Instance.ShowMsgErrorBox (false, "网络连接错误\n请点击确定后重试", www.error,OnDealWithConnectFailureDoNothing);
			}

		}


		/*
		 * 	背包接口
		 */
		/// 请求背包物品
		public void QueryBagItems()
		{
			Dictionary<string, string> data = new Dictionary<string, string>();
			UnityEngine.Debug.Log("pid is " + GameDataPool.s_ud.id.ToString());
			data["pid"] = GameDataPool.s_ud.id.ToString();
			// Requests page "0" with server "5" for the first page of the item list.
			data["page"] = "0";
			data["server"] = "5";
			WWWForm form = new WWWForm();
			foreach(KeyValuePair<string, string> pair in data) {
				form.AddField(pair.Key, pair.Value);
			}

			string url = GameDataPool.s_ud.HttpURL + "/item/all";
			WWW www = new WWW (url, form);
			GameDoor.Instance.StartCoroutine (OnQueryBaseItems (www));
		}

		private IEnumerator OnQueryBaseItems(WWW www)
		{
			yield return www;
			if (www.error == null) {

				PrintRespondContent ("OnQueryBaseItems", www.text);

				string result = www.text;
				JsonData data = JsonMapper.ToObject (result);
				int status = (int)data ["status"]; 
				if (status == 0) {
					// The whole reply, not just "items", goes to UnmarshalBagItems. A status-0
					// reply with no "items" is only logged.
					if (data.Keys.Contains ("items")) {
						UserDataManager.Instance.UnmarshalBagItems (data);
						MsgManager.EmitMsg (MSG_TYPE0.QUERY_JIANGPINBAO_DATA_RETURN);
					} else {
						UnityEngine.Debug.Log ("OnQueryBaseItems Json里面没有item字段");
					}
				} else {
					dlg_msgbox.Instance.ShowMsgBox (false, data ["message"].ToString());
				}
			} else {

				dlg_msgbox.Instance.ShowMsgErrorBox (false, "网络连接错误\n请点击确定后重试", www.error, OnDealWithConnectFailureDoNothing);
			}
		}

		/// 请求领取奖品的地址
		public void QueryItemAddress(ItemInfo item)
		{
			Dictionary<string, string> data = new Dictionary<string, string>();
			data["uid"] = GameDataPool.s_ud.id.ToString();
			// Identifies the prize by its stuffId. The ItemInfo itself is passed into the
			// coroutine so the listener knows which item the address belongs to.
			data["stuffid"] = item.stuffId.ToString();
			data["server"] = "5";
			WWWForm form = new WWWForm();
			foreach(KeyValuePair<string, string> pair in data) {
				form.AddField(pair.Key, pair.Value);
			}

			string url = GameDataPool.s_ud.HttpURL + "/address/get";
			WWW www = new WWW (url, form);
			GameDoor.Instance.StartCoroutine (OnQueryItemAddress (www, item));
		}

		private IEnumerator OnQueryItemAddress(WWW www, ItemInfo item)
		{
			yield return www;
			// check for errors  
			if (www.error == null) {

				PrintRespondContent ("OnQueryItemAddress", www.text);

				string result = www.text;
				JsonData data = JsonMapper.ToObject (result);
				int status = (int)data ["status"]; 
				if (status == 0) {
					// Emits the parsed reply and the original item together, so the listener can
					// match the address to the prize.
					MsgManager.EmitMsg<JsonData, ItemInfo>(MSG_TYPE2.ON_QUERY_ITEM_ADDRESS, data, item);

				} else {
					dlg_msgbox.Instance.ShowMsgBox (false, data ["message"].ToString());
				}
			} else {

				dlg_msgbox.Instance.ShowMsgErrorBox (false, "网络连接错误\n请点击确定后重试", www.error, OnDealWithConnectFailureDoNothing);

			}
		}

		/// 上传领取奖品的地址
		public void UploadItemAddress(string name, string phone, string address, ItemInfo item)
		{
			Dictionary<string, string> data = new Dictionary<string, string>();
			data["uid"] = GameDataPool.s_ud.id.ToString();
			data["stuffid"] = item.stuffId.ToString();
			data["name"] = name;
			data["phone"] = phone;
			data["address"] = address;
			data["server"] = "5";
			WWWForm form = new WWWForm();
			foreach(KeyValuePair<string, string> pair in data) {
				form.AddField(pair.Key, pair.Value);
			}

			string url = GameDataPool.s_ud.HttpURL + "/address/save";
			WWW www = new WWW (url, form);
			// Passes the submitted name, phone and address into the coroutine, so the success
			// message carries them without rereading the reply.
			GameDoor.Instance.StartCoroutine (OnUploadItemAddress (www, name, phone, address,item));
		}


		private IEnumerator OnUploadItemAddress(WWW www, string name, string phone, string address, ItemInfo item)
		{
			yield return www;
			// check for errors  
			if (www.error == null) {

				PrintRespondContent ("OnUploadItemAddress", www.text);

				string result = www.text;
				JsonData data = JsonMapper.ToObject (result);
				int status = (int)data ["status"]; 
				if (status == 0) {
					// Emitted only on status 0, with the values the user entered and the item they
					// apply to.
					MsgManager.EmitMsg<string, string ,string, ItemInfo>(MSG_TYPE4.ON_UPLOAD_YOUJIXINXI, name, phone, address, item);

				} else {
					dlg_msgbox.Instance.ShowMsgBox (false, data ["message"].ToString());
				}
			} else {

				dlg_msgbox.Instance.ShowMsgErrorBox (false, "网络连接错误\n请点击确定后重试", www.error, OnDealWithConnectFailureDoNothing);
			}
		}


		/*
		 *	修改账户属性
		 */

		public static string[] RET_NAME = {"NULL", "money", "hp", "ticket_match", "binggun", "tanghulu", "RES_TYPE_6", "RES_TYPE_7", "RES_TYPE_8", "RES_TYPE_9", "ticket_prize"};
		// type	string	类型，目前支持的有money,hp
		// num		Int		上述类型对应的值变化量(正值)
		// isAdd	int		1:增加  0:消耗
		// isLottery int	1:抽奖  0:抽奖已结束

		public static bool ValidResType(int type) 
		{
			// Accepts only MONEY, HP, TICKET_MATCH, BINGGUN, TANGHULU and TICKET_PRIZE. For
			// example, 3 gives true, while 0, 7 and 11 (COUNT) give false.
			if(type == (int)RES_TYPE.MONEY 
				|| type == (int)RES_TYPE.HP 
				|| type == (int)RES_TYPE.TANGHULU
				|| type == (int)RES_TYPE.BINGGUN
				|| type == (int)RES_TYPE.TICKET_MATCH
				|| type == (int)RES_TYPE.TICKET_PRIZE) {
				return true;
			}
			return false;
		}


		/// <summary>
        /// 解析修改资源返回结果,返回修改的资源类型
        /// </summary>
		public static RES_TYPE ParseResResult(JsonData data) {
			// Reads "type" and "number" through GameDataPool's helpers and assigns the number
			// directly, so it becomes the field's new value, not an increment.
			// {"type":"hp","number":5} sets s_ud.hp to 5 and returns HP. An unknown type changes
			// nothing and returns COUNT.
			string type = GameDataPool.GetStringJsonData(data, "type");
			int num = GameDataPool.GetIntJsonData (data,"number");
			RES_TYPE ret = RES_TYPE.COUNT;

			switch(type) {
			case "ticket_prize":
				GameDataPool.s_ud.ticket_prize = num;
				ret = RES_TYPE.TICKET_PRIZE;
				break;
			case "tanghulu":
				GameDataPool.s_ud.tanghulu = num;
				ret = RES_TYPE.TANGHULU;
				break;
			case "binggun":
				GameDataPool.s_ud.binggun = num;
				ret = RES_TYPE.BINGGUN;
				break;
			case "ticket_match":
				GameDataPool.s_ud.ticket_match = num;
				ret = RES_TYPE.TICKET_MATCH;
				break;
			case "money":
				GameDataPool.s_ud.Money = num;
				ret = RES_TYPE.MONEY;
				break;
			case "hp":
				GameDataPool.s_ud.hp = num;
				ret = RES_TYPE.HP;
				break;
			}
			return ret;
		}



		/*
		 *	修改账户资源属性
		 */
		public enum RES_TYPE { TYPE_NULL, MONEY, HP, TICKET_MATCH, BINGGUN, TANGHULU, RES_TYPE_6, RES_TYPE_7, RES_TYPE_8, RES_TYPE_9, TICKET_PRIZE, COUNT};
		/// <summary>
		/// Reason values are not sent to the server; QueryChangeRes only forwards them in its
		/// messages.
		/// </summary>
		public enum REASON { RES_INVALID, RES_USE_PROP1, RES_USE_PROP2, RES_USE_TILI, RES_BUY_TILI, RES_ADD_CHOUJIANG, RES_ADD_MONEY_RIGHT, RES_USE_TICKET};

		/// <summary>
		/// The type name comes from RET_NAME[(int)type], so the RES_TYPE order must match
		/// RET_NAME's indices. TANGHULU is 5 and maps to "tanghulu", while COUNT is 11, one past
		/// the array's last index.
		/// </summary>
		public void QueryChangeRes(RES_TYPE type, int num, bool isAdd, bool lottery, REASON reason)
		{
			Dictionary<string, string> data = new Dictionary<string, string>();
			data["guid"] = GameDataPool.s_ud.guid;
			data["type"] = RET_NAME[(int)type];
			data["num"] = num.ToString();
			// The booleans are sent as "1" or "0", matching the isAdd and isLottery notes above
			// RET_NAME.
			if (isAdd) data["isAdd"] = "1";
			else       data["isAdd"] = "0";
			if (lottery) data["isLottery"]= "1";
			else data["isLottery"]= "0";
			WWWForm form = new WWWForm();
			foreach(KeyValuePair<string, string> pair in data) {
				form.AddField(pair.Key, pair.Value);
			}

			string url = GameDataPool.s_ud.HttpURL + "/value/change";
			WWW www = new WWW (url, form);
			GameDoor.Instance.StartCoroutine (OnQueryChangeRes (www, type, num, isAdd, lottery, reason));
		}

		private IEnumerator OnQueryChangeRes(WWW www, RES_TYPE type, int num, bool isAdd, bool lottery, REASON reason)
		{
			yield return www;
			// check for errors  
			if (www.error == null) {

				PrintRespondContent ("OnQueryChangeRes", www.text);

				string result = www.text;
				JsonData data = JsonMapper.ToObject (result);
				int status = (int)data["status"];
				if (status == 0) {
					// Only a reply with "type" updates s_ud and emits CHANGE_RES_NET_RETURN. The
					// message carries the requested type, number and reason, not the parsed
					// values.
					if (data.Keys.Contains ("type")) {
						ParseResResult (data);
						MsgManager.EmitMsg (MSG_TYPE3.CHANGE_RES_NET_RETURN, type, num, reason);
					}
					// Separately, a positive "isTicket" replaces ticket_prize with "prize" and
					// emits the draw message, so one reply can raise both messages.
					int isTicket = GameDataPool.GetIntJsonData (data, "isTicket");
					if (isTicket > 0) {
						int prize = GameDataPool.GetIntJsonData (data, "prize");
						GameDataPool.s_ud.ticket_prize = prize;
						MsgManager.EmitMsg (MSG_TYPE3.CHANGE_RES_NET_RETURN_CHOUJIANG, type, num, reason);
					}
				}
				else {
					dlg_msgbox.Instance.ShowMsgBox (false, data ["message"].ToString());
				}
			} else {

				dlg_msgbox.Instance.ShowMsgErrorBox (false, "网络连接错误\n请点击确定后重试", www.error, OnDealWithConnectFailureDoNothing);
			}
		}

		/*
		 *	抽奖获得实物道具
		 */
		public void DrawPrizeItem(int itemId, bool isLottery) {
			Dictionary<string, string> data = new Dictionary<string, string>();
			data["pid"] = GameDataPool.s_ud.id.ToString();
			// Sends the user's realName as "pname", along with the item id and lottery flag.
			data["pname"] = GameDataPool.s_ud.realName;
			data["item_id"] = itemId.ToString();
			if(isLottery) {
				data["isLottery"] = "1";
			} else {
				data["isLottery"] = "0";
			}
			data["server"] = "5";
			WWWForm form = new WWWForm();
			foreach(KeyValuePair<string, string> pair in data) {
				form.AddField(pair.Key, pair.Value);
			}

			string url = GameDataPool.s_ud.HttpURL + "/item/prize/save";
			WWW www = new WWW (url, form);
			GameDoor.Instance.StartCoroutine (OnDrawPrizeItem (www));
		}

		private IEnumerator OnDrawPrizeItem(WWW www)
		{
			yield return www;
			// check for errors  
			if (www.error == null) {

				PrintRespondContent ("OnDrawPrizeItem", www.text);

				string result = www.text;
				JsonData data = JsonMapper.ToObject (result);
				int status = (int)data ["status"]; 
				if (status == 0) {
					// On status 0 the direct casts read "isTicket" and, when it is positive,
					// "prize". ticket_prize is updated before UPDATE_CHOUJIANGQUAN is emitted.
					int isTicket = (int)data ["isTicket"];
					if (isTicket > 0) {
						int prize = (int)data ["prize"];
						GameDataPool.s_ud.ticket_prize = prize;
						MsgManager.EmitMsg (MSG_TYPE0.UPDATE_CHOUJIANGQUAN);
					}
				} else {
					dlg_msgbox.Instance.ShowMsgBox (false, data ["message"].ToString());
				}
			} else {

				dlg_msgbox.Instance.ShowMsgErrorBox (false, "网络连接错误\n请点击确定后重试", www.error, OnDealWithConnectFailureDoNothing);

			}
		}

		/*
		 *  测试解锁资格课程接口
		 */
		public void QueryTestJiesuo(int saleid) {
			Dictionary<string, string> data = new Dictionary<string, string>();
			// Posts the user id and saleid to the purchase-save endpoint.
			data["uid"] = GameDataPool.s_ud.id.ToString();
			data["saleid"] = saleid.ToString();

			WWWForm form = new WWWForm();
			foreach(KeyValuePair<string, string> pair in data) {
				form.AddField(pair.Key, pair.Value);
			}
			string url = GameDataPool.s_ud.HttpURL + "/match/buy/save";
			WWW www = new WWW (url, form);
			GameDoor.Instance.StartCoroutine (OnQueryTestJiesuo(www));
		}

		private IEnumerator OnQueryTestJiesuo(WWW www)
		{
			yield return www;
			// check for errors  
			if (www.error == null) {

				PrintRespondContent ("OnQueryTestJiesuo", www.text);

				string result = www.text;
				JsonData data = JsonMapper.ToObject (result);
				int status = (int)data ["status"]; 
				if (status == 0) {
					// Success opens dlg_tishi in its unlock-success state with all four numeric
					// arguments set to zero.
					dlg_tishi.Instance.DoModel (dlg_tishi.STATE_TYPE.JIESUOCHENGGGONG, 
						0, 0, 0, 0);
				} else {
					dlg_msgbox.Instance.ShowMsgBox (false, data ["message"].ToString());
				}
			} else {

				dlg_msgbox.Instance.ShowMsgErrorBox (false, "网络连接错误\n请点击确定后重试", www.error, OnDealWithConnectFailureDoNothing);

			}
		}


		/*
		 *  测试购买体力接口
		 */
		public void QueryTestTili() {
			Dictionary<string, string> data = new Dictionary<string, string>();
			// Identifies the account by guid, not the numeric id the other game endpoints use.
			data["guid"] = GameDataPool.s_ud.guid;

			WWWForm form = new WWWForm();
			foreach(KeyValuePair<string, string> pair in data) {
				form.AddField(pair.Key, pair.Value);
			}
			string url = GameDataPool.s_ud.HttpURL + "/hp/buy";
			WWW www = new WWW (url, form);
			GameDoor.Instance.StartCoroutine (OnQueryTestTili(www));
		}

		private IEnumerator OnQueryTestTili(WWW www)
		{
			yield return www;
			// check for errors  
			if (www.error == null) {

				PrintRespondContent ("OnQueryTestJiesuo", www.text);

				string result = www.text;
				JsonData data = JsonMapper.ToObject (result);
				int status = (int)data ["status"]; 
				if (status == 0) {
					// Stores hp and hpCount from the reply before the tip dialog opens, so the
					// dialog reads the new values.
					GameDataPool.s_ud.hp = GameDataPool.GetIntJsonData(data, "hp");
					GameDataPool.s_ud.hpCount = GameDataPool.GetIntJsonData(data, "hpCount");
					dlg_tishi.Instance.DoModel (dlg_tishi.STATE_TYPE.TILI, 
						0, 0, 0, 0);
				} else {
					dlg_msgbox.Instance.ShowMsgBox (false, data ["message"].ToString());
				}
			} else {

				dlg_msgbox.Instance.ShowMsgErrorBox (false, "网络连接错误\n请点击确定后重试", www.error,OnDealWithConnectFailureDoNothing);
			}
		}
	}
}
