/*
 * One entry button that either opens a web view or enters a special activity, depending on which
 * init overload set it up.
 */
using UnityEngine;
using UnityEngine.UI;

public class SpecialActivityButton : MonoBehaviour {
    public OnlinePicture Icon;
    public int SpecialActivityId;
    public string JumpUrl;
    public SpecialActivityButton()
    {
        JumpUrl = string.Empty;
    }

    public void InitSpecialActivityButton(string iconUrl,string jumpUrl)
    {
        Icon.InitOnlinePicture(iconUrl);
        JumpUrl = jumpUrl;
    }
    public void InitSpecialActivityButton(string iconUrl,int specialActivityId)
    {
        Icon.InitOnlinePicture(iconUrl);
        SpecialActivityId = specialActivityId;
    }
    public void onEnterSpecialActivity()
    {
        // A non-empty JumpUrl takes priority. The id overload leaves JumpUrl untouched, so the
        // button routes by SpecialActivityId only while JumpUrl is still empty.
        if (JumpUrl != string.Empty)
        {
            Messenger.Broadcast<string,string>("ShowWebView", JumpUrl, "商店");
        }
        else
        {
            Messenger.Broadcast<int>("EnterSpecialActivity", SpecialActivityId);
        }
    }
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
