/*
 * Holds the guild screen's two panels and starts with the guild index shown and the member panel
 * hidden.
 */
using UnityEngine;
using UnityEngine.UI;

public class GuildWidget : MonoBehaviour {
	public MainController Controller;
	public GuildInfoWidget Index;
	public GuildMemberWidget Member;
    public Button BtnBack;
     
	// Use this for initialization
	void Start () {
		Index.gameObject.SetActive(true);
		Member.gameObject.SetActive(false);
	}	
}
