/*
 * Fills this object with special activity entry buttons when it starts. A shop button is added
 * when the current server config has a shop icon URL. An activity button is added when OnlineGame
 * holds a special activity config for the current server type. Both are cloned from the same
 * Resources prefab and parented here.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class SpecialActivityButtons : MonoBehaviour {
    public List<GameObject> Buttons;
    public void ClearButtons()
    {
        // Only objects listed in Buttons are destroyed, and the list is then emptied.
        if(Buttons.Count > 0)
        {
            foreach (GameObject button in Buttons)
            {
                Destroy(button);
            }
            Buttons.Clear();
        }
    }
    public void InitSpecialActivityButtons()
    {
        if (!string.IsNullOrEmpty(GameManager.Instance.ServerConfigDictionary[GameManager.Instance.Http.HttpServerType].ShopIconUrl))
        {//显示商城入口
            // The shop button is added before the activity button, so it comes first among the new
            // children.
            GameObject newObj = (GameObject)Instantiate(Resources.Load<GameObject>("ArenaMatch/SpecialActivityButton"));
            newObj.GetComponent<SpecialActivityButton>().InitSpecialActivityButton(GameManager.Instance.ServerConfigDictionary[GameManager.Instance.Http.HttpServerType].ShopIconUrl, GameManager.Instance.ServerConfigDictionary[GameManager.Instance.Http.HttpServerType].ShopJumpUrl);
            newObj.transform.SetParent(this.transform);
        }

        SpecialActivityConfigData configData = null;
        // No config for the current server type means no activity button.
        if (GameManager.Instance.OnlineGame.SpecialActivityConfigDatas.TryGetValue(GameManager.Instance.Http.HttpServerType,out configData))
        {
            GameObject newObj = (GameObject)Instantiate(Resources.Load<GameObject>("ArenaMatch/SpecialActivityButton"));
            newObj.GetComponent<SpecialActivityButton>().InitSpecialActivityButton(configData.EnterIconUrl, configData.SpecialActivityId);
            newObj.transform.SetParent(this.transform);
        }
    }
    void Start () {
        InitSpecialActivityButtons();
    }
	
	// Update is called once per frame
	void Update () {
	
	}
}
