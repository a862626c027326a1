/*
 * Turns the register form's clicks into "Register" and "BackToLogin" broadcasts; LoginController
 * reads the input fields.
 */
using UnityEngine;
using UnityEngine.UI;

public class RegisterWidget : MonoBehaviour {

	public InputField Username;
	public InputField Password;
	public Button BtnBack;
	public Button BtnRegister;

	public void OnRegister()
	{
		Messenger.Broadcast("Register");
	}
	
	public void OnBackToLogin()
	{
		Messenger.Broadcast("BackToLogin");
	}
}
