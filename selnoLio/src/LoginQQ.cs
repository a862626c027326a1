/*
 * Starts a QQ login through the QQLoginViewBehavior on the same object and handles its callbacks.
 * The callback splits comma-separated results, shows them in the Info text and stores them in the
 * user data. It then broadcasts "LoginQQSuccess" or "GetUserInfoSuccess" for LoginController.
 */
using UnityEngine;
using UnityEngine.UI;
using Mirirex;

public class LoginQQ : MonoBehaviour {

	public Text Info;

	LoginQQCallBack loginCallBack;
		
	private class LoginQQCallBack : Mirirex.QQLoginView.QQLoginViewCallBack
	{
		Text Info;
		public LoginQQCallBack()
		{
			
		}

		public void SetInfo(Text info)
		{
			Info = info;
		}
		public void onGetUserInfo(string nickNameAndFigureUrl)
		{
			Debug.Log("CallBack onGetUserInfo in unity");
			Debug.Log("NickNameAndFigureUrl is" + nickNameAndFigureUrl);
			// Expects "nickname,figureUrl"; a string without a comma has no second element, and
			// indexing it throws.
			string[] aryTmp = nickNameAndFigureUrl.Split(new char[] { ',' });
			Info.text = "nickname: " + aryTmp[0] + "\nfigureUrl: " + aryTmp[1];
			Info.gameObject.SetActive(true);
			GameManager.Instance.Data.UserData.HeadURL = aryTmp[1];
			GameManager.Instance.Data.UserData.NickName = aryTmp[0];
			GameManager.Instance.Data.UserData.SaveUserData();
			Messenger.Broadcast("GetUserInfoSuccess");
		}

		public void onLoginQQ(string openIdAndToken)
		{
			Debug.Log("CallBack onLoginQQ in unity");
			Debug.Log("TokenAndOpenId received");
			string[] aryTmp = openIdAndToken.Split(new char[] { ',' });
			Info.text = "openId: " + aryTmp[0] + "\ntoken: " + aryTmp[1];
			Info.gameObject.SetActive(true);
			// The openid becomes UserName and the token becomes PassWord, so the later socket
			// login sends them as credentials.
			GameManager.Instance.Data.UserData.UserName = aryTmp[0];
			GameManager.Instance.Data.UserData.PassWord = aryTmp[1];
			GameManager.Instance.Data.UserData.SaveUserData();
			Messenger.Broadcast("LoginQQSuccess");
		}
	}
	
	/// <summary>
	/// Start must have run first, because it creates the callback handed over here. Without the
	/// component, nothing happens.
	/// </summary>
	public void StartLogin()
	{
		QQLoginViewBehavior qqLoginView = gameObject.GetComponent<QQLoginViewBehavior>();
		if(qqLoginView != null)
		{
			Info.text = "LoginView != null";
			qqLoginView.setCallBack(loginCallBack);
			qqLoginView.Login();
		}
	}

	// Use this for initialization
	void Start () {

		loginCallBack = new  LoginQQCallBack();
		loginCallBack.SetInfo(Info);
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
