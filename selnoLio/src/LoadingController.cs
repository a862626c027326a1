/*
 * Runs the loading screen. When the splash has faded and the next scene is MainScene, the socket
 * client starts and logs in with the saved user data. On the LoginSocket message, the scene loads
 * with activation held back until the loading bar fills.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using DG.Tweening;

public class LoadingController : MonoBehaviour {

	public LoadingView View;
	private AsyncOperation async;
	
	private void Start () {
		View.Splash.GetComponent<Image>().DOFade(0, 1).OnComplete(onFadeOut);
		addListener();	
	}
	
	private void addListener() {
		Messenger.AddListener("LoginSocket", onLoginSocket);
	}
	
	private void onFadeOut() {

		if (GameManager.Instance.NextScene == "MainScene")
		{
            GameManager.Instance.Socket.StartClient();
			string username = GameManager.Instance.Data.UserData.UserName;
			string password = GameManager.Instance.Data.UserData.PassWord;
            string headURL = GameManager.Instance.Data.UserData.HeadURL;
            string nickName = GameManager.Instance.Data.UserData.NickName;
            GameManager.Instance.Socket.LoginToSocketGameServer(username, password, headURL, nickName);
		}
	}


	private void onLoginSocket() {
		Debug.Log("onLoginSocket");
		// StartCoroutine is a Unity call, so it is queued through ExecuteOnMainThread rather than
		// called from the message handler directly.
		GameManager.ExecuteOnMainThread.Enqueue(() =>{
			StartCoroutine(LoadingRoutine());

		});
	}

	private IEnumerator LoadingRoutine() {
		async = Application.LoadLevelAsync(GameManager.Instance.NextScene);
		async.allowSceneActivation = false;
		while(!async.isDone) {
			Debug.Log("async progress " + async.progress);
			// With allowSceneActivation false, Unity holds progress at 0.9. That value therefore
			// means loading is done and only activation remains.
			if (async.progress >= 0.9f) {
				Debug.Log("complete");
				StartCoroutine(updateProgressBar());
				yield break ;
			}
			yield return null;
		}
	}

	private IEnumerator updateProgressBar() {
		while(true) {
			yield return new WaitForSeconds(0.1f);
			// Ten steps of 0.1 seconds fill an empty bar in about one second before the scene
			// activates.
			View.LoadingBar.value += 0.1f;

			if (View.LoadingBar.value >= 1.0f) {
				async.allowSceneActivation = true;
				yield break;
			}
		}
	}

}
