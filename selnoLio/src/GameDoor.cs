/*
 * Bridges Unity's lifecycle to one shared GameMain. The object survives scene loads and forwards
 * start, per-frame ticks, resume and destroy to GameMain, and it exposes itself through Instance
 * so that GameMain can run coroutines.
 */
using UnityEngine;
using System.Collections;

using selnoLio;

public class GameDoor : MonoBehaviour
{
	static GameMain s_GameMain = new GameMain();

	public static GameDoor m_instance = null;
	public static GameDoor Instance{get{return m_instance;}}

	void OnApplicationPause(bool pause)
	{
		if(!pause)
		{
			s_GameMain.OnApplicationResumePause();
		}
	}
	
	void Awake()
	{
		DontDestroyOnLoad(transform.gameObject);
		// GameMain.OnApplicationResumePause starts its coroutine through Instance, so Instance
		// must be set before any resume.
		m_instance = this;
	}

	void Start ()
	{
		s_GameMain.Init();
		
		StartCoroutine(AutoUpdateUserData());
	}

	IEnumerator AutoUpdateUserData()
	{
		while(true)
		{
			print("DoSomething Loop");

			// Waits 300 seconds (5 * 60) between passes.
			yield return new WaitForSeconds(5 * 60);
		}
	}

	void Update ()
	{

		s_GameMain.Update(Time.deltaTime);
	}
	
	void OnDestroy()
	{
		s_GameMain.Unit ();
	}
}
