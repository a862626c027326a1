using System.IO;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows a picture from a URL on the object's Image: from the PNG cache that
/// HttpClient.DownLoadOnlinePicture writes, else downloaded by it, which calls onDownLoadImage back.
/// </summary>
[RequireComponent(typeof(Image))]
public class OnlinePicture : MonoBehaviour
{
	private string iconUrl = string.Empty;

	public string IconUrl { get { return iconUrl; } }

	public void InitOnlinePicture(string url)
	{
		iconUrl = url;
		if (string.IsNullOrEmpty(url))
			return;
		string path = Application.persistentDataPath + "/" + url.GetHashCode() + ".png";
		if (File.Exists(path))
		{
			Texture2D tex = new Texture2D(2, 2, TextureFormat.RGBA32, false);
			tex.LoadImage(File.ReadAllBytes(path));
			onDownLoadImage(tex);
		}
		else
		{
			GameManager.Instance.Http.DownLoadOnlinePicture(url, gameObject);
		}
	}

	public void onDownLoadImage(Texture2D tex)
	{
		GetComponent<Image>().sprite = Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), new Vector2(0.5f, 0.5f));
	}
}
