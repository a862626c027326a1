/*
 * Holds the restart and exit buttons of the lose panel and contains no logic.
 */
using UnityEngine;
using UnityEngine.UI;


public class Lose : MonoBehaviour {
	
	public Button BtnRestart;
	public Button BtnExit;
}
