using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The in-game browser page: shows the title and opens the URL in the device's browser.
/// </summary>
public class WebView : MonoBehaviour
{
	public Text Title;

	public void InitWebView(string url, string title)
	{
		Title.text = title;
		Application.OpenURL(url);
	}
}
