/*
 * Keeps the screen awake and sets this object's CanvasScaler to match height when the screen's
 * width-to-height ratio is at least the 960x640 design's 1.5, and to match width otherwise.
 */
using UnityEngine;
using UnityEngine.UI;

public class CanvasScale : MonoBehaviour
{
    void Start()
    {
        Screen.sleepTimeout = SleepTimeout.NeverSleep;

        float designScreenWidth = 960f;
        float designScreenHeight = 640f;

        float widthRate = designScreenWidth / designScreenHeight;
        float screenWidth = 0.0f;
        float screenHeight = 0.0f;

        screenWidth = Screen.width;
        screenHeight = Screen.height;

        float curWidthRate = screenWidth / screenHeight;

        float xRate = 0.0f;
        // A 1024x768 screen gives 1.333 against 1.5, so xRate becomes 1.125 and the canvas matches
        // width.
        if (curWidthRate < widthRate)
        {
            xRate = widthRate / curWidthRate;        //比例换算下，X在场景中的大小
        }

        CanvasScaler cs = transform.GetComponent<CanvasScaler>();

        if (xRate == 0.0f)
            cs.matchWidthOrHeight = 1.0f;
        else
            cs.matchWidthOrHeight = 0.0f;
    }

    void Update()
    {
    }
}
