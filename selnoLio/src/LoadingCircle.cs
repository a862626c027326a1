using UnityEngine;

public class LoadingCircle : MonoBehaviour {
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		// 10 degrees per frame, so the speed follows the frame rate: 600°/s at 60 fps.
		this.gameObject.transform.Rotate(0, 0, 10);
	}
}
