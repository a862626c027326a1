/*
 * Holds the splash image and loading bar that LoadingController animates.
 */
using UnityEngine;
using UnityEngine.UI;
public class LoadingView : MonoBehaviour
{
    public Splash Splash;
    public Slider LoadingBar;
}
