using UnityEngine;

/// <summary>
/// Has no behaviour; the component only marks the object.
/// </summary>
public class RewardListItem : MonoBehaviour {

	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	}
}
