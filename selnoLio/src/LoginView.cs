/*
 * Holds the scene's widget references, which LoginController shows and hides between steps.
 */
using UnityEngine;

public class LoginView : MonoBehaviour {
	public OnlinePicture SceneBg;
    public GameObject LoginBg;
	public LoginWidget Login;
	public RegisterWidget Register;
	public AvatarWidget Avatar;
	public LoginTipWidget Tip;
	public GameObject PopupNetworkError;

	public void Start()
	{
	}

	public void Awake()
	{

	}
}
