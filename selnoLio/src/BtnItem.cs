/*
 * Holds an item button's icon, gold image, text and use count, and marks it not in use on Start.
 */
using UnityEngine;
using UnityEngine.UI;

public class BtnItem : MonoBehaviour {

	public Image Icon;
	public Image Gold;
	public Text Content;
	public int UseCount;

	public bool InUse {
		get;
		set;
	}
	// Use this for initialization
	void Start () {
		InUse = false;
	}
}
