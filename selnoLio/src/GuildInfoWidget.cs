/*
 * Lists guilds as clickable rows and shows a banner picture whose address comes from the current
 * server configuration. LoadData adds one row per dictionary entry under Grid. Tapping a row opens
 * that guild's info, and tapping its enter button asks the controller to prepare joining. Clear
 * destroys the rows.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using System.Collections.Generic;

public class GuildInfoItem : MonoBehaviour {    
  public Image Icon;
  public Text Name;
  public Text CurWithMax;
  public Text Qualification;
  public Button BtnEnterGuild;
}
public class GuildInfoWidget : MonoBehaviour {
	public GameObject GuildInfoPrefab;
	public RectTransform Grid;
	public Text Title;
	public InputField SearchField;
	public Button BtnIndexGuild;
	public Button BtnCreateGuild;
	public Button BtnGuildCode;
	public OnlinePicture AdImage;

    public void ChangeTitle(string str) {
        Title.text = str;
    }

    void loadAd() {
        string url = GameManager.Instance.GetCurServerConfig().GuildLeftFlagUrl;

        AdImage.InitOnlinePicture(url);
    }

	public void LoadData(MainController Controller, Dictionary<int, GuildData> guilds) {
        loadAd();

		int i = 0;
		foreach(KeyValuePair<int, GuildData> kvp in guilds) {
			GameObject instance = Instantiate(GuildInfoPrefab, Vector3.zero, Quaternion.identity) as GameObject;
	    	instance.transform.SetParent(Grid.transform, false);
	    	GuildInfoItem item = instance.transform.GetComponent<GuildInfoItem>();
	    	item.Name.text = kvp.Value.Name;
	    	item.CurWithMax.text = kvp.Value.CurrentMembers.ToString() + "/" + kvp.Value.MaxMembers.ToString();
	    	// Icons are loaded from Resources by number, and a missing sprite falls back to
	    	// GuildIcon/1.
	    	string str = "GuildIcon/" + kvp.Value.Icon.ToString();
	    	Sprite spr = Resources.Load<Sprite>(str);
	    	if (spr) {
	    		item.Icon.sprite = Resources.Load <Sprite>(str); 
	    	} else {
	    		item.Icon.sprite = Resources.Load <Sprite>("GuildIcon/1");  
	    	}
	    	// A fixed label, the same for every guild.
	    	item.Qualification.text = "需要审核";
	    	// Each row's handlers capture this per-row copy, so every button reports its own guild
	    	// Id.
	    	GuildData data = kvp.Value;
	    	instance.transform.GetComponent<Button>().onClick.AddListener(() => {
	    		Controller.OpenGuildInfo(data.Id);
	    	});
            item.BtnEnterGuild.onClick.AddListener(() => {
                Controller.ShowBeforeEnterGuild(data.Id);
            });
	    	i++;
		}
	}

	/// <summary>
	/// Destroy takes effect at the end of the frame, so removed rows still sit under Grid until
	/// then.
	/// </summary>
	public void Clear(MainController Controller) {
		foreach (Transform g in Grid) {
	      Destroy(g.gameObject);
	    }
	}
}
