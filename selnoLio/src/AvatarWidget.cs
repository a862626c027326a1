/*
 * Fills the nickname and avatar with random picks from the server config, slides the panel in, and
 * reports confirmation as "SetNickNameAndAvatar".
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class AvatarWidget : MonoBehaviour {

	public InputField Nickname;
	public OnlinePicture Avatar;
	public Button BtnNext;

	public void InitRandomNickNameAndAvatar()
	{
		Nickname.text = GameManager.Instance.GetCurServerConfig().GetRandomUserName();
		Avatar.InitOnlinePicture(GameManager.Instance.GetCurServerConfig().GetRandomUserHeadUrl());
	}

	public void OnSetNickNameAndAvatar()
	{
		Messenger.Broadcast("SetNickNameAndAvatar");
	}

    public void show()
    {
		gameObject.SetActive(true);
        // Starts half a screen above the top edge and eases to the centre in 0.5 s; OutBack adds a
        // slight overshoot.
        this.transform.position = new Vector3(Screen.width * 0.5f, Screen.height * 1.5f, 0);
        transform.DOMoveY(Screen.height * 0.5f, 0.5f).SetEase(Ease.OutBack);
    }

}
