/*
 * A nickname edit dialog, prefilled with the current nickname on Start. Confirm shows a tip for
 * empty input and broadcasts SetNickName when Helper.IsIntergerOrLetterOrChinese accepts the text.
 * Otherwise it only logs. Cancel hides the dialog.
 */
using UnityEngine;
using UnityEngine.UI;

public class NickNameSetting : MonoBehaviour {

	public InputField NickNameInput;
	public Text TipText;

	// Use this for initialization
	void Start () 
	{
		NickNameInput.text = GameManager.Instance.Data.UserData.NickName;
	}
	
	// Update is called once per frame
	void Update () 
	{
	
	}


   public void CancelSetNickName()
	{
		AudioManager.Instance.PlaySfx(AudioManager.Instance.SelectSfx);
		gameObject.SetActive(false);
	}
	public void ConfirmSetNickName()
	{
		AudioManager.Instance.PlaySfx(AudioManager.Instance.SelectSfx);
	
		if(NickNameInput.text == string.Empty)
		{
			TipText.text = "昵称不能为空";
			TipText.gameObject.SetActive(true);
			return;
		}
		else
		{
           TipText.gameObject.SetActive(false);
		   if( Helper.IsIntergerOrLetterOrChinese(NickNameInput.text))
			{
			   	// The dialog stays open here. Closing it is left to the listener or to Cancel.
			   	Messenger.Broadcast<string>("SetNickName",NickNameInput.text);
			}

			else
			{
				Debug.Log("非法字符");
			}
		}
	

	}
}
