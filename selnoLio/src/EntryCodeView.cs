/*
 * Lets the user enter a four-character entry code and sends valid codes through CheckEntryCode. It
 * reacts to the success and failure messages registered in Start, either saving the entry flag or
 * showing an error tip that hides itself after three seconds.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class EntryCodeView : MonoBehaviour {

    public Text ErrorTip;
    public InputField CodeInputer;

    public void OnSubmit()
    {
        string strCode = CodeInputer.text;

        // A four-character code that fails the letter-or-digit check matches neither branch, so
        // nothing is shown.
        if ((strCode != string.Empty) && (strCode.Length == 4) && Helper.IsIntergerOrLetter(strCode))
        {
            GameManager.Instance.Http.CheckEntryCode(CodeInputer.text);
        }
        else if (strCode.Length != 4)
        {
            ErrorTip.text = "请注意验证码是4位哦~";
            ErrorTip.gameObject.SetActive(true);
            StartCoroutine(onHideErrorTip(3));
        }
    }

    public void OnCancel()
    {
        gameObject.SetActive(false);
    }

    public void OnSuccess()
    {
        // The flag is saved before the panel closes and the notice is broadcast.
        GameManager.Instance.Data.UserData.HasEntriedByCode = true;
        GameManager.Instance.Data.UserData.SaveUserData();
        gameObject.SetActive(false);
        Messenger.Broadcast<string, string>("ShowNoticePopup", "恭喜！\n您已经获得了参赛资格", "验证成功");
    }

    public void OnFail(string errorTip)
    {
        ErrorTip.text = errorTip;
        ErrorTip.gameObject.SetActive(true);
        StartCoroutine(onHideErrorTip(3));
    }

    /// <summary>
    /// Hides the tip after delayTime seconds; both error paths pass 3.
    /// </summary>
    public IEnumerator onHideErrorTip(int delayTime)
    {
        yield return new WaitForSeconds(delayTime);
        ErrorTip.gameObject.SetActive(false);
    }

	void Start () {
        Messenger.AddListener("EntrySuccessWithCode", OnSuccess);
        Messenger.AddListener<string>("EntryFailWithCode", OnFail);     
    }
	
	void Update () {
	
	}
}
