using UnityEngine;




/// <summary>
/// Empty component; it holds no loading state.
/// </summary>
public class PreLoadingModel : MonoBehaviour {
	
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
