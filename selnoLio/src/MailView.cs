/*
 * Shows a mail list under one of three tabs and rebuilds it when a mail is removed. Only the vigor
 * tab has content: it destroys the current rows and instantiates one MailItem prefab per
 * GiveVigorMails entry, or shows the empty placeholder when there are none. The reward and system
 * tabs show only the placeholder. CurMailViewState records the active tab so the DestroyMailItem
 * listener registered in Start can rebuild that same tab.
 */
using System.Collections.Generic;
using UnityEngine;

public class MailView : MonoBehaviour
{
    public GameObject VigorButtonSelected;
    public GameObject RewardButtonSelected;
    public GameObject SystemButtonSelected;
    public GameObject MailList;
    public GameObject EmptyMail;
    public List<GameObject> MailItems = new List<GameObject>();
    private enum MailViewState
    {
        AskVigor = 0,
        GetReward = 1,
        SystemMessage = 2
    }

    private MailViewState CurMailViewState;

    public void ClearMailItems()
    {
        // Rows are destroyed and the list is then cleared, so MailItems keeps no references to
        // rows from an earlier tab.
        foreach (GameObject MailItem in MailItems)
        {
            Destroy(MailItem);
        }
        MailItems.Clear();
    }

    public void ChangeToVigorMails()
    {
        ClearMailItems();
        CurMailViewState = MailViewState.AskVigor;
        if (GameManager.Instance.MailManager.GiveVigorMails.Count == 0)
        {
            EmptyMail.SetActive(true);
        }
        else
        {
            for (int i = 0; i < GameManager.Instance.MailManager.GiveVigorMails.Count; ++i)
            {
                GameObject newMailItem = GameObject.Instantiate<GameObject>(Resources.Load<GameObject>("Mail/MailItem"));
                newMailItem.GetComponent<MailItem>().InitMailItem(GameManager.Instance.MailManager.GiveVigorMails[i]);
                newMailItem.transform.SetParent(MailList.transform);
                // SetParent here keeps world placement, so the local scale is reset to 1 to undo
                // any scaling taken from the parent.
                newMailItem.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
                MailItems.Add(newMailItem);
            }
            EmptyMail.SetActive(false);
        }
    }

    public void ChangeToRewardMails()
    {
        CurMailViewState = MailViewState.GetReward;
        ClearMailItems();
        EmptyMail.SetActive(true);
    }

    public void ChangeToSystemMails()
    {
        CurMailViewState = MailViewState.SystemMessage;
        ClearMailItems();
        EmptyMail.SetActive(true);
    }

    public void DeleteAllMails()
    {
        ClearMailItems();
        EmptyMail.SetActive(true);
    }
    // Use this for initialization
    void Start()
    {
        Messenger.AddListener("DestroyMailItem", onDestroyMailItem);
    }

    // Update is called once per frame
    void Update()
    {
    }

    public void onDestroyMailItem()
    {
        // Rebuilds the active tab by calling its ChangeTo method again, so the rows match the mail
        // manager's list at that moment.
        if (CurMailViewState == MailViewState.AskVigor)
        {
            ChangeToVigorMails();
        }
        else if (CurMailViewState == MailViewState.GetReward)
        {
           
            ChangeToRewardMails();
        }
        else if (CurMailViewState == MailViewState.SystemMessage)
        {
           
            ChangeToSystemMails();
        }
    }
}
