/*
 * UI references for the preloading screen, set and toggled by PreLoadingController.
 */
using UnityEngine;
using UnityEngine.UI;

public class PreLoadingView : MonoBehaviour {

	public Image ProgressBarFill;
	public GameObject UpdatePanel;
	public Text UpdateTipText;
	public Text VersionText;
	public Text TipText;

	public GameObject NetworkStatus;
}
