/*
 * After Play, fades the attached Image toward transparent by lowering alpha by 0.01 once every
 * 1/FPS seconds, and stops by itself at zero.
 */
using UnityEngine;
using UnityEngine.UI;


public class UIImgAlphaAnim : MonoBehaviour {

    Image ImageSource;
    public float FPS = 5.0f;
    float mDelta = 0.0f;
    bool mStart = false;
    float mAlpha = 1.0f;

	// Use this for initialization
	void Start () {
        ImageSource = GetComponent<Image>();
	}
    public void Play()
    {
        mStart = true;
        mAlpha = 1.0f;
    }
    public void Stop()
    {
         mStart = false;
    }

	// Update is called once per frame
    void Update()
    {
        if (!mStart) return;

        mDelta += Time.deltaTime;
        // With FPS 5, a step comes about every 0.2 s, so a full fade takes 100 steps, about 20
        // seconds.
        if (mDelta > (1.0f / FPS))
        {
            mDelta = 0.0f;
            ImageSource.color = new Color(1, 1, 1, mAlpha-=0.01f);
            if (mAlpha <= 0.0f)
                mStart = false;
        }
    }
}
