/*
 * Moves the login background up and a lower panel down when the input area is tapped, then
 * forwards the tap to the InputField so it still gains focus. onEndInput puts both back.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class ClickLoginInputer : MonoBehaviour, IPointerClickHandler
{
    public InputField InputField;
    public GameObject BgObject;
    public GameObject DownObject;
    // Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    public void OnPointerClick(PointerEventData eventData)
    {
        Debug.Log("Test click");
        // Only y changes here: x is kept and z is reset to 0. The two y values are mirrored in
        // onEndInput.
        BgObject.transform.localPosition = new Vector3(BgObject.transform.localPosition.x, 320f, 0f);
        DownObject.transform.localPosition = new Vector3(DownObject.transform.localPosition.x, -310f, 0f);
        InputField.OnPointerClick(eventData);
    }

    public void onEndInput()
    {
        BgObject.transform.localPosition = new Vector3(BgObject.transform.localPosition.x, -320f, 0f);
        DownObject.transform.localPosition = new Vector3(DownObject.transform.localPosition.x, 310f, 0f);
    }
}
