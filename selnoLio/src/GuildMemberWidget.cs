/*
 * Shows one guild's details and member list, choosing the data source by the controller's current
 * action: UserGuild data for GuildCreate, cached data for GuildIndex and search results for
 * GuildSearch. LoadData first runs LoadInfo, which fills the name, description, icon and member
 * count and decides which of the join, tournament, leave and edit controls appear. It then runs
 * loadMember, which builds one row per member. Rows offer a vigor donation button and, for a
 * viewer inside this guild, tap handlers that reveal a per-row operation button according to both
 * players' powers. showEdit keeps at most one operation button visible at a time.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using System.Collections.Generic;

public class GuildMemberItem : MonoBehaviour {  
  public Text Index;
  public Image Icon;
  public Text Name;
  public Button Vigor;
  public Button Operation;
  public Sprite Normal;
  public Sprite Highlight;
  public Image Frame; 
  public Sprite FrameCEO;
  public Sprite FrameManager;
  public Text SesonContribute;
  public Text WeekContribute;  

	/// <summary>
	/// Both buttons start hidden. loadMember enables Vigor per row, and showEdit enables Operation
	/// on tap.
	/// </summary>
	void Awake () {
		Vigor.gameObject.SetActive(false);
		Operation.gameObject.SetActive(false);
	}	
}
public class GuildMemberWidget : MonoBehaviour {
	public GameObject GuildMemberPrefab;
	public RectTransform Grid;

	public Image Icon;
	public Text Name;
	public Text CurWithMax;	
	public Text Desc;
	public GameObject EnterGuild;
	public GameObject Tournament;
	public Button BtnLeaveGuild;
	public Button BtnEditGuild;

	public OnlinePicture AdImage;

	// Use this for initialization
	void Start () {
	}
	
	public void LoadData(MainController Controller) {
		LoadInfo(Controller);
		loadMember(Controller);
	}

	/// <summary>
	/// CacheGuildID selects the guild in both the index and search cases, so it must be set before
	/// this runs.
	/// </summary>
	public void LoadInfo(MainController Controller) {
        loadAd();
		Debug.Log("loadinfo");
		GuildData data = null;
		if (Controller.Action == MainAction.GuildCreate) {
			Debug.Log("MainAction.Create");
        	data = Controller.Model.UserGuild;
        } else if (Controller.Action == MainAction.GuildIndex) {
        	Debug.Log("MainAction.Index");
        	data = Controller.Model.CacheGuilds[Controller.Model.CacheGuildID];
        } else if (Controller.Action == MainAction.GuildSearch) {
        	Debug.Log("MainAction.Search");
        	data = Controller.Model.SearchGuilds[Controller.Model.CacheGuildID];
        }

		Name.text = data.Name;
		Debug.Log("data.Name = " + data.Name);
		Debug.Log("desc = " + data.Desc);
		Desc.text = data.Desc;
		CurWithMax.text = data.CurrentMembers.ToString() + " / " + data.MaxMembers.ToString();
		string str = "GuildIcon/" + data.Icon.ToString();
		Sprite spr = Resources.Load<Sprite>(str);
    	// A missing icon sprite falls back to GuildIcon/1.
    	if (spr) {
    		Icon.sprite = Resources.Load <Sprite>(str);
    	} else {
    		Icon.sprite = Resources.Load <Sprite>("GuildIcon/1");
    	}

    	int userID = GameManager.Instance.Data.UserData.ID;
    	int guild = GameManager.Instance.Data.UserData.GuildID;
    	Debug.Log("guild = " + guild);
    	// A GuildID above zero means the player is in some guild; leave and edit buttons show
    	// only when it is the guild being viewed.
    	if (guild > 0) {
    		EnterGuild.gameObject.SetActive(false);
    		Tournament.gameObject.SetActive(true);
    		Debug.Log("Controller.Model.CacheGuildID = " + Controller.Model.CacheGuildID);
    		if (guild == Controller.Model.CacheGuildID) {
    			// The viewer's power is looked up among the search members when the view came from
    			// a search and among UserGuildMembers otherwise, so the viewer must be a key in
    			// that dictionary.
    			int userPower;
    			if (Controller.Action == MainAction.GuildSearch) {
    				userPower = Controller.Model.SearchGuildMembers[userID].Power;
    			} else {
    				userPower = Controller.Model.UserGuildMembers[userID].Power;
    			}
    			Debug.Log("power = " + userPower);
	    		// Members and deputies may leave; only the CEO may edit.
	    		if (userPower == (int)Def.GuildPower.Member || userPower == (int)Def.GuildPower.DeputyCEO) {
	    			Debug.Log("OTHER");
	    			BtnLeaveGuild.gameObject.SetActive(true);
	    			BtnEditGuild.gameObject.SetActive(false);
	    		} else if (userPower == (int)Def.GuildPower.CEO) {
	    			Debug.Log("CEO");
	    			BtnEditGuild.gameObject.SetActive(true);
	    			BtnLeaveGuild.gameObject.SetActive(false);
	    		}
    		} else {
    			BtnLeaveGuild.gameObject.SetActive(false);
    			BtnEditGuild.gameObject.SetActive(false);
    		}
    	} else {
    		BtnLeaveGuild.gameObject.SetActive(false);
	    	BtnEditGuild.gameObject.SetActive(false);
    		EnterGuild.gameObject.SetActive(true);
    		Tournament.gameObject.SetActive(false);
    	}
	}

    void loadAd() {
        string url = GameManager.Instance.GetCurServerConfig().GuildLeftFlagUrl;

        AdImage.InitOnlinePicture(url);
    }

	/// <summary>
	/// Unlike LoadInfo, a missing sprite is not replaced by the default, so the old icon stays.
	/// </summary>
	public void LoadNameAndIcon(string name, int icon) {
		Debug.Log("name = " + name + " icon = " + icon);
		Name.text = name;
		string str = "GuildIcon/" + icon.ToString();
		Sprite spr = Resources.Load<Sprite>(str);
    	if (spr) {
    		Icon.sprite = Resources.Load <Sprite>(str);
    	}
	}

	/// <summary>
	/// Replaces only the description text; the other fields are left as they are.
	/// </summary>
	public void LoadDesc(string desc) {
		Desc.text = desc;
	}

	private void loadMember(MainController Controller) {
		int userID = GameManager.Instance.Data.UserData.ID;
    	int userPower = -1;
    	int guild = GameManager.Instance.Data.UserData.GuildID;

    	Dictionary<int, Def.SGuildMemberInfo> member = null;
    	if (Controller.Action == MainAction.GuildCreate) {
        	member = Controller.Model.UserGuildMembers;
        } else if (Controller.Action == MainAction.GuildIndex) {
        	member = Controller.Model.CacheGuildMembers;
        } else if (Controller.Action == MainAction.GuildSearch) {
        	member = Controller.Model.SearchGuildMembers;
        }
        int i = 0;
		foreach(KeyValuePair<int, Def.SGuildMemberInfo> kvp in member) {
			GameObject instance = Instantiate(GuildMemberPrefab, Vector3.zero, Quaternion.identity) as GameObject;
	    	instance.transform.SetParent(Grid.transform, false);
	    	GuildMemberItem item = instance.transform.GetComponent<GuildMemberItem>();

	    	// The shown rank follows the dictionary's enumeration order, starting at 1.
	    	item.Index.text = (i + 1).ToString();
	    	item.Name.text = member[kvp.Key].Name;
	    	// CEO and deputy rows get their own frame sprites; plain members have no frame.
	    	if (kvp.Value.Power == (int)Def.GuildPower.CEO) {
	    		item.Frame.gameObject.SetActive(true);
	    		item.Frame.sprite = item.FrameCEO;
	    	} else if (kvp.Value.Power == (int)Def.GuildPower.DeputyCEO) {
	    		item.Frame.gameObject.SetActive(true);
	    		item.Frame.sprite = item.FrameManager;
	    	} else if (kvp.Value.Power == (int)Def.GuildPower.Member) {
	    		item.Frame.gameObject.SetActive(false);
	    	}
	    	// The viewer's own row uses the Highlight background.
	    	if (kvp.Value.Id == userID) {
	    		item.GetComponent<Image>().sprite = item.Highlight;
	    	}
	    	item.WeekContribute.text = member[kvp.Key].Contribution.ToString();
	    	item.SesonContribute.text = member[kvp.Key].Contribution.ToString();
	    	item.Icon.GetComponent<OnlinePicture>().InitOnlinePicture(member[kvp.Key].Head);
	    	int targetID = kvp.Value.Id;
	    	Debug.Log("id = " + targetID);
	    	// Vigor is never offered on the viewer's own row, nor to any member whose Id appears
	    	// as TargetID in Controller.Model.Records. The loop stops at the first match.
	    	if (targetID == userID) {
	    		item.Vigor.gameObject.SetActive(false);
	    	} else {
	    		bool showVigor = true;
	    		Debug.Log("Controller.Model.Records.Count = " + Controller.Model.Records.Count);
	    		for (int j = 0; j < Controller.Model.Records.Count; j++) {
	    			int id = Controller.Model.Records[j].TargetID;
	    			Debug.Log("id = " + targetID + " targetID " + id);
	    			if (targetID == id) {
	    				Debug.Log("showVigor = false;");
	    				showVigor = false;
	    				break;
	    			}
	    		}
	    		if (showVigor) {
	    			Debug.Log("showVigor = true");
	    			item.Vigor.gameObject.SetActive(true);
	    			// targetID is a per-row local, so each listener donates to its own member.
	    			item.Vigor.onClick.AddListener(() => {
	                    Controller.DonateVigor(targetID);
	                });
	    		}
	    	}
	    	// Tap handlers are attached only when the viewer belongs to the guild being shown.
	    	if (guild > 0 && guild == Controller.Model.CacheGuildID) {

	    		if (Controller.Action == MainAction.GuildSearch) {
    				userPower = Controller.Model.SearchGuildMembers[userID].Power;
    			} else {
    				userPower = Controller.Model.UserGuildMembers[userID].Power;
    			}
	    		
	    		// A CEO can open the operation button on every other row. For a deputy row the
	    		// operation call passes CEO, and for a member row it passes DeputyCEO. Tapping the
	    		// CEO's own row hides all operation buttons.
	    		if (userPower == (int)Def.GuildPower.CEO) {
	    			if (kvp.Value.Id == userID) {
		    			item.GetComponent<Button>().onClick.AddListener(() => {   		
		    				showEdit(item, false);
		    			});
		    		} else {
		    			item.GetComponent<Button>().onClick.AddListener(() => {   		
		    				showEdit(item, true);
		    			});
		    			if (kvp.Value.Power == (int)Def.GuildPower.DeputyCEO) {
		    				item.Operation.onClick.AddListener(() => {
		                        Controller.ShowMemberOperation(targetID, (int)Def.GuildPower.CEO, item.Operation.transform.position);
		                    });
		    			} else if (kvp.Value.Power == (int)Def.GuildPower.Member) {
		    				item.Operation.onClick.AddListener(() => {
		                        Controller.ShowMemberOperation(targetID, (int)Def.GuildPower.DeputyCEO, item.Operation.transform.position);
		                    });
		    			}    			
		    		}	

	    		} else if (userPower == (int)Def.GuildPower.DeputyCEO) {
	    			// A deputy can act only on plain members, passing Member. Tapping another
	    			// deputy's row or the CEO's row runs no handler.
	    			if (kvp.Value.Id == userID) {
		    			item.GetComponent<Button>().onClick.AddListener(() => {   		
		    				showEdit(item, false);
		    			});
		    		} else if (kvp.Value.Power == (int)Def.GuildPower.Member) {
		    			item.GetComponent<Button>().onClick.AddListener(() => {   		
		    				showEdit(item, true);
		    			});
		    			item.Operation.onClick.AddListener(() => {
		                    Controller.ShowMemberOperation(targetID, (int)Def.GuildPower.Member, item.Operation.transform.position);
		                });
		    		}	
	    		} else if (userPower == (int)Def.GuildPower.Member) {
	    			// Plain members get only a handler that hides any open operation button.
	    			item.GetComponent<Button>().onClick.AddListener(() => {   		
	    				showEdit(item, false);
	    			});
	    		}
	    	}

	    	i++;
		}
	}

	/// <summary>
	/// Hides the operation button on every row under Grid, then shows it on the tapped row only
	/// when show is true.
	/// </summary>
	void showEdit(GuildMemberItem item, bool show) {
		foreach (Transform g in Grid) {
            GuildMemberItem subItem = g.transform.GetComponent<GuildMemberItem>();
            subItem.Operation.gameObject.SetActive(false);       
        }
        if (show) {
        	item.Operation.gameObject.SetActive(true);
        }	
	}

	/// <summary>
	/// Rows are destroyed at the end of the frame, so rows loaded in the same frame briefly sit
	/// beside the old ones.
	/// </summary>
	public void Clear(MainController Controller) {
		foreach (Transform g in Grid) {
	      Destroy(g.gameObject);
	    }
	}
}
