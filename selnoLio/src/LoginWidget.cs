/*
 * Turns the login form's clicks into "Login" and "ShowRegister" broadcasts; LoginController reads
 * the fields.
 */
using UnityEngine;
using UnityEngine.UI;

public class LoginWidget : MonoBehaviour {
	
	public InputField Username;
	public InputField Password;
	public Button BtnLogin;
	public Button BtnRegister;

	public void OnShowRegister()
	{
		Messenger.Broadcast("ShowRegister");
	}

	public void OnLogin()
	{
		Messenger.Broadcast("Login");
	}
}
