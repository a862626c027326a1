using UnityEngine;
using UnityEngine.UI;

/// <summary>The loading scene's splash picture; LoadingController fades its Image out.</summary>
[RequireComponent(typeof(Image))]
public class Splash : MonoBehaviour
{
}
