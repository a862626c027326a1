/*
 * Holds references to an answer button's label and its Right and Wrong objects.
 */
using UnityEngine;
using UnityEngine.UI;

public class BtnAnswer : MonoBehaviour {

	public Text Text;
	public GameObject Right;
	public GameObject Wrong;

}
