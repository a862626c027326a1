/*
 * Shows one page of offline award items at a time. AskWareHouseData shows the wait icon and
 * requests CurPage over HTTP. When an OnUpdateAwardItem event reports that page, InitWareHouseView
 * replaces the displayed items with one prefab instance per entry cached in GameManager's
 * OnlineGame.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class WareHouseView : MonoBehaviour {
	
	public int CurPage;
	public Text CurPageText;
	public GameObject WaitIcon;
	public GameObject OfflineAwardItemList;
	public  List<GameObject> OfflineAwardItems = new List<GameObject> ();
	
	public void ClearWareHouseView()
	{
		if (OfflineAwardItems.Count > 0) {
			foreach (GameObject item in OfflineAwardItems) {
				Destroy(item);	
			}
			OfflineAwardItems.Clear();
		}
	}
	
	public void AskWareHouseData()
	{
		WaitIcon.gameObject.SetActive(true);
		OfflineAwardItemList.gameObject.SetActive(false);
		GetOfflineAward(CurPage);
	}
	
	public void InitWareHouseView()
	{
		ClearWareHouseView ();
		List<OfflineAwardItem> offlineAwardItem;
		if (GameManager.Instance.OnlineGame.OfflineAwardItems.TryGetValue(CurPage,out offlineAwardItem)) {
			
			WaitIcon.gameObject.SetActive(false);
			OfflineAwardItemList.gameObject.SetActive(true);
			for (int i=0; i<offlineAwardItem.Count; i++) {
				GameObject awardItem =  Instantiate(Resources.Load<GameObject>("WareHouse/AwardItem")) as GameObject;
				awardItem.GetComponent<AwardItem>().InitAwardItem(offlineAwardItem[i]);
				awardItem.transform.SetParent(OfflineAwardItemList.transform);
				// SetParent keeps world scale by default, so the local scale is reset to 1 under
				// the list.
				awardItem.transform.localScale = new Vector3(1, 1, 1);
				awardItem.SetActive(true);
				
				OfflineAwardItems.Add(awardItem);
			}
			
		}
		// Shown 1-based: CurPage 0 with TotalPage 5 reads "1/5". The text updates even when the
		// page is not cached and the wait icon stays up.
		CurPageText.text = (CurPage+1).ToString () + "/" + GameManager.Instance.OnlineGame.TotalPage;
		
	}

	public void onUpdateAwardItems(int page){
		Debug.Log ("onUpdateAwardItems page is" + page);

		Debug.Log ("CurPage is " + CurPage);
		// Replies for pages other than CurPage are ignored, so a late reply for an earlier page is
		// not drawn.
		if (page == CurPage) {		
			InitWareHouseView ();
		}


		}

	public void GetOfflineAward(int page)
	{
		GameManager.Instance.Http.GetOfflineAwardItemsOfPage (page);	
	}

	// Use this for initialization
	void Start () {
		CurPage = 0;
		Messenger.AddListener<int> ("OnUpdateAwardItem", onUpdateAwardItems);
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
