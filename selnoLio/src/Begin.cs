/*
 * Holds a reference to a UI Text component and defines no behaviour of its own.
 */
using UnityEngine;
using UnityEngine.UI;

public class Begin : MonoBehaviour {
	public Text Info;
}
