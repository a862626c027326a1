/*
 * Runs the preloading scene as a chain of steps driven by Messenger events: version info, then the
 * activity, match, sail and mission configs, and finally the scene at build index 1. Each
 * completion handler raises the progress target and starts the next step. Each error handler shows
 * the network status object and sends the same request again. Update moves the progress bar toward
 * the latest target. An update-required event shows the update panel, and gotoUpdate opens
 * GameManager's UpdateUrl.
 */
using UnityEngine;


public class PreLoadingController : MonoBehaviour {
	
	public PreLoadingView View;
	private float CurProgressFill;
	
	
	// Use this for initialization
	private void Start () {
		View.NetworkStatus.gameObject.SetActive (false);
		// Listeners are registered before StartPreLoad sends the first request, so that request's
		// completion or error event has a handler.
		AddListener ();

		StartPreLoad ();

	}


	private void AddListener()
	{
		Messenger.AddListener("OnNeedUpdateApp", onNeedUpdateApp);

		Messenger.AddListener ("OnFinishGetAppVersion", onFinishGetAppVersion);
		Messenger.AddListener ("OnFinishGetActivityConfig", onFinishGetActivityConfig);
		Messenger.AddListener ("OnFinishGetMatchConfig", onFinishGetMatchConfig);
		Messenger.AddListener ("OnFinishGetSailConfig", onFinishGetSailConfig);
		Messenger.AddListener ("OnFinishGetMissionConfig", onFinishGetMissionConfig); 

		//有错处理
		Messenger.AddListener<string> ("WWWError", onWWWError); 
		Messenger.AddListener ("GetVersionInfoError", onGetVersionInfoError); 
		Messenger.AddListener ("GetActivityConfigError", onGetActivityConfigError); 
		Messenger.AddListener ("GetMatchConfigError", onGetMatchConfigError); 
		Messenger.AddListener ("GetSailConfigError", onGetSailConfigInfoError); 
		Messenger.AddListener ("GetMissionConfigError", onGetMissionConfigError); 

	}
	
	private void StartPreLoad () {
		
		View.ProgressBarFill.fillAmount = 0;
		
		View.TipText.text = "试用版 还没有添加 Tips 文件";
		View.VersionText.text = "版本号：1.0.6";

		GetAppVersion ();
	} 
	
	
	
	private void GetAppVersion () {//首先获取版本号，更新才进行其他操作
		
		CurProgressFill = 0.2f;
	
		if (GameManager.Instance.Http == null) {
			Debug.Log("Why?");
		}
		
		GameManager.Instance.Http.GetVersionInfo ();
	
	}
	
	
	
	
	private void onNeedUpdateApp()
	{
		View.UpdatePanel.SetActive (true);
		View.UpdateTipText.text = GameManager.Instance.UpdateTipString;
		
	}
	
	public void gotoUpdate()
	{

		Application.OpenURL (GameManager.Instance.UpdateUrl);
	}
	
	private void onFinishGetAppVersion () {
		if (View.NetworkStatus.activeInHierarchy) {
			View.NetworkStatus.SetActive (false);
		}
		
		Debug.Log ("onGetAppVersion");
		CurProgressFill = 0.4f;
		// When no download is needed, the activity config is deserialized from local data instead
		// of requested.
		if (GameManager.Instance.IsNeedDownLoadActivityConfig()) {
			
			GameManager.Instance.Http.GetActivityConfig();
			
		}
		else {
			
			GameManager.Instance.DeserializeLocalActivityConfig();
			
		}
		
	}
	
	private void onFinishGetActivityConfig () {
		if (View.NetworkStatus.activeInHierarchy) {
			View.NetworkStatus.SetActive (false);
		}
		
		CurProgressFill = 0.6f;
		// The same activity-config check decides whether the match config is fetched or read from
		// local data.
		if (GameManager.Instance.IsNeedDownLoadActivityConfig()) {
			
			Debug.Log ("GetMatchConfig()");
			GameManager.Instance.Http.GetMatchConfig();
		}
		else {
			
			GameManager.Instance.DeserializeLocalMatchConfig();
			
		}
	}
	
	private void onFinishGetMatchConfig () {
		if (View.NetworkStatus.activeInHierarchy) {
			View.NetworkStatus.SetActive (false);
		}
		
		CurProgressFill = 0.7f;
		if (GameManager.Instance.IsNeedDownLoadActivityConfig()) {
			
			GameManager.Instance.Http.GetSailConfig();
			
			
		}
		else {
			
			GameManager.Instance.Http.GetSailConfig();
			
		}
	}
	
	
	private void onFinishGetSailConfig () {
		if (View.NetworkStatus.activeInHierarchy) {
			View.NetworkStatus.SetActive (false);
		}
		
		CurProgressFill = 0.8f;
		GameManager.Instance.Http.GetMissionConfig ();
	}
	
	private void onFinishGetMissionConfig () {
		if (View.NetworkStatus.activeInHierarchy) {
			View.NetworkStatus.SetActive (false);
		}
		
		CurProgressFill = 0.9f;
		
		FinishPreLoading ();
	}
		
	
	
	private void FinishPreLoading () {
		CurProgressFill = 1;
		
		Application.LoadLevel (1);
		
	}
	
	
	
	private void onGetAppVersion () {
		CurProgressFill = 0.4f;
	}
	
	private void onGetActivityConfig () {
		
		CurProgressFill = 0.6f;
		
	}
	
	private void onGetMatchConfig () {
		CurProgressFill = 0.7f;
	}
	
	
	private void onGetSailConfig () {
		CurProgressFill = 0.8f;
	}
	
	
	
	private void Update () {
		// The fill climbs 0.015 per frame until it reaches or passes the target. From 0 to the
		// first target of 0.2 takes 14 frames and ends at 0.21, since 13 steps give only 0.195.
		if (View.ProgressBarFill.fillAmount < CurProgressFill) {
			View.ProgressBarFill.fillAmount += 0.015f;
		}
	}
	
	/// <summary>
	/// Only logs the error; it does not retry or change the UI.
	/// </summary>
	private void onWWWError(string error)
	{
		Debug.Log ("http连接错误 :" + error);
	}
	
	private void onGetVersionInfoError()
	{
		Debug.Log ("onGetVersionInfoError");
		// Retries at once with no delay or limit, so a lasting outage repeats the request after
		// every failure; the status object stays visible until a completion handler hides it.
		View.NetworkStatus.gameObject.SetActive (true);
		GameManager.Instance.Http.GetVersionInfo ();
		
	}
	
	private void onGetActivityConfigError()
	{
		View.NetworkStatus.gameObject.SetActive (true);
		GameManager.Instance.Http.GetActivityConfig ();
	}
	
	private void onGetMatchConfigError()
	{
		View.NetworkStatus.gameObject.SetActive (true);
		GameManager.Instance.Http.GetMatchConfig ();
	}

	private void onGetSailConfigInfoError()
	{
		View.NetworkStatus.gameObject.SetActive (true);
		GameManager.Instance.Http.GetSailConfig ();
	}
	private void onGetMissionConfigError()
	{
		View.NetworkStatus.gameObject.SetActive (true);
		GameManager.Instance.Http.GetMissionConfig ();
	}
}
