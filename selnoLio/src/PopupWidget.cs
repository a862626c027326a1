using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

/// <summary>
/// A popup that drops in from above, as the other popups do; Show(title, text) fills its texts first.
/// </summary>
public class PopupWidget : MonoBehaviour
{
	public Text Title;
	public Text Content;

	public void Show()
	{
		gameObject.SetActive(true);
		transform.GetChild(0).position = new Vector3(Screen.width * 0.5f, Screen.height * 1.5f, 0);
		transform.GetChild(0).DOMoveY(Screen.height * 0.5f, 0.5f).SetEase(Ease.OutBack);
	}

	public void Show(string title, string text)
	{
		Title.text = title;
		Content.text = text;
		Show();
	}
}
