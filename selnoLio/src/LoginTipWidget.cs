using UnityEngine;
using UnityEngine.UI;

public class LoginTipWidget : MonoBehaviour {

	public Text TipText;

	// Use this for initialization
	void Start (){}
	
	// Update is called once per frame
	void Update () {}
}
