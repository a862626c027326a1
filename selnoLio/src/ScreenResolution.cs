using UnityEngine;

public class ScreenResolution : MonoBehaviour {

	public Camera mainCamera;
	// Use this for initialization
	void Start () {
		// 1366×768 in full screen. 1366/768 ≈ 1.778, so the 1.78 camera aspect matches it closely.
		Screen.SetResolution (1366, 768, true);
		mainCamera.aspect = 1.78f;
	}
	
	// Update is called once per frame
	void Update () {
	}
}
