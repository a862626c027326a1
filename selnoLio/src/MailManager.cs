/*
 * Keeps mails of the power type as GiveVigorMail objects in memory; other mail types are logged
 * and dropped. SyncMails replaces the whole list from a server snapshot, RereceiveMail appends one
 * pushed mail, and DeleteMail tells the server before removing the mail locally.
 */
using UnityEngine;
using System.Collections.Generic;
using static Def;

public class MailManager
{
	public int GetVigorTimes;
	public List<GiveVigorMail> GiveVigorMails = new List<GiveVigorMail>();

	public MailManager ()
	{
	}

	public void ClearMails ()
	{
		GiveVigorMails.Clear ();
	}

	public void SyncMails (List<MailInfo> mails)
	{
		Debug.Log ("SyncMails in MailManager ");
		// Clearing first makes each sync a full replacement rather than a merge.
		ClearMails ();
		foreach (MailInfo mail in mails) {
			Debug.Log ("SyncMails in MailManager Type" + mail.ByType);
			Debug.Log ("SyncMails in MailManager content is " + mail.Content);
			switch ((MAIL_TYPE)mail.ByType) {
			case MAIL_TYPE.MAIL_TYPE_PK:
				Debug.Log ("SyncMails Add new MAIL_TYPE_PK");
				break;
			case MAIL_TYPE.MAIL_TYPE_POWER:
				GiveVigorMail newMail = new GiveVigorMail (mail);
				GiveVigorMails.Add (newMail);
				Debug.Log ("SyncMails Add new give vigor mails");
				break;
			default:
				Debug.Log ("SyncMails Add new default");
				break;
			}
		}
		
	}

	public void DeleteMail (GiveVigorMail mail)
	{
		GameManager.Instance.Socket.DeleteMail (mail.MailId);
		// Removal matches by reference, so the mail must be an object taken from GiveVigorMails.
		GiveVigorMails.Remove (mail);
	}

	public void GetTooMutchVigor ()
	{
		try {
			Messenger.Broadcast<string,string> ("ShowNoticePopup", "今日领取体力已达上限", "领取体力");
		} catch (System.Exception e) {
			Debug.Log ("GetTooMutchVigor Error is " + e.Message);
		}
	}

	public void RereceiveMail (Packet.AddMailPacket packet)
	{
		switch ((MAIL_TYPE)packet.Info.ByType) {
		case MAIL_TYPE.MAIL_TYPE_PK:
			break;
		case MAIL_TYPE.MAIL_TYPE_POWER:
			GiveVigorMail newMail = new GiveVigorMail (packet.Info);
			GiveVigorMails.Add (newMail);
			break;
		default:
			break;
		}
	}

	public List<GiveVigorMail> GetUnreadAskVigorMails ()
	{
		// Copies every stored mail with no filtering; changing the returned list leaves
		// GiveVigorMails untouched.
		List<GiveVigorMail> mails = new List<GiveVigorMail> ();
		foreach (GiveVigorMail mail in GiveVigorMails) {
			mails.Add (mail);
		}
		return mails;
	}

	void Start ()
	{
	}

	void Update ()
	{

	}
}


public class GiveVigorMail
{
	public GiveVigorMail (MailInfo mailInfo)
	{
		this.MailId = mailInfo.ID;
		string str = mailInfo.Content;
		// Drops the first character and keeps the text up to the first comma, e.g. "xAnn,5" gives
		// "Ann"; Content must hold at least one character or Remove throws.
		str = str.Remove (0, 1);
		GiverName = str.Split (',') [0];
		GiveTime = mailInfo.Time;
	}

	public int MailId{ get; private set; }

	public string GiverName{ get; private set; }

	public ulong GiveTime{ get; private set; }
}
