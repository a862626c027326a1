/*
 * After Play, moves the object up by one world unit once every 1/FPS seconds until Stop is called,
 * since nothing in the motion ends it on its own.
 */
using UnityEngine;
using UnityEngine.UI;


public class UIPosAnim : MonoBehaviour {

    public float FPS = 5.0f;
    float mDelta = 0.0f;
    bool mStart = false;
    float mAlpha = 1.0f;

	// Use this for initialization
	void Start () {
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
        // With FPS 5, the object rises about 5 units per second.
        if (mDelta > (1.0f / FPS))
        {
            Vector3 v = gameObject.transform.position;
            v.y += 1.0f;
            gameObject.transform.position = v;
            mDelta = 0.0f;
        }
    }
}
