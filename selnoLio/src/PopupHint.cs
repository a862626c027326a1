/*
 * Holds the Text of a hint popup for other code to set.
 */
using UnityEngine;
using UnityEngine.UI;

public class PopupHint : MonoBehaviour
{
    public Text Hint;
}
