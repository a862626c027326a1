/*
 * Drives the login scene. It restores saved credentials, runs login or registration over HTTP, and
 * asks for a nickname and avatar when the profile is incomplete. It then logs into the socket
 * server and loads the main scene. Widget clicks and network results reach it as Messenger events
 * subscribed in AddListener, so each step ends by waiting for the next event. The usual chain is
 * HTTP login, "LoginHttp", StartClient, "StartClientSuccess", socket login, "LoginSocket", then
 * MainScene; the QQ path skips the HTTP step.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using LitJson;
using DG.Tweening;

public class LoginController : MonoBehaviour {

	public LoginView View;
	public LoginModel Model;

	public enum LoginStep
	{
		Login,
		Register,
		Avatar,
	}

	// Use this for initialization
	void Start() {
		if (GameManager.Instance.GetCurServerConfig().LoginSceneBgUrl != string.Empty) {
			View.SceneBg.InitOnlinePicture(GameManager.Instance.GetCurServerConfig().LoginSceneBgUrl);
		}
		AudioManager.isBGMPlaying = false;
		AudioManager.AState = AudioManager.AudioState.Login;
		AddListener();
		GameManager.Instance.Data.UserData.ReadUserData();

		Debug.Log("UserName is " + GameManager.Instance.Data.UserData.UserName);
		Debug.Log("PassWord length is " + GameManager.Instance.Data.UserData.PassWord.Length);
		if (GameManager.Instance.Data.UserData.UserName.Length != 0 && GameManager.Instance.Data.UserData.PassWord.Length != 0)
		{
			Debug.Log("UserName PassWord is Not Null");
			View.Login.gameObject.SetActive(false);
			LoginByUserData();
		}
		else
		{
			Debug.Log("UserName PassWord is Null");
			View.Login.gameObject.SetActive(true);
		}
	}

	// Update is called once per frame
	void Update() {

	}

	#region html弹出窗口
	public void ShowTipText(string text)
	{
		View.Login.gameObject.SetActive(false);
		View.Register.gameObject.SetActive(false);
		View.Avatar.gameObject.SetActive(false);
		View.Tip.gameObject.SetActive(true);
		View.Tip.TipText.text = text;
	}

	/// <summary>
	/// Shows the tip, then after delayTime seconds a coroutine hides it and reopens the given step.
	/// Any other step value leaves the tip up.
	/// </summary>
	public void ShowTipText(string text, int delayTime, LoginStep step)
	{
		View.Login.gameObject.SetActive(false);
		View.Register.gameObject.SetActive(false);
		View.Avatar.gameObject.SetActive(false);
		View.Tip.gameObject.SetActive(true);
		View.Tip.TipText.text = text;

		switch (step)
		{
			case LoginStep.Login:
				StartCoroutine(onBackToLogin(delayTime));
				break;
			case LoginStep.Register:
				StartCoroutine(onBackToRegister(delayTime));
				break;
			case LoginStep.Avatar:
				StartCoroutine(onBackToAvatar(delayTime));
				break;
			default:
				break;
		}
	}

	public void HideTip()
	{
		View.Tip.gameObject.SetActive(false);
	}

	public IEnumerator onBackToLogin(int delayTime)
	{
		yield return new WaitForSeconds(delayTime);
		HideTip();
		ShowLogin();
	}

	public IEnumerator onBackToRegister(int delayTime)
	{
		yield return new WaitForSeconds(delayTime);
		HideTip();
		ShowRegister();
	}

	public IEnumerator onBackToAvatar(int delayTime)
	{
		yield return new WaitForSeconds(delayTime);
		HideTip();
		ShowAvatar();
	}

	#endregion

	#region 界面状态
	/// <summary>
	/// Must run before any request is sent, because results arrive only as these events; nothing in
	/// this class removes them.
	/// </summary>
	void AddListener()
	{
		Messenger.AddListener("Login", Login);
		Messenger.AddListener("ShowRegister", ShowRegister);
		Messenger.AddListener("BackToLogin", ShowLogin);
		Messenger.AddListener("Register", Register);
		Messenger.AddListener("SetNickNameAndAvatar", SetNickNameAndHeadUrl);

		Messenger.AddListener<int>("LoginHttp", onLoginHTTP);
		Messenger.AddListener<string>("RegisterFailed", onRegisterFailed);
		Messenger.AddListener("LoginSocket", onLoginSocket);
		Messenger.AddListener("LoginQQSuccess", onLoginQQSuccess);
		Messenger.AddListener("GetUserInfoSuccess", onGetUserInfoSuccess);
		Messenger.AddListener<bool>("SetNickNameAndHeadUrl", onModifyUserInfo);

		Messenger.AddListener<string>("WWWError", onWWWError);
		Messenger.AddListener("StartClientSuccess", onStartClientSuccess);
		Messenger.AddListener("ConnectTimeout", onConnectTimeout);
		Messenger.AddListener("ConnectFailed", onConnectFailed);

		Messenger.AddListener("RefreshLocationName", onRefreshLocationName);
		Messenger.AddListener("SetEducationFinish", onSetEducationFinish);
	}
	#endregion

	#region login
	/// <summary>
	/// QQ logins already hold a stored openid and token, so they go straight to the socket. Other
	/// logins repeat the HTTP login, whose result comes back as "LoginHttp".
	/// </summary>
	public void LoginByUserData()
	{
		if (GameManager.Instance.Data.UserData.IsLoginViaQQ)
		{
			LoginSocket();
		}
		else
		{
			GameManager.Instance.Http.Login();
		}
	}

	public void Login()
	{
		string username = View.Login.Username.text;
		string password = View.Login.Password.text;

		Debug.Log("username = " + username);

		// The character checks only show a tip. The empty checks below return, and the combined
		// check before saving is what stops invalid input.
		if (!Helper.IsIntergerOrLetter(username))
		{
			ShowTipText("账号必须为数字和字母哦，主人~。。。", 1, LoginStep.Login);
		}

		if (!Helper.IsIntergerOrLetter(password))
		{
			ShowTipText("密码必须为数字和字母哦，主人~。。。", 1, LoginStep.Login);
		}

		if (username == string.Empty)
		{
			ShowTipText("账号不能为空哦，主人~。。。", 1, LoginStep.Login);
			return;
		}

		if (password == string.Empty)
		{
			ShowTipText("密码不能为空哦，主人~。。。", 1, LoginStep.Login);
			return;
		}

		if (!Helper.IsIntergerOrLetter(username) || !Helper.IsIntergerOrLetter(password))
			return;
		// Credentials are saved before the request so that Start can log in automatically on the
		// next launch.
		GameManager.Instance.Data.UserData.UserName = username;
		GameManager.Instance.Data.UserData.PassWord = password;
		GameManager.Instance.Data.UserData.SaveUserData();

		GameManager.Instance.Http.Login();

		View.Login.gameObject.SetActive(false);
		ShowTipText("正在登录哦，主人~。。。");

	}

	/// <summary>
	/// A ret of 0 means the HTTP login failed, and the form returns after one second. A success
	/// with an empty or default head URL or nickname (the fixed values listed) goes to the avatar
	/// step. Otherwise the data is saved and the socket login starts.
	/// </summary>
	void onLoginHTTP(int ret)
	{
		ShowTipText("正在登录哦，主人~。。。");

		//HTTP登陆失败
		if (ret == 0)
		{
			ShowTipText("用户名或密码错误呢，主人~。。。", 1, LoginStep.Login);
		}
		//HTTP登录成功，但是用户信息不全，去设置用户信息调用setNickNameAndHeadUrl
		else if (GameManager.Instance.Data.UserData.HeadURL == string.Empty || GameManager.Instance.Data.UserData.HeadURL == "http://static.game.example/union_icon.png"
			|| GameManager.Instance.Data.UserData.NickName == string.Empty || GameManager.Instance.Data.UserData.NickName == "galvimex" || GameManager.Instance.Data.UserData.NickName == "student")
		{
			ShowTipText("登录信息上传成功，等待主人指令~。。。", 1, LoginStep.Avatar);
		}
		else //HTTP登录成功 Socket登录
		{
			GameManager.Instance.Data.UserData.SaveUserData();
			LoginSocket();
		}
	}

	void LoginSocket()
	{
		GameManager.Instance.Socket.StartClient();
	}

	void onLoginSocket()
	{
		// Queued on GameManager.ExecuteOnMainThread instead of started here, because coroutines
		// and scene loads need Unity's main thread and this event may not arrive on it.
		GameManager.ExecuteOnMainThread.Enqueue(() => { StartCoroutine(FinishLogin()); });
	}
	#endregion
	void onLoginQQSuccess()
	{
		View.Login.gameObject.SetActive(false);
		ShowTipText("正在登录哦，主人~。。。");
	}
	void onGetUserInfoSuccess()
	{
		// Sets the socket host, port and role to fixed values before connecting.
		GameManager.Instance.Socket.IP = "stest.game.example";
		GameManager.Instance.Socket.Port = 9988;
		GameManager.Instance.Data.UserData.Role = 1;
		LoginSocket();
	}
	/// <summary>
	/// Records the target in NextScene before loading it; yield break only makes this method a
	/// coroutine.
	/// </summary>
	IEnumerator FinishLogin()
	{
		GameManager.Instance.NextScene = "MainScene";
		Application.LoadLevel("MainScene");
		yield break;
	}

	/// <summary>
	/// Returns to the register form one second after showing the message.
	/// </summary>
	void onRegisterFailed(string msg)
	{
		View.Login.gameObject.SetActive(false);
		View.Register.gameObject.SetActive(true);
		View.Avatar.gameObject.SetActive(false);
		ShowTipText(msg, 1, LoginStep.Register);
	}

	public void ShowRegister()
	{
		View.Login.gameObject.SetActive(false);
		View.Register.gameObject.SetActive(true);
		View.Avatar.gameObject.SetActive(false);
	}

	public void ShowAvatar()
	{
		View.Login.gameObject.SetActive(false);
		View.Register.gameObject.SetActive(false);
		View.Avatar.InitRandomNickNameAndAvatar();
		// The avatar panel is filled with random values before it slides in.
		View.Avatar.GetComponent<AvatarWidget>().show();
	}

	public void ShowLogin()
	{
		View.Register.gameObject.SetActive(false);
		View.Login.gameObject.SetActive(true);
		View.Avatar.gameObject.SetActive(false);
	}

	#region register
	public void Register()
	{
		string username = View.Register.Username.text;
		string password = View.Register.Password.text;

		if (!Helper.IsIntergerOrLetter(username))
		{
			ShowTipText("账号必须为数字和字母哦，主人~。。。", 1, LoginStep.Register);
		}

		if (!Helper.IsIntergerOrLetter(password))
		{
			ShowTipText("密码必须为数字和字母哦，主人~。。。", 1, LoginStep.Register);
		}

		if (username == string.Empty)
		{
			ShowTipText("账号不能为空哦，主人~。。。", 1, LoginStep.Register);
			return;
		}

		if (password == string.Empty)
		{
			ShowTipText("密码不能为空哦，主人~。。。", 1, LoginStep.Register);
			return;
		}
        // Both fields must be 6 to 16 characters long; a 5-character password stops here and
        // reopens the form after one second.
        if (password.Length < 6)
        {
            ShowTipText("密码长度不能小于六位哦，主人~。。。", 1, LoginStep.Register);
            return;
        }

        if (password.Length > 16)
        {
            ShowTipText("密码长度不能大于十六位哦，主人~。。。", 1, LoginStep.Register);
            return;
        }
		if (username.Length < 6)
		{
			ShowTipText("账号长度不能小于六位哦，主人~。。。", 1, LoginStep.Register);
			return;
		}
		
		if (username.Length > 16)
		{
			ShowTipText("账号长度不能大于十六位哦，主人~。。。", 1, LoginStep.Register);
			return;
		}

		if (!Helper.IsIntergerOrLetter(username) || !Helper.IsIntergerOrLetter(password))
			return;
		GameManager.Instance.Data.UserData.UserName = username;
		GameManager.Instance.Data.UserData.PassWord = password;
		GameManager.Instance.Data.UserData.SaveUserData();

		View.Register.gameObject.SetActive(false);
		ShowTipText("正在注册呢，主人~。。。");
		GameManager.Instance.Http.Register();

	}
	#endregion

	#region avatar
	/// <summary>
	/// An empty nickname, or one with characters other than digits, letters or Chinese, is ignored
	/// without a tip. The head URL is whatever picture the avatar widget loaded. The result arrives
	/// as "SetNickNameAndHeadUrl".
	/// </summary>
	public void SetNickNameAndHeadUrl()
	{
		if (View.Avatar.Nickname.text == string.Empty)
		{
			return;
		}
		//添加中文判断，昵称只能为数字或字母或者中文
		if (!Helper.IsIntergerOrLetterOrChinese(View.Avatar.Nickname.text))
		{
			return;
		}
		GameManager.Instance.Data.UserData.NickName = View.Avatar.Nickname.text;
		GameManager.Instance.Data.UserData.HeadURL = View.Avatar.Avatar.IconUrl;
		ShowTipText("正在上传信息，您已经是一名伟大的骑士啦，主人~。。。");

		Debug.Log("View.Avatar.Avatar.IconUrl is " + View.Avatar.Avatar.IconUrl);

		GameManager.Instance.Data.UserData.SaveUserData();
		GameManager.Instance.Http.ModifyUserInfo();

		Debug.Log("Save UserData in SetNickNameAndHeadUrl");
	}

	/// <summary>
	/// Success moves on to the socket login; failure reopens the avatar panel after a one-second
	/// tip.
	/// </summary>
	public void onModifyUserInfo(bool isSuccess)
	{
		if (isSuccess)
		{
			LoginSocket();
		}
		else
		{
			View.Avatar.gameObject.SetActive(true);
			ShowTipText("上传信息失败了呢，主人要不要重试下~。。。", 1, LoginStep.Avatar);
		}
	}
	#endregion

	#region update info
	public void onRefreshLocationName()
	{
	}

	public void onSetEducationFinish()
	{
		View.Avatar.gameObject.SetActive(false);
		ShowTipText("正在上传信息，您已经是一名伟大的骑士啦，主人~。。。");
	}
	#endregion

	#region error pop
	/// <summary>
	/// Network errors show the popup through the main-thread queue, because UI must be changed on
	/// Unity's main thread.
	/// </summary>
	void onConnectTimeout()
	{
		Debug.Log("socket连接超时");
		GameManager.ExecuteOnMainThread.Enqueue(() =>
		{
			View.PopupNetworkError.GetComponent<PopupWidget>().Show("出错", "连接超时");
		});
	}
	void onConnectFailed()
	{
		Debug.Log("socket连接失败");
		GameManager.ExecuteOnMainThread.Enqueue(() =>
		{
			View.PopupNetworkError.GetComponent<PopupWidget>().Show("出错", "连接失败");
		});
	}
	void onWWWError(string error)
	{
		Debug.Log("http连接错误 :" + error);
		GameManager.ExecuteOnMainThread.Enqueue(() =>
		{
			View.PopupNetworkError.GetComponent<PopupWidget>().Show("出错", "连接错误");
		});
	}
	#endregion

	#region Socket Login
	/// <summary>
	/// Sends the saved name, password, head URL and nickname to the socket server; the chain
	/// continues with the "LoginSocket" event.
	/// </summary>
	void onStartClientSuccess()
	{
		string userName = GameManager.Instance.Data.UserData.UserName;
		string passWord = GameManager.Instance.Data.UserData.PassWord;
		string headUrl = GameManager.Instance.Data.UserData.HeadURL;
		string nickName = GameManager.Instance.Data.UserData.NickName;

		GameManager.Instance.Socket.LoginToSocketGameServer(userName, passWord, headUrl, nickName);
		ShowTipText("正在同步信息，马上就可以参战啦，主人~。。。");
	}
	#endregion
}
