/*
 * Holds image and text references for a vigor bar display.
 */
using UnityEngine;
using UnityEngine.UI;

public class VigorBar : MonoBehaviour {

	public Image AddImage;
	public Text VigorText;
	public GameObject Time;
	public Text TimeText;
	private float timeInterval;
}
