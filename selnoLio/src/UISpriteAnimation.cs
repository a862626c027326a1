using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Plays a sprite animation on the object's Image: Play starts it from the first frame, Stop holds
/// the current frame.
/// </summary>
[RequireComponent(typeof(Image))]
public class UISpriteAnimation : MonoBehaviour
{
	public Sprite[] Frames = new Sprite[0];
	public float FramesPerSecond = 10f;
	public bool Loop = true;

	private Image image;
	private bool playing;
	private float elapsed;

	void Awake()
	{
		image = GetComponent<Image>();
	}

	public void Play()
	{
		playing = true;
		elapsed = 0f;
		ShowFrame(0);
	}

	public void Stop()
	{
		playing = false;
	}

	void Update()
	{
		if (!playing || Frames.Length == 0)
			return;
		elapsed += Time.deltaTime;
		int frame = (int)(elapsed * FramesPerSecond);
		if (frame >= Frames.Length && !Loop)
		{
			playing = false;
			frame = Frames.Length - 1;
		}
		ShowFrame(frame % Frames.Length);
	}

	private void ShowFrame(int frame)
	{
		if (frame < Frames.Length)
			image.sprite = Frames[frame];
	}
}
