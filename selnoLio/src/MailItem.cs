/*
 * Shows one stamina gift mail and removes it when claimed, but only while the user's Vigor is
 * below Def.MAX_VIGOR; otherwise it broadcasts a notice popup. Removal deletes the mail through
 * the mail manager, then broadcasts DestroyMailItem so the list can rebuild.
 */
using UnityEngine;
using UnityEngine.UI;

public class MailItem : MonoBehaviour
{
    public GameObject GetVigorButton;
    public Text MailText;
    public GiveVigorMail MailData;
    

    public void InitMailItem(GiveVigorMail mail)
    {
        MailData = mail;
        MailText.text = mail.GiverName + " 赠予您一点体力";
        GetVigorButton.SetActive(true);
        
    }

    public void onGetVigor()
    {
        if(GameManager.Instance.Data.UserData.Vigor < Def.MAX_VIGOR){
        DestoryItem();
        }
        else{
            Messenger.Broadcast<string,string>("ShowNoticePopup","体力值已满","领取体力");
        }
    }

    public void DestoryItem()
    {
        GameManager.Instance.MailManager.DeleteMail(MailData);
        Messenger.Broadcast("DestroyMailItem");
    }
    // Use this for initialization
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
    }
}
