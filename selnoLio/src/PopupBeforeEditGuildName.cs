/*
 * Gates guild renaming on the diamond balance: with at least 20 diamonds it hides this popup and
 * opens the name editor, otherwise it shows the lack-of-diamonds popup.
 */
using UnityEngine;

public class PopupBeforeEditGuildName : MonoBehaviour {

	public MainController Controller;

	public void ChangeName()
	{
		AudioManager.Instance.PlaySfx(AudioManager.Instance.SelectSfx);
		// 20 diamonds is only checked here; nothing is deducted in this class.
		if(GameManager.Instance.Data.UserData.Diamond >= 20){
			gameObject.SetActive(false);
			Controller.View.PopupEditGuild.GetComponent<PopupEditGuild>().EnableEditName();
		}
		else{
			Controller.View.PopupLackOfDiamond.GetComponent<PopupWidget>().Show("抱歉","您的宝石不足20无法修改学团名称！");
		}
			
	}

	public void Close()
	{
		// Only deactivates the object, so the popup can be shown again.
		gameObject.SetActive(false);
	}
}
